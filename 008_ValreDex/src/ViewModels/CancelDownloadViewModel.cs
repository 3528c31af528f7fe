/*
 * A yes/no modal shown over a running download: it reuses MessageViewModel for the message, title,
 * type, button texts and close command, and adds the two commands its view binds to. The confirm
 * command is handed the download's CancellationTokenSource, both navigation stores and every
 * service; the decline command gets only the modal store. The view model itself keeps none of
 * these, only the two commands.
 */
using System.Threading;
using System.Windows.Input;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Model.Commom.Enums;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// Asks whether to cancel the running download: yes stops it and goes back to the products,
    /// no closes the modal.
    /// </summary>
    public class CancelDownloadViewModel : MessageViewModel
    {
        public ICommand SubmitCancelDownloadCommand { get; }
        public ICommand CancelDownloadCommand { get; }

        /// <summary>
        /// The token source passed here has to be the one the running download observes, since
        /// cancelling any other source leaves that download untouched. A null btnCloseContent falls
        /// back to the Close resource text in the base.
        /// </summary>
        public CancelDownloadViewModel(ModalNavigationStore modalNavigationStore, NavigationStore navigationStore,
            CancellationTokenSource cancellationTokenSource, IAccountsService accountsService, IProductsService productsService,
            IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService,
            IIOService iOService, ILogServices logService, string message, string applicationCurrentName, MessageType type,
            string buttonValue, string btnCloseContent)
            : base(modalNavigationStore, message, applicationCurrentName, type, buttonValue, btnCloseContent)
        {
            SubmitCancelDownloadCommand = new SubmitCancelDownloadModalCommand(navigationStore, modalNavigationStore, cancellationTokenSource,
                accountsService, productsService, publicationsService, validationService, downloadService, iOService, logService);
            CancelDownloadCommand = new CancelDownloadCommand(modalNavigationStore);
        }
    }
}
