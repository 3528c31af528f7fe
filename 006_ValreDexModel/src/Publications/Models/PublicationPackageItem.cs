/*
 * Model of one publication package item, built from explicit values or from a
 * PublicationPackageItemGetResponse. The reply constructor chains to the full constructor, turning
 * nullable reply fields into plain values, so ids, visibility and date are never null here.
 * Everything is read-only except BaseUrl and RelativeUrl, which SetUrl replaces together.
 */
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Publications.Enums;
using System;
using System.Collections.Generic;

namespace ValreDex.Model.Publications.Models
{
    public class PublicationPackageItem
    {
        public int PublicationId { get; }
        public int ComponentId { get; }
        public string ComponentName { get; }
        public int ComponentProductId { get; }
        /// <summary>
        /// Copied from the reply as is, so it can be 0 when the reply had no type, outside the
        /// named members.
        /// </summary>
        public eComponentType EComponentType { get; }
        public bool IsVisibleOnUI { get; }
        
        public string BaseUrl { get; private set; }
        public string RelativeUrl { get; private set; }
        
        public string PublicationDescription { get; }
        public string PublicationVersion { get; }
        /// <summary>
        /// Free text from the reply's Length key, not parsed into a number here.
        /// </summary>
        public string Lenght { get; }
        public string LenghtDescription { get; }
        public DateTime PublicationDate { get; }
        /// <summary>
        /// The same list object passed in, or null; no copy is made.
        /// </summary>
        public List<PublicationsCompatibility> Compatibilities { get; }

        /// <summary>
        /// Stays nullable, unlike the other reply flags, so a missing beta flag remains distinct
        /// from false.
        /// </summary>
        public bool? IsBetaVersion { get; }

        /// <summary>
        /// Stores each value unchecked; ids of 0 and null strings are accepted.
        /// </summary>
        public PublicationPackageItem(int publicationId, int componentId, string componentName, int componentProductId,
                                      eComponentType eComponentType, bool isVisibleOnUI, string baseUrl, 
                                      string relativeUrl, string publicationDescription, string publicationVersion, string lenght, string lenghtDescription, 
                                      DateTime publicationDate, List<PublicationsCompatibility> compatibilities, bool? isBetaVersion)
        {
            PublicationId = publicationId;
            ComponentId = componentId;
            ComponentName = componentName;
            ComponentProductId = componentProductId;
            EComponentType = eComponentType;
            IsVisibleOnUI = isVisibleOnUI;
            BaseUrl = baseUrl;
            RelativeUrl = relativeUrl;
            PublicationDescription = publicationDescription;
            PublicationVersion = publicationVersion;
            Lenght = lenght;
            LenghtDescription = lenghtDescription;
            PublicationDate = publicationDate;
            Compatibilities = compatibilities;
            IsBetaVersion = isBetaVersion;
        }

        /// <summary>
        /// Maps a reply to the model. Missing ids become 0, a missing visibility false and a
        /// missing date DateTime.MinValue; the reply's Length goes to Lenght.
        /// </summary>
        public PublicationPackageItem(PublicationPackageItemGetResponse response) : this(response.PublicationId.GetValueOrDefault(), response.ComponentId.GetValueOrDefault(), response.ComponentName, response.ComponentProductId.GetValueOrDefault(), response.EComponentType, response.IsVisibleOnUI.GetValueOrDefault(), response.BaseUrl, response.RelativeUrl, response.PublicationDescription, response.PublicationVersion, response.Length, response.LengthDescription, response.PublicationDate.GetValueOrDefault(), response.Compatibilities, response.IsBetaVersion)
        {
        }

        /// <summary>
        /// Replaces both URL parts at once; neither can be changed alone.
        /// </summary>
        public void SetUrl(string baseUrl, string relativeUrl)
        {
            BaseUrl = baseUrl;
            RelativeUrl = relativeUrl;
        }
    }
}
