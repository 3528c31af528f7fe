/*
 * Confirms cancelling a download from a modal. It stops the download service's process, cancels
 * the shared token source, closes the modal and returns the main navigation to a new
 * NavigableViewModel built with the same services.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Stores;
using ValreDex.ViewModels;
using System.Threading;

namespace ValreDex.Commands
{
    internal class SubmitCancelDownloadModalCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _ioService;
        private readonly ILogServices _logService;

        public SubmitCancelDownloadModalCommand(NavigationStore navigationStore, ModalNavigationStore modalNavigationStore,
            CancellationTokenSource cancellationTokenSource, IAccountsService accountsService, IProductsService productsService,
            IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService,
            IIOService ioService, ILogServices logService)
        {
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            _cancellationTokenSource = cancellationTokenSource;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _ioService = ioService;
            _logService = logService;
        }

        public override void Execute(object parameter)
        {
            // Both cancellation paths fire before any navigation change: the download service's
            // own process and the token source shared with the caller.
            _downloadService.CancelDownloadProcess();
            _cancellationTokenSource.Cancel();
            // The modal is closed before the main view model changes, so the confirmation dialog
            // does not stay over the new screen.
            _modalNavigationStore.Close();
            // A new NavigableViewModel is built each time rather than restoring an earlier one,
            // and it receives every service this command holds.
            _navigationStore.CurrentViewModel = new NavigableViewModel(_navigationStore, _modalNavigationStore, _accountsService,
                _productsService, _publicationsService, _validationService, _downloadService, _ioService, _logService);
        }
    }
}
