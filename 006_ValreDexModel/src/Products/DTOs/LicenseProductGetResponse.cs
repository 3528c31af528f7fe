/*
 * Reply describing a licensed product, each property bound to a JSON key of the same name.
 */
using Newtonsoft.Json;
using ValreDex.Model.Products.Enums;

namespace ValreDex.Model.Products.DTOs
{
    public class LicenseProductGetResponse
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a missing or null product type stays null.
        /// </summary>
        [JsonProperty("ProductType")]
        public eProductType? ProductType { get; set; }

        [JsonProperty("PublicationLinkedToLibrary")]
        public bool PublicationLinkedToLibrary { get; set; }

        [JsonProperty("Library")]
        public string Library { get; set; }

        /// <summary>
        /// Not nullable: a JSON null makes Newtonsoft.Json fail, and a missing key leaves 0, which
        /// names no eProductDistribution member.
        /// </summary>
        [JsonProperty("ProductDistribution")]
        public eProductDistribution ProductDistribution { get; set; }

        [JsonProperty("RelatedProductContractId")]
        public int RelatedProductContractId { get; set; }

        [JsonProperty("InstallationName")]
        public string InstallationName { get; set; }
    }
}
