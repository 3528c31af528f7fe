/*
 * Shows the download-finished message as the current modal. It builds an
 * InstallProductMessageViewModel that carries the stores, the services, the folder path captured
 * at construction, the Info message type and the Yes/No captions.
 */
using ValreDex.Stores;
using ValreDex.ViewModels;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Model.Commom.Enums;
using ValreDex.Application.Abstractions.Services;

namespace ValreDex.Commands
{
    public class LoadInstallationCommand : CommandBase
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
        /// <summary>
        /// The path is fixed when the command is created, and every execution passes this same
        /// value, so a different folder needs a new command instance.
        /// </summary>
        string _selectedPath;
  
        public LoadInstallationCommand(ModalNavigationStore modalNavigationStore, NavigationStore navigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService ioService, ILogServices logService, string selectedPath)
        {
            _modalNavigationStore = modalNavigationStore;
            _navigationStore = navigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = ioService;
            _logService = logService;
            _selectedPath = selectedPath;
        }

        public override void Execute(object parameter)
        {
            // Only the modal store is changed here; the main navigation store is handed on to the
            // new view model but left as it is. The command parameter is ignored, and the path is
            // the eighth argument, after the message type.
            _modalNavigationStore.CurrentViewModel = new InstallProductMessageViewModel(_modalNavigationStore, _navigationStore, _accountsService, _productsService, _publicationsService, _validationService, _downloadService, _iOService, _logService, DownloaderResources.DownloadDone, "ValreDex", MessageType.Info, _selectedPath, DownloaderResources.Yes, DownloaderResources.No);
        }
    }
}
