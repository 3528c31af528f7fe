/*
 * Fills the products view model's Products and FilteredProducts lists for the selected account
 * when run. It fetches the account's products through the products service and wraps each one in a
 * ProductViewModel. Each item gets the same navigation stores and services this command was built
 * with. New collections are assigned rather than the old ones being edited. With no account
 * selected, both lists become empty. A CustomException from the load closes any open modal, shows
 * an error message modal and logs the failure; other exception types are not caught here.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.ViewModels;
using System;
using ValreDex.Model.Commom.Enums;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Model.Products.Models;
using ValreDex.Stores;

namespace ValreDex.Commands
{
    public class LoadProductsCommand : AsyncCommandBase
    {
        private readonly ProductsViewModel _productsViewModel;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;

        public LoadProductsCommand(ProductsViewModel productsViewModel,
            IAccountsService accountsService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            IValidationService validationService,
            IDownloadService downloadService,
            IIOService iOService,
            ILogServices logService,
            ModalNavigationStore modalNavigationStore,
            NavigationStore navigationStore)
        {
            _productsViewModel = productsViewModel;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
        }

        public override async Task ExecuteAsync(object parameter)
        {
            try
            {
                if (_productsViewModel.SelectedAccount != null)
                {
                    // The account id is read before the await, so changing the selection while it
                    // is pending doesn't change the id given to the new items. An account with no
                    // products (null) gets empty lists.
                    var accountId = _productsViewModel.SelectedAccount.Id;
                    var products = await _productsService.LoadAccountProductsAsync(accountId) ?? Enumerable.Empty<Product>();

                    // Products and FilteredProducts get separately built ProductViewModel objects,
                    // so one product appears as two distinct instances; state set on an item in
                    // one list is not seen on its twin in the other.
                    _productsViewModel.Products = new ObservableCollection<ProductViewModel>(
                        products?.Select(p => new ProductViewModel(p.ProductId, p.ProductName, accountId,
                            _navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService,
                            _downloadService, _iOService, _logService))
                    );

                    _productsViewModel.FilteredProducts = new ObservableCollection<ProductViewModel>(
                        products?.Select(p => new ProductViewModel(p.ProductId, p.ProductName, accountId,
                            _navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService,
                            _downloadService, _iOService, _logService))
                    );

                    // Returning here keeps the lists just built from being replaced by the empty
                    // ones below.
                    return;
                }

                // With no account selected, both lists are replaced with empty collections, which
                // clears items left from an earlier account.
                _productsViewModel.Products = new ObservableCollection<ProductViewModel>();
                _productsViewModel.FilteredProducts = new ObservableCollection<ProductViewModel>();
            }
            catch (CustomException ex)
            {
                // The open modal is closed first, then the error message becomes the new modal
                // content; the message view model receives the same store.
                _modalNavigationStore.Close();
                _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore,
                    DownloaderResources.ErrorLoadingProducts, null, MessageType.Error);

                // The null-conditional reads log null ids and a null name when no account or
                // product is selected, instead of throwing inside the catch block.
                _logService.Log(ex, _productsViewModel?.SelectedAccount?.Id,
                    _productsViewModel?.SelectedProduct?.Id, _productsViewModel?.SelectedProduct?.Name, ex.Message);
            }
        }
    }
}
