/*
 * Reads license products from the remote service in three ways: by product id, by library id, and
 * as the downloadable products of an account. Each method builds a GetLicenseProductResource or
 * GetLicenseProductsResource and sends it through the injected network client. It then turns 404
 * into null and other failures into RemoteRequestException, and maps the JSON body through the
 * license product extensions. The methods share only the injected client and serializer and keep
 * no state between calls.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Extensions;
using ValreDex.Data.Resources;
using ValreDex.Model.Products.DTOs;
using ValreDex.Model.Products.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class ProductsRespository : IProductsRepository
    {
        private readonly IZentatoNetworkClient _zentatoNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;
        public ProductsRespository(IZentatoNetworkClient zentatoNetworkClient,
                                   IJsonSerializer jsonSerializer)
        {
            _zentatoNetworkClient = zentatoNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<LicenseProduct> GetProductAsync(int productId)
        {
            // Uses the int constructor, which targets the single product path and throws for ids
            // of zero or less.
            var getProductResource = new GetLicenseProductResource(productId);
            var remoteResponse = await _zentatoNetworkClient.SendRequestAsync(getProductResource);

            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoLicenseProductGetResponse = _jsonSerializer.Deserialize<LicenseProductGetResponse>(jsonContent);

            return dtoLicenseProductGetResponse.MapToEntity();
        }

        public async Task<IEnumerable<LicenseProduct>> GetProductByLibraryId(string libraryId)
        {
            // The string overload builds a filtered list query instead, and throws
            // ArgumentOutOfRangeException for a null or empty library id.
            var getProductResource = new GetLicenseProductResource(libraryId);
            var remoteResponse = await _zentatoNetworkClient.SendRequestAsync(getProductResource);

            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            // The body is read as a list even for one library, since a filter query can match
            // several products; a null element in the JSON becomes a null entry after mapping.
            var dtoLicenseProductGetResponse = _jsonSerializer.Deserialize<IEnumerable<LicenseProductGetResponse>>(jsonContent);

            return dtoLicenseProductGetResponse.MapToEntities();
        }

        public async Task<List<LicenseProduct>> GetProductsAsync(int accountId)
        {
            // Status handling matches the single lookups. An empty body gives null, while an empty
            // JSON array gives an empty list.
            var getProductsResource = new GetLicenseProductsResource(accountId);
            var remoteResponse = await _zentatoNetworkClient.SendRequestAsync(getProductsResource);

            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoLicenseProductGetResponse = _jsonSerializer.Deserialize<IEnumerable<LicenseProductGetResponse>>(jsonContent);

            return dtoLicenseProductGetResponse.MapToEntities();
        }


    }
}
