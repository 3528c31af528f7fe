/*
 * When executed, this closes the current modal through the shared modal navigation store and
 * ignores the command parameter.
 */
using ValreDex.Stores;

namespace ValreDex.Commands
{
    public class CancelDownloadCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;

        public CancelDownloadCommand(ModalNavigationStore modalNavigationStore) => 
            _modalNavigationStore = modalNavigationStore;

        public override void Execute(object parameter) => _modalNavigationStore.Close();
    }
}
