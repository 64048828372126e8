using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Shared.UI.Mvvm
{
    /// <summary>
    /// A base implementation of <see cref="INotifyPropertyChanged"/> for view models.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and raises <see cref="PropertyChanged"/> only when the value differs; returns whether it did.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
