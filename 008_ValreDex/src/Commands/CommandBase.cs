using System;
using System.Windows.Input;

namespace ValreDex.Commands
{
    /// <summary>
    /// Base class for commands and ICommand class implementation
    /// </summary>
    public abstract class CommandBase : ICommand
    {
        /// <summary>
        /// Raised by OnCanExecutedChanged so bound controls query CanExecute again.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Pass command CanExecute change method
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            // Commands are enabled by default. Override this to disable them.
            return true;
        }

        /// <summary>
        /// Pass command execute method
        /// </summary>
        public abstract void Execute(object parameter);

        /// <summary>
        /// Pass command to call CanExecute method
        /// </summary>
        protected virtual void OnCanExecutedChanged()
        {
            // Call after any state that CanExecute depends on changes. Otherwise the bound
            // controls keep their old enabled state.
            CanExecuteChanged?.Invoke(this, new EventArgs());
        }
    }
}
