/*
 * Signs the current user out when run, awaiting SignOut with true on the identity control that
 * IdentityProvider returns; the command parameter is ignored.
 */
using System.Threading.Tasks;
using ValreDex.Security.Providers;
using ValreDex.ViewModels;

namespace ValreDex.Commands
{
    public class LogoutCommand : AsyncCommandBase
    {
        private readonly NavigableViewModel _navigableViewModel;

        public LogoutCommand(NavigableViewModel navigableViewModel)
        {
            _navigableViewModel = navigableViewModel;
        }

        public override async Task ExecuteAsync(object parameter)
        {
            await IdentityProvider.GetIdentityControl().SignOut(true);
        }
    }
}
