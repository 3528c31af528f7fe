/*
 * Maps license product response DTOs to LicenseProduct models, either one at a time or as a
 * sequence. The sequence mapper calls the single mapper on each element in order, so the single
 * mapper's null rule carries through to each list entry.
 */
using ValreDex.Model.Products.DTOs;
using ValreDex.Model.Products.Models;
using System.Collections.Generic;

namespace ValreDex.Data.Extensions
{
    internal static class LicenseProductExtensions
    {
        internal static LicenseProduct MapToEntity(this LicenseProductGetResponse licenseProductGetResponse)
        {
            if (licenseProductGetResponse == null)
            {
                return null;
            }

            // Arguments are positional, so their order must match the LicenseProduct constructor;
            // if two of them share a type, swapping them still compiles.
            return new LicenseProduct(
                licenseProductGetResponse.Id,
                licenseProductGetResponse.Name,
                licenseProductGetResponse.ProductType,
                licenseProductGetResponse.PublicationLinkedToLibrary,
                licenseProductGetResponse.Library,
                licenseProductGetResponse.ProductDistribution,
                licenseProductGetResponse.RelatedProductContractId,
                licenseProductGetResponse.InstallationName);
        }

        internal static List<LicenseProduct> MapToEntities(this IEnumerable<LicenseProductGetResponse> licenseProductsGetResponse)
        {
            if (licenseProductsGetResponse == null)
            {
                return null;
            }

            // An empty input yields an empty list, not null. A null element maps to a null entry,
            // so the result can hold nulls.
            var licenseProductList = new List<LicenseProduct>();
            foreach (var licenseProductGetResponse in licenseProductsGetResponse)
            {
                licenseProductList.Add(licenseProductGetResponse.MapToEntity());
            }

            return licenseProductList;
        }
    }
}
