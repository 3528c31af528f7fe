/*
 * Prepares a download for the product shown on screen. It opens a loading modal, checks that the
 * account may download the product, reloads the product and its publication package items for the
 * selected version, and then asks the user for a target folder. Each failure replaces the modal
 * with a message and stops. Only when a folder is chosen are the product, folder and items stored
 * on the ProductViewModel and its DownloadProcessCommand invoked. A CustomException, including the
 * path-length error thrown by ChooseDirectory, is shown as a message and logged.
 */
using ValreDex.Application;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Configurations;
using ValreDex.Infraestructure.Helpers;
using ValreDex.Model.Commom.Enums;
using ValreDex.Model.Results.Models;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using ValreDex.ViewModels;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ValreDex.Commands
{

    /// <summary>
    /// Commando para carregar as informações utilizadas do processo de donwload
    /// </summary>
    public class GetPublicationPackageItemsCommand : AsyncCommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly ProductViewModel _productViewModel;
        private readonly IValidationService _validationService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly ILogServices _logService;

        public GetPublicationPackageItemsCommand(
            ProductViewModel productViewModel,
            ModalNavigationStore modalNavigationStore,
            IValidationService validationService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            ILogServices logServivce)
        {
            _productViewModel = productViewModel;
            _modalNavigationStore = modalNavigationStore;
            _validationService = validationService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _logService = logServivce;
        }
        public override async Task ExecuteAsync(object paremeter)
        {
            // Without a product view model there is nothing to load, so the method returns before
            // any modal opens.
            if (_productViewModel == null)
                return;

            try
            {
                //Exibi informação ao usuario q esta carregando o instalador, pode demorar alguns segundos dependendo da internet
                ShowLoading();

                // Checked first so nothing is loaded for an account without access; the status
                // message from the result is shown as it is.
                OperationResult operationAccess = await _validationService.ValidateDownloaderAuthentication(_productViewModel.AccountId, _productViewModel.Id);
                if (!operationAccess.Success)
                {
                    _modalNavigationStore.Close();
                    _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, operationAccess.StatusMessage, null, MessageType.Unauthorized, null, null);
                    return;
                }

                //Pega as informações atualizadas do produto no banco de dados que está aberto na tela para que não possua nenhuma alteração que não foi salva
                Model.Products.Models.LicenseProduct licenseProduct = await _productsService.GetProductAsync(_productViewModel.Id);

                //Busca as publicações do produto baseado na versão selecionada
                var publicationsPackageItem = await _publicationsService.GetPublicationPackageItemsAsync(_productViewModel.Id, _productViewModel.AccountId, _productViewModel?.ZentatoVersionViewModel?.Version);
                // A null or empty result ends here with an information message, since there is
                // nothing to download.
                if (publicationsPackageItem == null || !publicationsPackageItem.Any())
                {
                    _modalNavigationStore.Close();
                    _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, DownloaderResources.PublicationsNotFound, null, MessageType.Info, null, null);
                    return;
                }
                //Fecha carregamento
                HideLoading();
                //Abri a caixa de ecolha do diretorio do usuario
                string componentsFolder = ChooseDirectory(_productViewModel.Name);
                // A cancelled dialog returns null, so the command ends with the loading modal
                // already closed and the view model untouched.
                if (string.IsNullOrEmpty(componentsFolder)) return;

                // Stored on the view model before DownloadProcessCommand is invoked, and the
                // invoke is skipped when that command is null.
                _productViewModel.LicenseProduct = licenseProduct;
                _productViewModel.Directory = componentsFolder;
                _productViewModel.PublicationPackageItems = publicationsPackageItem;
                _productViewModel.DownloadProcessCommand?.Invoke();

            }
            catch (CustomException ex)
            {
                // Closing and then setting the view model shows the error in place of the loading
                // modal; every CustomException is shown with the Unauthorized message type.
                _modalNavigationStore.Close();
                _modalNavigationStore.CurrentViewModel = new MessageViewModel(_modalNavigationStore, ExceptionManager.GetErrorMessage(ex), null, MessageType.Unauthorized, null, null);
                _logService.Log(ex, _productViewModel?.AccountId, _productViewModel?.Id, _productViewModel.Name, ex.Message);
            }
        }
        private void ShowLoading()
        {
            _modalNavigationStore.CurrentViewModel = new LoadingViewModel();
        }
        private void HideLoading()
        {
            _modalNavigationStore.Close();
        }
        private string ChooseDirectory(string productName)
        {
            using FolderBrowserDialog dialogFolder = new FolderBrowserDialog
            {
                Description = DownloaderResources.FileBrowserDialogDescription + Environment.NewLine + DownloaderResources.FileBrowserDialogDescriptionNote,
                RootFolder = Environment.SpecialFolder.Desktop
            };

            // Passes the main window as the owner of the dialog.
            DialogResult result = dialogFolder.ShowDialog(GetIWin32Window());

            if (result == DialogResult.OK)
            {
                // A subfolder named after the product is created inside the chosen folder, after
                // the length check, so a path that is too long leaves no folder behind.
                string componentsFolder = Path.Combine(dialogFolder.SelectedPath, productName);

                // A chosen path plus product name longer than Config.MaxDirectoryPathLength throws
                // instead of returning, and ExecuteAsync turns that into a message.
                if (componentsFolder.Length <= Config.MaxDirectoryPathLength)
                {
                    if (!Directory.Exists(componentsFolder))
                        Directory.CreateDirectory(componentsFolder);
                    return componentsFolder;
                }
                else
                    throw new CustomException<IOErrors>(IOErrors.MaxDirectoryPathLengthExceeded, null);
            }
            // Cancel or any result other than OK returns null.
            return null;
        }
        private IWin32Window GetIWin32Window()
        {
            // The Process object is disposed on return; only its window handle value is kept in
            // the wrapper.
            using var process = Process.GetCurrentProcess();
            return new WindowWrapper(process.MainWindowHandle);
        }
    }
}
