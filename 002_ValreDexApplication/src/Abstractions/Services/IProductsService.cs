/*
 * Declares product lookups: the products of one account, and one product's license details by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValreDex.Model.Products.Models;

namespace ValreDex.Application.Abstractions.Services
{
    public interface IProductsService
    {
        Task<IEnumerable<Product>> LoadAccountProductsAsync(int accountId);
        Task<LicenseProduct> GetProductAsync(int productId);
    }
}
