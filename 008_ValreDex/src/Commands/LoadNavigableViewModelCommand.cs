/*
 * Switches the main page to a new NavigableViewModel, passing it both navigation stores and each
 * service it needs.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Stores;
using ValreDex.ViewModels;

namespace ValreDex.Commands
{
    public class LoadNavigableViewModelCommand : CommandBase
    {
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logServices;

        /// <summary>
        /// Only stores its dependencies; no navigation happens until Execute is called.
        /// </summary>
        public LoadNavigableViewModelCommand(MainWindowViewModel mainWindowViewModel, NavigationStore navigationStore, ModalNavigationStore modalNavigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logServices)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logServices = logServices;
        }
        public override void Execute(object parameter)
        {
            // Each execution builds a fresh view model rather than reusing an earlier instance.
            // Assigning CurrentViewModel on the navigation store is what changes the displayed
            // page.
            _navigationStore.CurrentViewModel = new NavigableViewModel(_navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logServices);
        }
    }
}
