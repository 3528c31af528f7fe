/*
 * Wraps a list of package item replies with an optional request-level error code; each is dropped
 * from JSON output when null.
 */
using Newtonsoft.Json;
using ValreDex.Model.Exceptions;
using System.Collections.Generic;

namespace ValreDex.Model.Publications.DTOs
{
    public class PublicationPackageItemsGetResponse
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PublicationPackageItemsErrors? PublicationPackageItemErrors { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<PublicationPackageItemGetResponse> PublicationPackageItemGetResponse { get; private set; }
        
        /// <summary>
        /// The list defaults to null, so an error-only reply can be built from the error code
        /// alone.
        /// </summary>
        public PublicationPackageItemsGetResponse(PublicationPackageItemsErrors? publicationPackageItemErrors, IEnumerable<PublicationPackageItemGetResponse> publicationPackageItemGetResponse = null)
        {
            PublicationPackageItemErrors = publicationPackageItemErrors;
            PublicationPackageItemGetResponse = publicationPackageItemGetResponse;
        }
    }
}
