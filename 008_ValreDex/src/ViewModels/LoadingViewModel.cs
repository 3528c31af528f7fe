using ValreDex.Infraestructure;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// The modal shown while something loads; its view shows the wait text.
    /// </summary>
    public class LoadingViewModel : ViewModelBase
    {
    }
}
