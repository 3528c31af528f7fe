/*
 * Loads an account's products from the products repository and drops excluded ids. It then maps
 * license products to Product entries, replaces library-linked products with a product of the same
 * library that has its own publication, and sorts the result by name. Non-positive ids raise a
 * CustomException with an AccountsErrors or ProductsErrors code. A RemoteRequestException is
 * rewrapped by the innermost method that catches it, so the error code tells which step failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Model.Products.Enums;
using ValreDex.Model.Products.Models;

namespace ValreDex.Application.Services
{
    internal sealed class ProductsService : IProductsService
    {
        private readonly IProductsRepository _productsRepository;
        private readonly IContractProductsRepository _contractProductsRepository;
        /// <summary>
        /// Ids listed here are removed from account listings by RemoveProducts. GetProductAsync
        /// does not consult this list.
        /// </summary>
        private int[] productIdsToRemove = new int[] { 1373 };

        public ProductsService(IProductsRepository productsRepository, IContractProductsRepository contractProductsRepository)
        {
            _productsRepository = productsRepository;
            _contractProductsRepository = contractProductsRepository;
        }

        public async Task<IEnumerable<Product>> LoadAccountProductsAsync(int accountId)
        {
            try
            {
                // This CustomException is not a RemoteRequestException, so it passes the catch
                // below unchanged.
                if (accountId <= 0) throw new CustomException<AccountsErrors>(AccountsErrors.InvalidAccountId, new Exception());

                var accountProducts = await GetAccountProductsAsync(accountId);

                // Callers get null both when the repository returns nothing and when every product
                // was filtered out, never an empty sequence.
                return accountProducts != null && accountProducts.Any() ? accountProducts : null;
            }
            catch (RemoteRequestException remoteEx)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.ErrorLoadingAccountProducts, remoteEx);
            }
        }

        public async Task<LicenseProduct> GetProductAsync(int productId)
        {
            try
            {
                if (productId <= 0) throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProductId, new Exception());

                var product = await _productsRepository.GetProductAsync(productId);

                // The repository's value is returned as is, including null for an unknown id.
                return product != null ? product : null;
            }
            catch (RemoteRequestException remoteEx)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.ErrorGettingProduct, remoteEx);
            }
        }

        #region private

        private async Task<IEnumerable<Product>> GetAccountProductsAsync(int accountId)
        {
            try
            {
                if (accountId <= 0) throw new CustomException<AccountsErrors>(AccountsErrors.InvalidAccountId, new Exception());

                var licenseProducts = await _productsRepository.GetProductsAsync(accountId);

                // Filtering runs in place on the repository's list, before the null check. The
                // null-conditional inside RemoveProducts covers a null list.
                RemoveProducts(licenseProducts);

                if (licenseProducts == null) return null;

                // Select is lazy. BuildProduct runs only when
                // UpdateProductsWithPublicationLinkedToLibrary enumerates the sequence, so a null
                // license product surfaces there as InvalidProduct.
                var products = licenseProducts.Select(p => BuildProduct(p));

                products = await UpdateProductsWithPublicationLinkedToLibrary(products);

                // ToList materializes the sorted result, so callers that enumerate it more than
                // once do not rerun the ordering.
                return products.OrderBy(p => p.ProductName).ToList();
            }
            catch (RemoteRequestException remoteEx)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.ErrorGettingAccountProduct, remoteEx);
            }
        }

        #region Removers

        private void RemoveProducts(List<LicenseProduct> licenseProducts)
        {
            licenseProducts?.RemoveAll(p => Array.Exists(
                productIdsToRemove, element => element == p.Id));
        }

        #endregion

        /// <summary>
        /// Keeps each product that has its own publication. For each library-linked product, it
        /// substitutes the first product of the same library that is neither library-linked nor
        /// Overweighted, and adds that product only if its id is not already in the result.
        /// </summary>
        private async Task<IEnumerable<Product>> UpdateProductsWithPublicationLinkedToLibrary(IEnumerable<Product> products)
        {
            try
            {
                // An account whose products were all removed reaches this with an empty sequence
                // and gets an empty result, which LoadAccountProductsAsync turns into null.
                if (products == null) throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProduct, new Exception());

                var productsUpdated = new List<Product>();

                foreach (Product product in products)
                {
                    if (!product.PublicationLinkedToLibrary) productsUpdated.Add(product);

                    else
                    {
                        // One repository call is made per library-linked product, one after
                        // another. A RemoteRequestException here is reported as
                        // ErrorUpdatingProductWithPublicationLinkedToLibrary.
                        var productsLicenseWithSameLibrary = await _productsRepository.GetProductByLibraryId(product.Library);

                        if (productsLicenseWithSameLibrary != null && productsLicenseWithSameLibrary.Any())
                        {
                            // Candidates are taken in repository order, and the first match wins.
                            // If no candidate qualifies, the library-linked product is left out
                            // rather than kept.
                            var publicationProduct = productsLicenseWithSameLibrary.Where(p =>
                                !p.PublicationLinkedToLibrary && p.ProductDistribution.Value != eProductDistribution.Overweighted)
                                .FirstOrDefault();

                            if (publicationProduct != null && !productsUpdated.Any(p => p.ProductId == publicationProduct.Id))
                            {
                                var productUpdated = BuildProduct(publicationProduct);

                                productsUpdated.Add(productUpdated);
                            }
                        }
                    }
                }

                return productsUpdated;
            }
            catch (RemoteRequestException remoteEx)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.ErrorUpdatingProductWithPublicationLinkedToLibrary, remoteEx);
            }
        }

        /// <summary>
        /// Maps a license product to a Product with its id, display name, library-link flag and
        /// library.
        /// </summary>
        private Product BuildProduct(LicenseProduct licenseProduct)
        {
            if (licenseProduct == null)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProduct, new Exception());
            }

            // Strips the "Licença de Uso" label from the name, so "Licença de Uso Zentato" is
            // shown as "Zentato".
            return new Product(licenseProduct.Id,
                licenseProduct.Name.Replace("Licença de Uso", "").Trim(),
                licenseProduct.PublicationLinkedToLibrary, licenseProduct.Library);
        }

        #endregion
    }
}
