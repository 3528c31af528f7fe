/*
 * Drives one download run and shows its progress to the view. The constructor builds a download
 * command and a cancel command, hands both this view model and one shared CancellationTokenSource,
 * then runs the download command at once. The bindable properties (file name, step text, total and
 * per-component progress, done, cancelled and error flags) are there for those commands to fill,
 * since each command gets this instance. Changes in the modal navigation store are passed on as
 * property notifications. Invoking LoadInstallationCommand starts a separate installation command,
 * and RetryDownloadProcess runs the same download command again.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Model.Products.Models;
using ValreDex.Model.Publications.Models;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// Holds the services and selection values for the run so that later actions can build further
    /// commands from them.
    /// </summary>
    public class RunningDownloadViewModel : ViewModelBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        private readonly string _selectedPath;

        /// <summary>
        /// One command instance serves both the first start and every retry, so each run uses the
        /// same constructor arguments and the same cancellation source.
        /// </summary>
        private readonly ICommand DownloadProcessCommand;
        /// <summary>
        /// Created once per view model and shared by the download and cancel commands, so
        /// cancelling through one affects the token the other watches.
        /// </summary>
        private readonly CancellationTokenSource _cancellationToken;
        /// <summary>
        /// Readonly, so only the constructor can attach handlers; it attaches
        /// StartInstallationProcess, and anything holding this view model can invoke it to start
        /// installation.
        /// </summary>
        public readonly System.Action LoadInstallationCommand;

        /// <summary>
        /// Read straight from the store with no change notification of its own;
        /// ModalNavigationStore_CurrentViewModelChanged raises it.
        /// </summary>
        public ViewModelBase CurrentModalViewModel => _modalNavigationStore.CurrentViewModel;
        public bool IsModalOpen => _modalNavigationStore.IsOpen;

        public ICommand CancelDownloadCommand { get; }

        private string _fileName;
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // Every notifying setter here compares first, so assigning the current value
                // raises no PropertyChanged; for strings the check is by value.
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);

                }
            }
        }
        
        private string _productName;
        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                if (value != _productName)
                {
                    _productName = value;
                    RaisePropertyChanged(() => ProductName);

                }
            }
        }
        
        private string _currentStep;
        public string CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                if (value != _currentStep)
                {
                    _currentStep = value;
                    RaisePropertyChanged(() => CurrentStep);

                }
            }
        }

        /// <summary>
        /// Progress is stored as an int; its range is whatever the commands write.
        /// </summary>
        private int _progressTotal;
        public int ProgressTotal
        {
            get
            {
                return _progressTotal;
            }
            set
            {
                if (value != _progressTotal)
                {
                    _progressTotal = value;
                    RaisePropertyChanged(() => ProgressTotal);

                }
            }
        }

        private string _resultTotal;
        public string ResultTotal
        {
            get
            {
                return _resultTotal;
            }
            set
            {
                if (value != _resultTotal)
                {
                    _resultTotal = value;
                    RaisePropertyChanged(() => ResultTotal);

                }
            }
        }

        private int _progressComponent;
        public int ProgressComponent
        {
            get
            {
                return _progressComponent;
            }
            set
            {
                if (value != _progressComponent)
                {
                    _progressComponent = value;
                    RaisePropertyChanged(() => ProgressComponent);

                }
            }
        }

        private string _resultComponent;
        public string ResultComponent
        {
            get
            {
                return _resultComponent;
            }
            set
            {
                if (value != _resultComponent)
                {
                    _resultComponent = value;
                    RaisePropertyChanged(() => ResultComponent);

                }
            }
        }

        private bool _done;
        public bool Done
        {
            get
            {
                return _done;
            }
            set
            {
                if (value != _done)
                {
                    _done = value;
                    RaisePropertyChanged(() => Done);

                }
            }
        }

        private bool _cancelled;
        public bool Cancelled
        {
            get
            {
                return _cancelled;
            }
            set
            {
                if (value != _cancelled)
                {
                    _cancelled = value;
                    RaisePropertyChanged(() => Cancelled);

                }
            }
        }

        private System.Exception _error;
        public System.Exception Error
        {
            get
            {
                return _error;
            }
            set
            {
                // Exception is compared by reference, so a new exception object always notifies,
                // even one with the same message.
                if (value != _error)
                {
                    _error = value;
                    RaisePropertyChanged(() => Error);

                }
            }
        }

        private bool _isIndeterminateTotal;
        public bool IsIndeterminateTotal
        {
            get
            {
                return _isIndeterminateTotal;
            }
            set
            {
                if (value != _isIndeterminateTotal)
                {
                    _isIndeterminateTotal = value;
                    RaisePropertyChanged(() => IsIndeterminateTotal);

                }
            }
        }

        private bool _isIndeterminateComponent;
        public bool IsIndeterminateComponent
        {
            get
            {
                return _isIndeterminateComponent;
            }
            set
            {
                if (value != _isIndeterminateComponent)
                {
                    _isIndeterminateComponent = value;
                    RaisePropertyChanged(() => IsIndeterminateComponent);

                }
            }
        }

        private List<PublicationPackageItem> _publicationPackageItems;
        public List<PublicationPackageItem> PublicationPackageItems
        {
            get
            {
                return _publicationPackageItems;
            }
            set
            {
                // The list is compared by reference: adding to or removing from the same list in
                // place raises nothing, and only a new list instance notifies.
                if (value != _publicationPackageItems)
                {
                    _publicationPackageItems = value;
                    RaisePropertyChanged(() => PublicationPackageItems);

                }
            }
        }

        private LicenseProduct _product;
        public LicenseProduct Product
        {
            get
            {
                return _product;
            }
            set
            {
                // This setter and the four after it raise no PropertyChanged, so a binding sees
                // only the value present when it first reads the property.
                if (value != _product) _product = value;
            }
        }

        private int _accountId;
        public int AccountId
        {
            get
            {
                return _accountId;
            }
            set
            {
                // Not set by the constructor, so it stays 0 until a caller assigns it; the
                // selected account id goes to the download command instead.
                if (value != _accountId) _accountId = value;
            }
        }
        private string _pathToSaveMedia;
        public string PathToSaveMedia
        {
            get
            {
                return _pathToSaveMedia;
            }
            set
            {
                if (value != _pathToSaveMedia) _pathToSaveMedia = value;
            }
        }

        private string _version;
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (value != _version) _version = value;
            }
        }

        /// <summary>
        /// Starts as the Cancel resource text, set in the constructor.
        /// </summary>
        private string _logout;
        public string Logout
        {
            get
            {
                return _logout;
            }
            set
            {
                if (value != _logout) _logout = value;
            }
        }
        public RunningDownloadViewModel(NavigationStore navigationStore,
        ModalNavigationStore modalNavigationStore,
        IAccountsService accountsService,
        IProductsService productsService,
        IPublicationsService publicationsService,
        IValidationService validationService,
        IDownloadService downloadService,
        IIOService iOService,
        ILogServices logService,
        int selectedProductId,
        LicenseProduct licenseProduct,
        int selectedAccountId,
        string selectedPath,
        List<PublicationPackageItem> publicationPackageItems)
        {
            // Fields are set directly rather than through the properties, so construction raises
            // no notifications; FileName starts empty rather than null.
            _fileName = string.Empty;
            _product = licenseProduct;
            // The step text the view shows until the download command changes CurrentStep.
            _currentStep = DownloaderResources.Starting;
            _publicationPackageItems = publicationPackageItems;
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;
            _logout = DownloaderResources.Cancel;
            _selectedPath = selectedPath;
            // Must exist before the two commands below, because both get this same instance.
            _cancellationToken = new CancellationTokenSource();
            // Receives this view model plus every service and selection value, so it can report
            // progress through the properties above.
            this.DownloadProcessCommand = new DownloadProcessCommand(this, modalNavigationStore, navigationStore, accountsService, productsService, publicationsService, validationService, downloadService, iOService, logService, selectedProductId, selectedAccountId, selectedPath, licenseProduct, publicationPackageItems, _cancellationToken);
            // Exposed for the view to bind to; it shares the token source with the download
            // command.
            this.CancelDownloadCommand = new LoadCancelDownloadCommand(this, _modalNavigationStore, _navigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logService, _cancellationToken);
            // Runs before the two subscriptions below, so anything done synchronously inside
            // Execute happens while LoadInstallationCommand has no handler and modal changes are
            // not yet forwarded.
            this.StartDownloadProcess();
            // Attaching to a null delegate field makes StartInstallationProcess its only handler.
            LoadInstallationCommand += StartInstallationProcess;
            // Paired with the removal in Dispose; without that removal the store would keep
            // calling this view model.
            this._modalNavigationStore.CurrentViewModelChanged += ModalNavigationStore_CurrentViewModelChanged;
        }
        /// <summary>
        /// Runs the stored command with a null parameter; all inputs come from its construction, so
        /// a retry repeats the same product, account, path and package list.
        /// </summary>
        public void RetryDownloadProcess()
        {
            this.DownloadProcessCommand.Execute(null);
        }
        /// <summary>
        /// Removes the store subscription before base cleanup; the LoadInstallationCommand handler
        /// is left attached.
        /// </summary>
        protected override void Dispose()
        {
            this._modalNavigationStore.CurrentViewModelChanged -= ModalNavigationStore_CurrentViewModelChanged;
            base.Dispose();
        }
        /// <summary>
        /// Both properties are computed from the store, so one store event must notify both for
        /// bindings to refresh.
        /// </summary>
        private void ModalNavigationStore_CurrentViewModelChanged()
        {
            OnPropertyChanged(nameof(CurrentModalViewModel));
            OnPropertyChanged(nameof(IsModalOpen));
        }

        /// <summary>
        /// Passes null because the command takes its inputs from its constructor, not from the
        /// parameter.
        /// </summary>
        private void StartDownloadProcess()
        {
            this.DownloadProcessCommand.Execute(null);
        }

        /// <summary>
        /// Builds a new installation command on each call, passing the services and the selected
        /// path but not the product, account or package list, then runs it at once with a null
        /// parameter.
        /// </summary>
        private void StartInstallationProcess()
        {
            new LoadInstallationCommand(_modalNavigationStore,
            _navigationStore,
            _accountsService,
            _productsService,
            _publicationsService,
            _validationService,
            _downloadService,
            _iOService,
            _logService,
            _selectedPath).Execute(null);
        }

    }
}
