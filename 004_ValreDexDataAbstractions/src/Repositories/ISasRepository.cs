/*
 * Obtains a shared access signature for downloader reads of a named container, scoped by account
 * and product.
 */
using ValreDex.Model.SharedAccessSignature.Models;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface ISasRepository
    {
        Task<SharedAccessSignature> GetDownloaderReadContainerSasTokenAsync(string containerName, int accountId, int productId);
    }
}
