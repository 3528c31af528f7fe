/*
 * Opens a retry prompt as the current modal after a download error. Execute builds a
 * RetryDownloadViewModel from the running download view model, both navigation stores, the
 * cancellation token source and the services given at construction. It also passes the
 * unexpected-error text, a ValreDex caption, the error message type, and try-again and no button
 * labels. The command holds no state of its own beyond these references.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Model.Commom.Enums;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using ValreDex.ViewModels;
using System;
using System.Threading;

namespace ValreDex.Commands
{
    public class LoadRetryDownloadCommand : CommandBase
    {
        private readonly RunningDownloadViewModel _runningDownloadViewModel;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly NavigationStore _navigationStore;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        /// <summary>
        /// The token source is received from the caller rather than created here and is handed to
        /// the retry view model unchanged, so cancelling it through that view model affects every
        /// holder of the same source.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        public LoadRetryDownloadCommand(
            RunningDownloadViewModel runningDownloadViewModel,
            ModalNavigationStore modalNavigationStore,
            NavigationStore navigationStore,
            IAccountsService accountsService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            IValidationService validationService,
            IDownloadService downloadService,
            IIOService iOService,
            ILogServices logService,
            CancellationTokenSource cancellationTokenSource)
        {
            _runningDownloadViewModel = runningDownloadViewModel;
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;
            _cancellationTokenSource = cancellationTokenSource;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Assigning CurrentViewModel replaces whatever the modal store showed before, and
                // each execution creates a fresh retry view model. The argument order must match
                // the RetryDownloadViewModel constructor, since several adjacent arguments are
                // strings and the compiler cannot catch swapped labels.
                _modalNavigationStore.CurrentViewModel = new RetryDownloadViewModel(_runningDownloadViewModel,
                    _modalNavigationStore, _navigationStore, _cancellationTokenSource, _accountsService, _productsService,
                    _publicationsService, _validationService, _downloadService, _iOService, _logService,
                    DownloaderResources.ErrorUnexpected, "ValreDex", MessageType.Error,
                    DownloaderResources.TryAgain, DownloaderResources.No);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
