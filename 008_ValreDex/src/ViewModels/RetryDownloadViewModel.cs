/*
 * Shows a message modal about a failed download with two answers. Submit acts on the given
 * RunningDownloadViewModel, and cancel is built from the stores and the full set of services. The
 * message, application name, type and button texts go to MessageViewModel.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Model.Commom.Enums;
using ValreDex.Stores;
using System.Threading;
using System.Windows.Input;

namespace ValreDex.ViewModels
{
    internal class RetryDownloadViewModel : MessageViewModel
    {
        // Public Commands
        public ICommand CancelRetryDownloadCommand { get; }
        public ICommand SubmitRetryDownloadCommand { get; }

        public RetryDownloadViewModel(RunningDownloadViewModel runningDownloadViewModel,
            ModalNavigationStore modalNavigationStore,
            NavigationStore navigationStore,
            CancellationTokenSource cancellationTokenSource,
            IAccountsService accountsService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            IValidationService validationService,
            IDownloadService downloadService,
            IIOService ioService,
            ILogServices logService,
            string message,
            string applicationCurrentName,
            MessageType type,
            string buttonValue = null,
            string btnCloseContent = null)
            : base(modalNavigationStore, message, applicationCurrentName, type, buttonValue, btnCloseContent)
        {
            // Only the submit command gets the running download view model. The cancel command
            // never sees it.
            SubmitRetryDownloadCommand = new SubmitRetryDownloadModalCommand(modalNavigationStore, navigationStore, runningDownloadViewModel);
            CancelRetryDownloadCommand = new CancelRetryDownloadCommand(modalNavigationStore, navigationStore, accountsService, productsService, publicationsService, validationService, downloadService, ioService, logService);
            // Runs after the base constructor has already received the same type, and after both
            // commands exist.
            SetMessageType(type);
        }
    }
}
