/*
 * Exposes the page store's and the modal store's current view models to the main window and turns
 * their change events into property changes, so the window's bindings read them again. The stores
 * own that state; this class keeps only the two references. The constructor subscribes first and
 * then runs the load command once, so any page the command sets is already reported to the view.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// The main window's page and modal, read from the stores. It starts on the product list.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;

        public ViewModelBase CurrentViewModel => _navigationStore.CurrentViewModel;
        public ViewModelBase CurrentModalViewModel => _modalNavigationStore.CurrentViewModel;
        public bool IsModalOpen => _modalNavigationStore.IsOpen;

        public MainWindowViewModel(NavigationStore navigationStore, ModalNavigationStore modalNavigationStore, IAccountsService accountsService, IProductsService productsService, IPublicationsService publicationsService, IValidationService validationService, IDownloadService downloadService, IIOService iOService, ILogServices logServices)
        {
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _navigationStore.CurrentViewModelChanged += NavigationStore_CurrentViewModelChanged;
            _modalNavigationStore.CurrentViewModelChanged += ModalNavigationStore_CurrentViewModelChanged;

            // The command is built with this view model and both stores, executed once with a null
            // parameter and then dropped, so it cannot be run again from here.
            new LoadNavigableViewModelCommand(this, navigationStore, modalNavigationStore, accountsService, productsService, publicationsService, validationService, downloadService, iOService, logServices).Execute(null);
        }

        private void NavigationStore_CurrentViewModelChanged()
        {
            OnPropertyChanged(nameof(CurrentViewModel));
        }

        /// <summary>
        /// IsModalOpen has no event of its own, so it is refreshed on every modal change together
        /// with CurrentModalViewModel.
        /// </summary>
        private void ModalNavigationStore_CurrentViewModelChanged()
        {
            OnPropertyChanged(nameof(CurrentModalViewModel));
            OnPropertyChanged(nameof(IsModalOpen));
        }
    }
}
