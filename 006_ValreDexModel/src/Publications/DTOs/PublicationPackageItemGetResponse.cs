/*
 * Reply for one publication package item, carrying an optional error code beside the item's data,
 * read and written with Newtonsoft.Json. Every property has a private setter, and null properties
 * are left out when serialized. PublicationPackageItem's constructor reads this reply and turns
 * its missing values into defaults.
 */
using Newtonsoft.Json;
using ValreDex.Model.Exceptions;
using ValreDex.Model.Publications.Enums;
using ValreDex.Model.Publications.Models;
using System;
using System.Collections.Generic;

namespace ValreDex.Model.Publications.DTOs
{
    public class PublicationPackageItemGetResponse
    {
        /// <summary>
        /// Serialized as the member name, e.g. "ComponentNotFound", not its number; with no name
        /// given, the JSON key is the property name.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PublicationPackageItemsErrors? PublicationPackageItemsErrors { get; private set; }

        [JsonProperty("publicationId", NullValueHandling = NullValueHandling.Ignore)]
        public int? PublicationId { get; private set; }

        [JsonProperty("componentId", NullValueHandling = NullValueHandling.Ignore)]
        public int? ComponentId { get; private set; }

        [JsonProperty("componentName", NullValueHandling = NullValueHandling.Ignore)]
        public string ComponentName { get; private set; }

        [JsonProperty("componentProductId", NullValueHandling = NullValueHandling.Ignore)]
        public int? ComponentProductId { get; private set; }

        /// <summary>
        /// Not nullable, so NullValueHandling.Ignore never drops it; an absent type ends up as 0,
        /// which names no eComponentType member.
        /// </summary>
        [JsonProperty("componentType", NullValueHandling = NullValueHandling.Ignore)]
        public eComponentType EComponentType { get; private set; }

        [JsonProperty("isVisibleOnUi", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsVisibleOnUI { get; private set; }

        [JsonProperty("baseUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string BaseUrl { get; private set; }
        
        [JsonProperty("relativeUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string RelativeUrl { get; private set; }
        
        [JsonProperty("publicationDescription", NullValueHandling = NullValueHandling.Ignore)]
        public string PublicationDescription { get; private set; }

        [JsonProperty("publicationVersion", NullValueHandling = NullValueHandling.Ignore)]
        public string PublicationVersion { get; private set; }

        /// <summary>
        /// Length and LengthDescription are not constructor parameters: direct construction leaves
        /// them null, while Newtonsoft.Json can still fill them through the private setters because
        /// of JsonProperty.
        /// </summary>
        [JsonProperty("length", NullValueHandling = NullValueHandling.Ignore)]
        public string Length { get; private set; }

        [JsonProperty("lengthDescription", NullValueHandling = NullValueHandling.Ignore)]
        public string LengthDescription { get; private set; }

        [JsonProperty("publicationDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? PublicationDate { get; private set; }

        [JsonProperty("compatibilities", NullValueHandling = NullValueHandling.Ignore)]
        public List<PublicationsCompatibility> Compatibilities { get; private set; }

        [JsonProperty("isBetaVersion", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsBetaVersion { get; private set; }

        /// <summary>
        /// Newtonsoft.Json uses this single public constructor when reading, matching parameters to
        /// properties by name; eComponentType pairs with EComponentType and so reads the
        /// "componentType" key.
        /// </summary>
        public PublicationPackageItemGetResponse(PublicationPackageItemsErrors? publicationPackageItemsErrors, int? publicationId, int? componentId, string componentName,
                                                 eComponentType? eComponentType, DateTime? publicationDate, string publicationVersion, bool? isVisibleOnUI,
                                                 int? componentProductId, string relativeUrl, string baseUrl, string publicationDescription, 
                                                 List<PublicationsCompatibility> compatibilities, bool? isBetaVersion)
        {
            PublicationPackageItemsErrors = publicationPackageItemsErrors;
            PublicationId = publicationId;
            ComponentId = componentId;
            ComponentName = componentName;
            // A null type becomes 0 through GetValueOrDefault, outside eComponentType's 1 to 10.
            EComponentType = eComponentType.GetValueOrDefault();
            PublicationDate = publicationDate;
            PublicationVersion = publicationVersion;
            IsVisibleOnUI = isVisibleOnUI;
            ComponentProductId = componentProductId;
            RelativeUrl = relativeUrl;
            BaseUrl = baseUrl;
            PublicationDescription = publicationDescription;
            Compatibilities = compatibilities;
            IsBetaVersion = isBetaVersion;
        }
    }
}
