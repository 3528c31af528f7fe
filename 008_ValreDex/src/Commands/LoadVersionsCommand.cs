/*
 * Decides how a version is chosen for one product. It asks the publications service whether the
 * product's cats are optional. If they are, it opens a modal for picking a version; otherwise it
 * runs the product's package-items action right away. A CustomException from the check becomes an
 * error message and is logged with the product's account id, id and name.
 */
using AppResources = ValreDex.Resources.DownloaderResources.DownloaderResources;
using ValreDex.Application.Abstractions.Services;
using ValreDex.ViewModels;
using ValreDex.Stores;
using System;
using ValreDex.Application.Exceptions;
using System.Threading.Tasks;

namespace ValreDex.Commands
{
    public class LoadVersionsCommand : AsyncCommandBase
    {
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly ProductViewModel _productViewModel;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly ILogServices _logService;

        public LoadVersionsCommand(ProductViewModel productViewModel, NavigationStore navigationStore, ModalNavigationStore modalNavigationStore, IProductsService productsService, IPublicationsService publicationsService, ILogServices logService)
        {
            _productViewModel = productViewModel;
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _logService = logService;
        }

        public override async Task ExecuteAsync(object parameter)
        {
            try
            {
                // The check is made by product id through IsOptionalCatsAsync below.
                bool optionalCats = await IsOptionalCatsAsync();

                if (optionalCats)
                {
                    // Setting CurrentViewModel puts the version selection modal on screen for this
                    // product.
                    _modalNavigationStore.CurrentViewModel = new SelectZentatoVersionViewModel(_productViewModel, _modalNavigationStore);
                }
                else
                {
                    // No choice is needed here. If the product view model or its action is null,
                    // nothing happens.
                    _productViewModel?.PublicationPackageItemsCommand?.Invoke();
                }
            }
            catch (CustomException ex)
            {
                // Whatever modal is open is closed before the error message is shown.
                _modalNavigationStore.Close();
                _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, AppResources.ErrorDeterminingCats, null);
                _logService.Log(ex, _productViewModel?.AccountId, _productViewModel?.Id, _productViewModel?.Name, ex.Message);
            }
        }

        /// <summary>
        /// Thin wrapper that awaits the service answer for this product's id.
        /// </summary>
        private async Task<bool> IsOptionalCatsAsync()
        {
            return await _publicationsService.IsOptionalCatsAsync(_productViewModel.Id);
        }
    }
}
