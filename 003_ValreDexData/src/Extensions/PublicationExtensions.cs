/*
 * Builds a Publication from a response DTO's Active flag; the DTO is read without a guard, so it
 * must be non-null.
 */
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Data.Extensions
{
    internal static class PublicationExtensions
    {
        internal static Publication MapToEntity(this PublicationGetResponse publicationGetResponse)
        {
            return new Publication(publicationGetResponse.Active);
        }
    }
}
