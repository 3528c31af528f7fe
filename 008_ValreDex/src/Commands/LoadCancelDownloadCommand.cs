/*
 * Opens a cancel-confirmation question as the current modal while a download runs. The command
 * keeps the cancellation token source it was given and hands it, together with the stores and
 * services, to CancelDownloadViewModel. That view model also receives the localized question, the
 * title, the Question message type and the Yes/No captions.
 */
using System;
using System.Threading;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Model.Commom.Enums;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using ValreDex.ViewModels;

namespace ValreDex.Commands
{
    public class LoadCancelDownloadCommand : CommandBase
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
        /// This source is only passed on to the confirmation view model; nothing in this command
        /// cancels it.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// The arguments are stored as given, and no argument is checked for null here.
        /// </summary>
        public LoadCancelDownloadCommand(RunningDownloadViewModel runningDownloadViewModel, ModalNavigationStore modalNavigationStore, NavigationStore navigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logService, CancellationTokenSource cancellationTokenSource)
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
                // Assigning the modal store's CurrentViewModel is what brings up the dialog. The
                // argument order must match CancelDownloadViewModel's constructor, where the
                // cancellation source comes third, after the modal store and then the navigation
                // store; the command parameter is ignored.
                _modalNavigationStore.CurrentViewModel = new CancelDownloadViewModel(_modalNavigationStore, _navigationStore, _cancellationTokenSource, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logService, DownloaderResources.QuestionToCancelDownloadProcess, "ValreDex", MessageType.Question, DownloaderResources.Yes, DownloaderResources.No);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
