/*
 * Compatibility reply with nullable ids and a version string; key casing differs, which shows when
 * writing, while Newtonsoft.Json reading also matches case-insensitively.
 */
using Newtonsoft.Json;

namespace ValreDex.Model.Publications.DTOs
{
    public class PublicationsCompatibilityGetResponse
    {
        [JsonProperty("compatibleComponentId")]
        public int? CompatibleComponentId { get; set; }

        [JsonProperty("CompatibleComponentTypeId")]
        public int? CompatibleComponentTypeId { get; set; }

        [JsonProperty("CompatibilityVersion")]
        public string CompatibilityVersion { get; set; }
    }
}
