/*
 * Fills the products page: while a loading modal is shown, it loads the accounts, picks one, then
 * loads that account's products into the view model. The two steps run in this order because the
 * product list depends on the account the first step selects. A CustomException raised in the
 * account step is handled there: the loading modal is replaced with an error message, and the
 * product step still runs. Any exception that escapes either step reaches the outer handler, which
 * shows the same message and logs it.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.ViewModels;
using System;
using System.Linq;
using AccountResource = ValreDex.Resources.DownloaderResources.DownloaderResources;
using ValreDex.Stores;
using ValreDex.Model.Commom.Enums;
using ValreDex.Application.Exceptions.Errors;
using System.Collections.ObjectModel;
using ValreDex.Application.Exceptions;
using System.Threading.Tasks;
using Account = ValreDex.Model.Accounts.Models.Account;
using Product = ValreDex.Model.Products.Models.Product;

namespace ValreDex.Commands
{
    public class LoadAccountsProductsCommand : AsyncCommandBase
    {
        /// <summary>
        /// Every result lands on this view model: the account list, the selected account, and both
        /// product lists.
        /// </summary>
        private readonly ProductsViewModel _productsViewModel;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        /// <summary>
        /// Modal layer used for the loading view, the error message, and closing either of them.
        /// </summary>
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;
        public LoadAccountsProductsCommand(ProductsViewModel viewModel, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logServices, NavigationStore navigationStore, ModalNavigationStore modalNavigationStore)
        {
            _productsViewModel = viewModel;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logServices;
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
        }
        public override async Task ExecuteAsync(object parameter)
        {
            try
            {
                // The loading view goes up before any service call, so both the success path and
                // the error paths have a modal to close or replace.
                ShowLoading();

                await LoadAccounts();
                await LoadAccountsProducts();
            }
            catch (Exception ex)
            {
                _modalNavigationStore.Close();
                _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, AccountResource.ErrorLoadingAccount, null);
                // Missing account or product ids are logged as 0 and a missing product name as
                // null, so logging still works after an early failure.
                _logService.Log(ex, _productsViewModel?.SelectedAccount?.Id ?? 0, _productsViewModel?.SelectedProduct?.Id ?? 0, _productsViewModel?.SelectedProduct?.Name, ex.Message);
            }
        }

        private void ShowLoading()
        {
            _modalNavigationStore.CurrentViewModel = new LoadingViewModel();
        }

        private void HideLoading()
        {
            _modalNavigationStore.Close();
        }

        /// <summary>
        /// Preselects the default account; if no account has that id, falls back to the first
        /// account.
        /// </summary>
        private async Task LoadAccounts()
        {
            try
            {
                var accounts = await _accountsService.LoadAccountsAsync();
                // The default id is read on each run and only used to pick the initial selection
                // below.
                int defaultAccountId = _accountsService.GetDefaultAccountId();

                // A null result and an empty result are both treated as having no accounts.
                if (accounts is not null && accounts.Any())
                {
                    _productsViewModel.Accounts = new ObservableCollection<AccountViewModel>(accounts?.Select(a => new AccountViewModel(a.AccountId, a.AccountName)));
                    _productsViewModel.SelectedAccount = _productsViewModel.Accounts.FirstOrDefault(a => a.Id == defaultAccountId);

                    // Example: with a default id of 7 and accounts 3 and 5, no id matches, so
                    // account 3 is selected because it comes first in service order.
                    if (_productsViewModel.SelectedAccount is null)
                    {
                        _productsViewModel.SelectedAccount = _productsViewModel.Accounts.FirstOrDefault();
                    }
                }
                else
                {
                    // Caught by the handler below, so a null or empty account list shows the error
                    // message instead of propagating.
                    throw new CustomException<AccountsErrors>(AccountsErrors.AccountsNotFound);
                }
            }
            catch (CustomException ex)
            {
                // Closing first removes the loading view, so the error message takes its place
                // rather than stacking on it.
                _modalNavigationStore.Close();
                _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, AccountResource.ErrorLoadingAccount, null);
                _logService.Log(ex, _productsViewModel?.SelectedAccount?.Id, _productsViewModel?.SelectedProduct?.Id, _productsViewModel?.SelectedProduct?.Name, ex.Message);
            }
        }

        private async Task LoadAccountsProducts()
        {
            // When no account is selected, both lists are set to empty collections and the modal
            // is not closed here, so an error message from the account step stays visible.
            if (_productsViewModel.SelectedAccount is not null)
            {
                var products = await _productsService.LoadAccountProductsAsync(_productsViewModel.SelectedAccount.Id);

                // Products and FilteredProducts each get their own ProductViewModel instances
                // built from the same data. Each item is tied to the selected account id and
                // receives the stores and services it needs for its own commands.
                _productsViewModel.Products = new ObservableCollection<ProductViewModel>(products?.Select(p => new ProductViewModel(p.ProductId, p.ProductName, _productsViewModel.SelectedAccount.Id, _navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logService)));
                _productsViewModel.FilteredProducts = new ObservableCollection<ProductViewModel>(products?.Select(p => new ProductViewModel(p.ProductId, p.ProductName, _productsViewModel.SelectedAccount.Id, _navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logService)));

                // The loading view is closed only on this path, after both lists have been
                // assigned.
                HideLoading();
            }
            else
            {
                _productsViewModel.Products = new ObservableCollection<ProductViewModel>();
                _productsViewModel.FilteredProducts = new ObservableCollection<ProductViewModel>();
            }
        }
    }
}
