/*
 * Closes whatever modal the shared ModalNavigationStore shows when executed; the command parameter
 * is ignored and the command is always executable.
 */
using ValreDex.Stores;

namespace ValreDex.Commands
{
    public class CloseModalCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;

        public CloseModalCommand(ModalNavigationStore modalNavigationStore)
        {
            _modalNavigationStore = modalNavigationStore;
        }

        public override void Execute(object parameter)
        {
            _modalNavigationStore.Close();
        }
    }
}
