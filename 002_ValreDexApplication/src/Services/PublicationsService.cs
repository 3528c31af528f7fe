/*
 * Fetches publication package items for a product and account, and decides whether a product's
 * related contract marks it as optional; both go through repositories. Id checks throw before any
 * remote call. A RemoteRequestException is rewrapped as a CustomException with a
 * PublicationsErrors or ProductsErrors code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Model.Exceptions;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Application.Services
{
    internal sealed class PublicationsService : IPublicationsService
    {
        private readonly IPublicationsRepository _publicationsRepository;
        private readonly IProductsRepository _productsRepository;
        private readonly IContractProductsRepository _contractProductsRepository;

        public PublicationsService(IPublicationsRepository publicationsRepository, IProductsRepository productsRepository, IContractProductsRepository contractProductsRepository)
        {
            _publicationsRepository = publicationsRepository;
            _productsRepository = productsRepository;
            _contractProductsRepository = contractProductsRepository;
        }

        public async Task<List<PublicationPackageItem>> GetPublicationPackageItemsAsync(
            int productId,
            int accountId,
            string version = null)
        {
            // Validation runs before the try block, so no repository call is made for a
            // non-positive id.
            if (productId <= 0) throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProductId, new Exception());

            if (accountId <= 0) throw new CustomException<AccountsErrors>(AccountsErrors.InvalidAccountId, new Exception());

            try
            {
                var apiResponseValue = await _publicationsRepository.GetPublicationPackageItemsAsync(productId, accountId, version);
                var errorCode = apiResponseValue.PublicationPackageItemErrors;

                // Any error value in the API response, even one that comes alongside items,
                // becomes NotFoundPublicationPackageItems, with the error's text as the inner
                // exception message.
                if (errorCode != null)
                    throw new CustomException<PublicationPackageItemsErrors>(
                        PublicationPackageItemsErrors.NotFoundPublicationPackageItems,
                        new Exception(apiResponseValue.PublicationPackageItemErrors.ToString()));

                // A missing item list yields null rather than an empty list.
                return apiResponseValue.PublicationPackageItemGetResponse?
                    .Select(p => new PublicationPackageItem(p)).ToList();
            }
            catch (RemoteRequestException aex)
            {
                throw new CustomException<PublicationsErrors>(PublicationsErrors.NotFoundPublicationPackageItems, aex);
            }
        }

        public async Task<bool> IsOptionalCatsAsync(int productId)
        {
            try
            {
                if (productId <= 0) throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProductId, new Exception());

                var product = await _productsRepository.GetProductAsync(productId);

                // A product with no related contract, shown by id 0, is not optional, and no
                // second lookup is made.
                if (product == null || product.RelatedProductContractId == 0) return false;

                var contractProduct = await _contractProductsRepository.GetProductAsync(product.RelatedProductContractId);

                if (contractProduct == null) return false;

                // Only ContractTypeId 1 counts as optional. A contract that cannot be found also
                // gives false.
                return contractProduct.ContractTypeId == 1;
            }
            catch (RemoteRequestException remoteEx)
            {
                throw new CustomException<ProductsErrors>(ProductsErrors.ErrorGettingProduct, remoteEx);
            }
        }
    }
}
