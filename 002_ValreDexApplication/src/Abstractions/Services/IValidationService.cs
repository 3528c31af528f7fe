using System.Threading.Tasks;
using ValreDex.Model.Results.Models;

namespace ValreDex.Application.Abstractions.Services
{
    public interface IValidationService
    {
        /// <summary>
        /// The user's right to download the product, as an operation result.
        /// </summary>
        Task<OperationResult> ValidateDownloaderAuthentication(int accountId, int productId);
    }
}
