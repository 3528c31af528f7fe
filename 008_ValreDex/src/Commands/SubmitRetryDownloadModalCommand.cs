/*
 * Confirms the retry modal: it restarts the download on the running download view model, then
 * closes the modal.
 */
using System.Windows;
using ValreDex.Stores;
using ValreDex.ViewModels;

namespace ValreDex.Commands
{
    internal class SubmitRetryDownloadModalCommand : CommandBase
    {

        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly RunningDownloadViewModel _runningDownloadViewModel;

        public SubmitRetryDownloadModalCommand(ModalNavigationStore modalNavigationStore, NavigationStore navigationStore, RunningDownloadViewModel runningDownloadViewModel)
        {
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _runningDownloadViewModel = runningDownloadViewModel;
        }

        public override void Execute(object parameter)
        {
            // The retry is requested first and the modal is closed after it, both within one
            // execution.
            _runningDownloadViewModel.RetryDownloadProcess();
            _modalNavigationStore.Close();
        }
    }
}
