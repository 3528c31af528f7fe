/*
 * A confirm modal offered after a download: besides the base message fields it carries the two
 * commands its buttons bind to. The confirm command gets the modal store, this view model and the
 * chosen folder path; the decline command gets the page store, the modal store and every service.
 * None of the services or the path are kept by the view model itself.
 */
using System.Windows.Input;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Model.Commom.Enums;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// Offers to install the downloaded product: yes runs its installer from the folder, no goes
    /// back to the products.
    /// </summary>
    public class InstallProductMessageViewModel : MessageViewModel
    {
        public ICommand SubmitInstallationCommand { get; }
        public ICommand CancelInstalationCommand { get; }

        public InstallProductMessageViewModel(ModalNavigationStore modalNavigationStore, NavigationStore navigationStore,
            IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService,
            IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logService,
            string message, string applicationCurrentName, MessageType type, string selectedPath, string buttonValue,
            string btnCloseContent)
            : base(modalNavigationStore, message, applicationCurrentName, type, buttonValue, btnCloseContent)
        {
            // The command receives this instance, so it can act on the modal that invoked it.
            // selectedPath reaches only this command; the view model holds no copy of it.
            SubmitInstallationCommand = new SubmitInstallationModalCommand(modalNavigationStore, this, selectedPath);
            CancelInstalationCommand = new CancelInstalationCommand(navigationStore, modalNavigationStore, accountsService,
                productsService, publicationsService, validationService, downloadService, iOService, logService);
        }
    }
}
