using System;
using ValreDex.Infraestructure;

namespace ValreDex.Stores
{
    /// <summary>
    /// The modal shown over the page, if any.
    /// </summary>
    public class ModalNavigationStore
    {
        private ViewModelBase _currentViewModel;

        public event Action CurrentViewModelChanged;

        public bool IsOpen => _currentViewModel != null;

        /// <summary>
        /// Setting a new modal disposes the one it replaces.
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

        public void Close()
        {
            CurrentViewModel = null;
        }
    }
}
