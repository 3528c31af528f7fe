/*
 * Read-only compatibility rule: nullable component and component type ids plus a version string,
 * mirroring PublicationsCompatibilityGetResponse.
 */
namespace ValreDex.Model.Publications.Models
{
    public class PublicationsCompatibility
    {
        public int? CompatibleComponentId { get; }
        public int? CompatibleComponentTypeId { get; }
        /// <summary>
        /// Version kept as text; no comparison happens here.
        /// </summary>
        public string CompatibilityVersion { get; }

        public PublicationsCompatibility(int? compatibleComponentId, int? compatibleComponentTypeId, string compatibilityVersion)
        {
            CompatibleComponentId = compatibleComponentId;
            CompatibleComponentTypeId = compatibleComponentTypeId;
            CompatibilityVersion = compatibilityVersion;
        }
    }
}
