/*
 * Keeps the products view model and the modal navigation state together for the main navigable
 * screen. The constructor builds a ProductsViewModel from the given stores and services and starts
 * loading the account's products. It then subscribes to the modal store's change event. The event
 * handler re-raises change notifications for the two modal properties, and Dispose removes that
 * subscription.
 */
#region Usings
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using System.Windows.Input;
#endregion

namespace ValreDex.ViewModels
{
    public class NavigableViewModel : ViewModelBase
    {
        #region Properties
        public ProductsViewModel ProductsViewModel { get; }
        /// <summary>
        /// Read straight from the store on every get with no backing field, so bindings only
        /// refresh when the store-change handler raises a notification for this name.
        /// </summary>
        public ViewModelBase CurrentModalViewModel => _modalNavigationStore.CurrentViewModel;
        public bool IsModalOpen => _modalNavigationStore.IsOpen;
        #endregion

        #region Globalization properties
        public ICommand LogoutCommand { get; }

        private readonly ModalNavigationStore _modalNavigationStore;

        /// <summary>
        /// Both texts start from the downloader resources; their setters raise a change
        /// notification only when the new text differs from the stored one.
        /// </summary>
        private string _close = DownloaderResources.Close;
        private string _logout = DownloaderResources.Logout;

        public string Close
        {
            get
            {
                return _close;
            }
            set
            {
                if (value != _close)
                {
                    _close = value;
                    OnPropertyChanged(nameof(Close));
                }
            }
        }

        public string Logout
        {
            get
            {
                return _logout;
            }
            set
            {
                if (value != _logout)
                {
                    _logout = value;
                    OnPropertyChanged(nameof(Logout));
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Every service is passed through to the ProductsViewModel; only the modal store is kept
        /// here, because the modal properties read from it.
        /// </summary>
        public NavigableViewModel(NavigationStore navigationStore, ModalNavigationStore modalNavigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logsService)
        {
            _modalNavigationStore = modalNavigationStore;
            ProductsViewModel = new ProductsViewModel(navigationStore, modalNavigationStore, accountsService, productsService, publicationsService, validationService, downloadService, iOService, logsService);
            // The logout command receives this view model itself.
            LogoutCommand = new LogoutCommand(this);

            // Product loading starts during construction, before the modal subscription below is
            // attached.
            ProductsViewModel.LoadAccountProducts();

            _modalNavigationStore.CurrentViewModelChanged += ModalNavigationStore_CurrentViewModelChanged;
        }
        #endregion

        /// <summary>
        /// Unsubscribing here keeps the modal store from holding a reference to this view model
        /// once it is disposed.
        /// </summary>
        protected override void Dispose()
        {
            _modalNavigationStore.CurrentViewModelChanged -= ModalNavigationStore_CurrentViewModelChanged;

            base.Dispose();
        }

        #region Event methods
        /// <summary>
        /// Both properties are derived from the store, so each store change raises a notification
        /// for both of them.
        /// </summary>
        private void ModalNavigationStore_CurrentViewModelChanged()
        {
            OnPropertyChanged(nameof(CurrentModalViewModel));
            OnPropertyChanged(nameof(IsModalOpen));
        }
        #endregion
    }
}
