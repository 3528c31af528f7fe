/*
 * Bridges asynchronous work to the synchronous Execute entry point. Execute sets IsExecuting,
 * awaits the subclass's ExecuteAsync, logs any exception through Serilog and then clears the flag.
 * While a run is pending, CanExecute reports false.
 */
using Serilog;
using System;
using System.Threading.Tasks;

namespace ValreDex.Commands
{
    public abstract class AsyncCommandBase : CommandBase
    {
        private bool _isExecuting;

        public bool IsExecuting
        {
            get => _isExecuting;
            set
            {
                // The change notification is raised after the flag is stored, so bound controls
                // re-query CanExecute and disable themselves while a run is pending.
                _isExecuting = value;
                OnCanExecutedChanged();
            }
        }

        public override bool CanExecute(object parameter)
        {
            return !IsExecuting && base.CanExecute(parameter);
        }

        /// <summary>
        /// This is an asynchronous function that can do something that is sent
        /// </summary>
        /// <param name="parameter">The parameter</param>
        /// <returns>The running task.</returns>
        public abstract Task ExecuteAsync(object parameter);

        public override async void Execute(object parameter)
        {
            IsExecuting = true;

            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{Command} failed: {Message}", GetType().Name, ex.Message);
            }
            finally
            {
                IsExecuting = false;
            }
        }
    }
}
