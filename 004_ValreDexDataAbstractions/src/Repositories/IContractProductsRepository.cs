/*
 * Asynchronous contract for fetching a single contract product by its integer identifier.
 */
using ValreDex.Model.Contracts.Models;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface IContractProductsRepository
    {
        Task<ContractProduct> GetProductAsync(int productId);
    }
}
