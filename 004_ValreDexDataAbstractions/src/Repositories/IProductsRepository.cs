/*
 * Asynchronous lookups for license products: one by product id, a sequence by library id string,
 * or a list per account.
 */
using ValreDex.Model.Products.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface IProductsRepository
    {
        Task<LicenseProduct> GetProductAsync(int productId);
        Task<IEnumerable<LicenseProduct>> GetProductByLibraryId(string libraryId);
        Task<List<LicenseProduct>> GetProductsAsync(int accountId);
    }
}
