/*
 * Maps publication compatibility DTOs to PublicationsCompatibility models, copying the component
 * id, component type id and version. The list mapper runs the single mapper over each element in
 * order.
 */
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Publications.Models;
using System.Collections.Generic;
using System.Linq;

namespace ValreDex.Data.Extensions
{
    internal static class PublicationCompatibilitiesExtensions
    {
        /// <summary>
        /// There is no null guard here, so the argument must be non-null; this holds for elements
        /// of a list that contains no nulls.
        /// </summary>
        internal static PublicationsCompatibility MapToEntity(this PublicationsCompatibilityGetResponse publicationCompatibilityGetResponse)
        {
            return new PublicationsCompatibility(
                publicationCompatibilityGetResponse.CompatibleComponentId,
                publicationCompatibilityGetResponse.CompatibleComponentTypeId, 
                publicationCompatibilityGetResponse.CompatibilityVersion);
        }

        internal static List<PublicationsCompatibility> MapToEntities(this List<PublicationsCompatibilityGetResponse> publicationCompatibilityGetResponses)
        {
            // Both a null list and an empty list give null rather than an empty list, so callers
            // must check for null even when the response had no entries.
            if (publicationCompatibilityGetResponses == null || !publicationCompatibilityGetResponses.Any())
            {
                return null;
            }

            var libraries = new List<PublicationsCompatibility>();
            foreach (var library in publicationCompatibilityGetResponses)
            {
                libraries.Add(library.MapToEntity());
            }

            return libraries;
        }
    }
}
