/*
 * Publication calls scoped by account and product: package items for an optional version (null by
 * default), a publication's servers, and downloader authentication returning an operation result.
 */
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Results.Models;
using ValreDex.Model.Servers.DTOs;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface IPublicationsRepository
    {
        Task<PublicationPackageItemsGetResponse> GetPublicationPackageItemsAsync(int productId, int accountId, string version = null);
        Task<ServersGetResponse> GetPublicationServersAsync(int publicationId, int accountId, int productId);
        Task<OperationResult> PostDownloaderAuthenticateAsync(int accountId, int productId);
    }
}
