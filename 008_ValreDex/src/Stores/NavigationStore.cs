using System;
using ValreDex.Infraestructure;

namespace ValreDex.Stores
{
    /// <summary>
    /// The page the main window shows.
    /// </summary>
    public class NavigationStore
    {
        private ViewModelBase _currentViewModel;

        public event Action CurrentViewModelChanged;

        /// <summary>
        /// Setting a new page disposes the one it replaces.
        /// </summary>
        public ViewModelBase CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                ((IDisposable)_currentViewModel)?.Dispose();
                _currentViewModel = value;
                CurrentViewModelChanged?.Invoke();
            }
        }
    }
}
