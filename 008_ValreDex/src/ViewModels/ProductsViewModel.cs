/*
 * Shows a product picker for download accounts, with one view model per product and a small record
 * type for version entries. ProductsViewModel holds the accounts, the full and filtered product
 * lists, the current selections and the localized labels. Picking another account triggers a
 * product load, and changing the search text triggers a filter. Each action builds a fresh command
 * object from this view model, its services and the navigation stores, then runs it at once with a
 * null parameter. ProductViewModel does the same for its own actions, fetching publication package
 * items and starting a download with the values it holds at that moment.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using static ValreDex.Resources.DownloaderResources.DownloaderResources;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// Keeps every service and both stores only so it can pass them, along with itself, into each
    /// command it builds.
    /// </summary>
    public class ProductsViewModel : ViewModelBase
    {
        // Private Data Members

        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logServices;
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;

        // Public Commands

        public readonly Action LoadProductsCommand;

        // Public ViewModels

        public SelectZentatoVersionViewModel ZentatoVersionsViewModel { get; }

        // Private fields

        private ObservableCollection<AccountViewModel> _accounts;
        /// <summary>
        /// The full list and the filtered list are separate collections, so filtering does not have
        /// to drop entries from the full list.
        /// </summary>
        private ObservableCollection<ProductViewModel> _products;
        private ObservableCollection<ProductViewModel> _filteredProducts;
        private AccountViewModel _selectedAccount;
        private ProductViewModel _selectedProduct;
        /// <summary>
        /// The label fields get their first values from DownloaderResources in the constructor.
        /// </summary>
        private string _labelAccount;
        private string _labelDescription;
        private string _labelTextSearch;
        private string _labelOtherDownload;
        private string _labelTryDirectDownloadHere;

        // Public Commands

        public ICommand TextCommand { get; }

        //Public Properties

        public ObservableCollection<AccountViewModel> Accounts
        {
            get => _accounts;
            set
            {
                // For a collection this compares references, so assigning the same instance again
                // raises nothing. Changes to the items inside rely on ObservableCollection's own
                // notifications.
                if (value != _accounts)
                {
                    _accounts = value;
                    RaisePropertyChanged(() => Accounts);
                }
            }
        }

        public ObservableCollection<ProductViewModel> Products
        {
            get => _products;
            set
            {
                if (value != _products)
                {
                    _products = value;
                    RaisePropertyChanged(() => Products);
                }
            }
        }
        public ObservableCollection<ProductViewModel> FilteredProducts
        {
            get => _filteredProducts;
            set
            {
                if (value != _filteredProducts)
                {
                    _filteredProducts = value;
                    RaisePropertyChanged(() => FilteredProducts);
                }
            }
        }
        public AccountViewModel SelectedAccount
        {
            get => _selectedAccount;
            set
            {
                // Null also counts as a change here when an account was selected, so clearing the
                // selection still runs LoadProducts. Selecting the already selected account again
                // does not reload.
                if (value != _selectedAccount)
                {
                    _selectedAccount = value;
                    RaisePropertyChanged(() => SelectedAccount);
                    // Runs after the notification, so handlers of SelectedAccount see the new
                    // account before the products start loading.
                    LoadProducts();
                }
            }
        }


        public ProductViewModel SelectedProduct
        {
            get => _selectedProduct;
            set
            {
                if (value != _selectedProduct)
                {
                    _selectedProduct = value;
                    RaisePropertyChanged(() => SelectedProduct);
                }
            }
        }

        public string LabelAccount
        {
            get => _labelAccount;
            set
            {
                if (value != _labelAccount)
                {
                    _labelAccount = value;
                    RaisePropertyChanged(() => LabelAccount);
                }
            }
        }

        public string LabelDescription
        {
            get => _labelDescription;
            set
            {
                if (value != _labelDescription)
                {
                    _labelDescription = value;
                    RaisePropertyChanged(() => LabelDescription);
                }
            }
        }
        public string LabelTextSearch
        {
            get => _labelTextSearch;
            set
            {
                // String inequality compares text, so setting the same search text again does not
                // filter again.
                if (value != _labelTextSearch)
                {
                    _labelTextSearch = value;
                    RaisePropertyChanged(() => LabelTextSearch);
                    // Every distinct edit reruns the filter, so each keystroke in a bound search
                    // box builds and runs a new TextCommand.
                    FilterProducts();
                }
            }
        }


        public string LabelOtherDownload
        {
            get => _labelOtherDownload;
            set
            {
                if (value != _labelOtherDownload)
                {
                    _labelOtherDownload = value;
                    RaisePropertyChanged(() => LabelOtherDownload);
                }
            }
        }
        public string LabelTryDirectDownloadHere
        {
            get => _labelTryDirectDownloadHere;

            set
            {
                if (value != _labelTryDirectDownloadHere)
                {
                    _labelTryDirectDownloadHere = value;
                    RaisePropertyChanged(() => LabelTryDirectDownloadHere);
                }
            }
        }

        public ProductsViewModel(NavigationStore navigationStore,
                                 ModalNavigationStore modalNavigationStore,
                                 IAccountsService accountsService,
                                 IProductsService productsService,
                                 IPublicationsService publicationsService,
                                 IValidationService validationService,
                                 IDownloadService downloadService,
                                 IIOService iOService,
                                 ILogServices logServices)
        {
            // These are written to the backing fields, not the properties, so no PropertyChanged
            // fires and the LabelTextSearch setter does not run FilterProducts before the services
            // below are assigned.
            _labelAccount = DownloaderResources.Account;
            _labelDescription = DownloaderResources.SelectProduct;
            _labelTextSearch = DownloaderResources.SearchProduct;
            _labelOtherDownload = DownloaderResources.OtherDownload;
            _labelTryDirectDownloadHere = DownloaderResources.TryDirectDownloadHere;

            _accountsService = accountsService;
            _productsService = productsService;
            _validationService = validationService;
            _publicationsService = publicationsService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logServices = logServices;
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;

            // This instance is the one exposed for binding. FilterProducts builds its own separate
            // TextCommand on each call.
            TextCommand = new TextCommand(this);
            // A readonly field can still be assigned in the constructor. Adding to the null
            // delegate yields one that calls LoadProducts, so invoking it does the same load as
            // selecting an account.
            LoadProductsCommand += LoadProducts;
        }
      
        /// <summary>
        /// Loads accounts together with products by running LoadAccountsProductsCommand at once.
        /// Here the navigation store comes before the modal store, while LoadProducts passes them
        /// the other way round. Each call has to match the parameter order of its own command's
        /// constructor.
        /// </summary>
        public void LoadAccountProducts()
        {
            LoadAccountsProductsCommand accountsProducts = new LoadAccountsProductsCommand(this, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logServices, _navigationStore, _modalNavigationStore);
            accountsProducts.Execute(null);
        }

        /// <summary>
        /// Builds a new command on each call, so no state carries over between loads. Callers are
        /// the SelectedAccount setter and the LoadProductsCommand delegate.
        /// </summary>
        private void LoadProducts()
        {
            // In a type position the name LoadProductsCommand resolves to the command class, not
            // to the delegate field of the same name.
            LoadProductsCommand loadProductsCommand = new LoadProductsCommand(this, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logServices, _modalNavigationStore, _navigationStore);
            loadProductsCommand.Execute(null);
        }

        /// <summary>
        /// Reruns the search by executing a fresh TextCommand against this view model.
        /// </summary>
        private void FilterProducts()
        {
            TextCommand textCommand = new TextCommand(this);
            textCommand.Execute(null);
        }

    }

    /// <summary>
    /// Holds one product of one account. Id, Name and AccountId come from the constructor.
    /// Directory, LicenseProduct, PublicationPackageItems and ZentatoVersionViewModel are set later
    /// through their properties, and DownloadProcess reads them only when it is invoked.
    /// </summary>
    public class ProductViewModel : ViewModelBase
    {
        // Private Data Members
        private int _accountId;
        private int _id;
        private string _name;
        private string _directory;
        private Model.Products.Models.LicenseProduct _licenseProduct;
        private List<Model.Publications.Models.PublicationPackageItem> _publicationPackageItems;
        private ZentatoVersionViewModel _zentatoVersionViewModel;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;

        // Public Commands

        public readonly Action PublicationPackageItemsCommand;

        /// <summary>
        /// Invoking this starts a download from whatever Id, AccountId, Directory, license and
        /// package items the instance holds at that moment. Fields left unset reach the command as
        /// null.
        /// </summary>
        public readonly Action DownloadProcessCommand;

        /// <summary>
        /// The setter is public, so callers can replace the LoadVersionsCommand assigned in the
        /// constructor.
        /// </summary>
        public ICommand SelectVersionCommand { get; set; }

        // Public ViewModels

        public ZentatoVersionViewModel ZentatoVersionViewModel
        {
            get => _zentatoVersionViewModel;

            set
            {
                if (value != _zentatoVersionViewModel)
                {
                    _zentatoVersionViewModel = value;
                    RaisePropertyChanged(() => ZentatoVersionViewModel);
                }
            }
        }

        public int AccountId
        {
            get => _accountId;

            set
            {
                if (value != _accountId)
                {
                    _accountId = value;
                    RaisePropertyChanged(() => AccountId);
                }
            }
        }

        public int Id
        {
            get => _id;
            set
            {
                if (value != _id)
                {
                    _id = value;
                    RaisePropertyChanged(() => Id);
                }
            }
        }

        public string Name
        {
            get => _name;

            set
            {
                if (value != _name)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Directory
        {
            get => _directory;

            set
            {
                if (value != _directory)
                {
                    _directory = value;
                    RaisePropertyChanged(() => Directory);
                }
            }
        }

        /// <summary>
        /// A plain List raises no notification when items are added or removed. Bindings update
        /// only when a different list instance is assigned.
        /// </summary>
        public List<Model.Publications.Models.PublicationPackageItem> PublicationPackageItems
        {
            get => _publicationPackageItems;
            set
            {
                if (value != _publicationPackageItems)
                {
                    _publicationPackageItems = value;
                    RaisePropertyChanged(() => PublicationPackageItems);
                }
            }
        }

        public Model.Products.Models.LicenseProduct LicenseProduct
        {
            get => _licenseProduct;
            set
            {
                if (value != _licenseProduct)
                {
                    _licenseProduct = value;
                    RaisePropertyChanged(() => LicenseProduct);
                }
            }
        }

        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;

        public ProductViewModel(int id, string name, int accountId, NavigationStore navigationStore,
                                ModalNavigationStore modalNavigationStore,
                                IAccountsService accountsService,
                                IProductsService productsService,
                                IPublicationsService publicationsService,
                                IValidationService validationService,
                                IDownloadService downloadService,
                                IIOService iOService,
                                ILogServices logService)
        {
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            // Assigned to the fields directly, so creating a product raises no PropertyChanged.
            _id = id;
            _name = name;
            _accountId = accountId;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;

            // Must stay after the service assignments above, because the command is built from
            // _productsService and _logService. Building it earlier would hand it null services.
            SelectVersionCommand = new LoadVersionsCommand(this, _navigationStore, _modalNavigationStore, _productsService, _publicationsService, _logService);

            // Each delegate holds one handler, so invoking it runs a single freshly built command.
            PublicationPackageItemsCommand += GetPublicationPackageItems;
            DownloadProcessCommand += DownloadProcess;
        }

        private void GetPublicationPackageItems()
        {
            // This command gets the modal store and only the validation, products, publications
            // and log services, not the account, download or IO services.
            GetPublicationPackageItemsCommand getPublicationPackageItemsCommand = new GetPublicationPackageItemsCommand(this, _modalNavigationStore, _validationService, _productsService, _publicationsService, _logService);
            getPublicationPackageItemsCommand.Execute(null);
        }

        private void DownloadProcess()
        {
            // The license and package items are read from the backing fields, which hold the same
            // values as the properties. Directory is passed as selectedPath.
            var command = new LoadRunningDownloadViewModelCommand(
                        navigationStore: _navigationStore,
                        modalNavigationStore: _modalNavigationStore,
                        accountsService: _accountsService,
                        productsService: _productsService,
                        publicationsService: _publicationsService,
                        validationService: _validationService,
                        downloadService: _downloadService,
                        iOService: _iOService,
                        logService: _logService,
                        selectedProductId: Id,
                        selectedAccountId: AccountId,
                        selectedPath: Directory,
                        licenseProduct: _licenseProduct,
                        publicationPackageItems: _publicationPackageItems);
            command.Execute(null);
        }

    }

    /// <summary>
    /// Holds the name, version text and year of one version entry.
    /// </summary>
    public class ZentatoVersionViewModel : ViewModelBase
    {
        private string _name;
        private string _version;
        private int _year;

        public string Name
        {
            get => _name;

            set
            {
                if (value != _name)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Version
        {
            get => _version;

            set
            {
                if (value != _version)
                {
                    _version = value;
                    RaisePropertyChanged(() => Version);
                }
            }
        }

        public int Year
        {
            get => _year;
            set
            {
                if (value != _year)
                {
                    _year = value;
                    RaisePropertyChanged(() => Year);
                }
            }
        }

        public ZentatoVersionViewModel(string name, string version, int year)
        {
            // Unlike the other view models, this constructor goes through the setters. A value
            // equal to the default, such as year 0 or a null name, raises nothing, while any other
            // value raises PropertyChanged during construction.
            this.Name = name;
            this.Version = version;
            this.Year = year;
        }
    }
}
