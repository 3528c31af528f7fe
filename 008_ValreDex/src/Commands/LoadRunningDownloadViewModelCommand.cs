/*
 * Switches the main navigation to a running download screen for one selection. The constructor
 * captures the navigation stores, the services, the product and account ids, the target path, the
 * license product and the publication package items. Execute passes them all into a new
 * RunningDownloadViewModel and sets it as the main store's current view model. The modal store is
 * only forwarded, not changed.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Model.Products.Models;
using ValreDex.Stores;
using ValreDex.ViewModels;
using System.Collections.Generic;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Commands
{
    public class LoadRunningDownloadViewModelCommand : CommandBase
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
        private LicenseProduct _product;
        private int _selectedProductId;
        private int _selectedAccountId;
        private string _selectedPath;
        private List<PublicationPackageItem> _publicationPackageItems;

        /// <summary>
        /// The constructor takes the ids and the path before the license product, while
        /// RunningDownloadViewModel takes the product id, then the license product, then the
        /// account id and the path. Both ids are int, so swapping them compiles but targets the
        /// wrong product or account.
        /// </summary>
        public LoadRunningDownloadViewModelCommand(NavigationStore navigationStore,
            ModalNavigationStore modalNavigationStore, IAccountsService accountsService,
            IProductsService productsService, IPublicationsService publicationsService,
            IValidationService validationService, IDownloadService downloadService,
            IIOService iOService, ILogServices logService, int selectedProductId,
            int selectedAccountId, string selectedPath, LicenseProduct licenseProduct,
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
            _selectedProductId = selectedProductId;
            _selectedAccountId = selectedAccountId;
            _selectedPath = selectedPath;
            _product = licenseProduct;
            _publicationPackageItems = publicationPackageItems;
        }

        public override void Execute(object parameter)
        {
            // Each call builds a new RunningDownloadViewModel, so running the command twice starts
            // from a new view model rather than reusing the first.
            _navigationStore.CurrentViewModel = new RunningDownloadViewModel(_navigationStore, _modalNavigationStore,
                _accountsService, _productsService, _publicationsService, _validationService, _downloadService,
                _iOService, _logService, _selectedProductId, _product, _selectedAccountId, _selectedPath,
                _publicationPackageItems);

        }
    }
}
