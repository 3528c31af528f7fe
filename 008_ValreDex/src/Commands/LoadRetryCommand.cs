/*
 * Captures the main and modal navigation stores, the application services and one download
 * selection, all fixed when the command is constructed. The selection is a license product, a
 * product id, an account id, a target path and a list of publication package items. Executing the
 * command changes none of these values.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Model.Products.Models;
using ValreDex.Stores;
using System.Collections.Generic;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Commands
{
    public class LoadRetryCommand : CommandBase
    {
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        /// <summary>
        /// These selection fields are not readonly, but only the constructor assigns them.
        /// </summary>
        private LicenseProduct _product;
        private int _selectedProductId;
        private int _selectedAccountId;
        private string _selectedPath;
        private List<PublicationPackageItem> _publicationPackageItems;

        /// <summary>
        /// Takes the same selection values as LoadRunningDownloadViewModelCommand but in a
        /// different order: the license product comes before the ids and the path here.
        /// </summary>
        public LoadRetryCommand(
            NavigationStore navigationStore,
            ModalNavigationStore modalNavigationStore,
            IAccountsService accountsService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            IValidationService validationService,
            IDownloadService downloadService,
            IIOService iOService,
            ILogServices logService,
            LicenseProduct product,
            int selectedProductId,
            int selectedAccountId,
            string selectedPath,
            List<PublicationPackageItem> publicationPackageItems)
        {
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;
            _product = product;
            _selectedProductId = selectedProductId;
            _selectedAccountId = selectedAccountId;
            _selectedPath = selectedPath;
            // The package item list is stored by reference with no copy, so items the caller adds
            // or removes later are visible through this field.
            _publicationPackageItems = publicationPackageItems;
        }

        public override void Execute(object parameter)
        {
        }
    }
}
