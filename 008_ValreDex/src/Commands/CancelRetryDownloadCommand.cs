/*
 * Closes the open modal and puts a new NavigableViewModel, built from the stored stores and
 * services, into the main navigation store. Its behaviour matches CancelInstalationCommand, but
 * this constructor takes the modal store before the navigation store, so callers must pass them in
 * that order.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Stores;
using ValreDex.ViewModels;

namespace ValreDex.Commands
{
    public class CancelRetryDownloadCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _ioService;
        private readonly ILogServices _logService;

        public CancelRetryDownloadCommand(ModalNavigationStore modalNavigationStore, NavigationStore navigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService ioService, ILogServices logService)
        {
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _ioService = ioService;
            _logService = logService;
        }

        /// <summary>
        /// Each execution builds a fresh view model with the same nine arguments in
        /// NavigableViewModel's order, which puts the navigation store first even though this
        /// constructor received it second; the command parameter is unused.
        /// </summary>
        public override void Execute(object parameter)
        {
            _modalNavigationStore.Close();
            _navigationStore.CurrentViewModel = new NavigableViewModel(_navigationStore, _modalNavigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _ioService, _logService);
        }
    }
}
