using System;
using System.ComponentModel;
using System.Linq.Expressions;
using ValreDex.Infraestructure.Observers;

namespace ValreDex.Infraestructure
{
    /// <summary>
    /// Base of every view model. The stores dispose the view model they replace, so a view model
    /// overrides Dispose to detach the handlers it hung on longer-lived objects.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Drops the view's subscriptions, so the replaced view model keeps no view alive.
        /// </summary>
        protected virtual void Dispose()
        {
            PropertyChanged = null;
        }

        void IDisposable.Dispose() => Dispose();
    }
}
