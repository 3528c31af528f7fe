/*
 * Declares publication queries: a product's package items for an account, optionally for one
 * version, and whether its cats are optional.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Application.Abstractions.Services
{
    public interface IPublicationsService
    {
        Task<List<PublicationPackageItem>> GetPublicationPackageItemsAsync(int productId, int accountId, string version = null);
        Task<bool> IsOptionalCatsAsync(int productId);
    }
}
