/*
 * Licensed product model built on DistributionProduct; only InstallationName can change after
 * construction, through SetInstallationName.
 */
using ValreDex.Model.Products.Enums;

namespace ValreDex.Model.Products.Models
{
    public class LicenseProduct : DistributionProduct
    {
        public eProductType? ProductType { get; }
        public bool PublicationLinkedToLibrary { get; }
        public int RelatedProductContractId { get; }

        public string InstallationName { get; private set; }

        /// <summary>
        /// Takes a non-nullable distribution, so the inherited ProductDistribution always holds a
        /// value here; parameter order differs from the base, with library coming after
        /// publicationLinkedToLibrary.
        /// </summary>
        public LicenseProduct(int id, string name, eProductType? productType, bool publicationLinkedToLibrary, string library, eProductDistribution productDistribution, int relatedProductContractId, string installationName)
            : base(id, name, library, productDistribution)
        {
            ProductType = productType;
            PublicationLinkedToLibrary = publicationLinkedToLibrary;
            RelatedProductContractId = relatedProductContractId;
            InstallationName = installationName;
        }

        public void SetInstallationName(string name )
        {
            InstallationName = name;
        }
    }
}
