using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.SharedSettings.Prism
{
    /// <summary>
    /// A base implementation for <see cref="INotifyPropertyChanged"/> that provides:
    /// - Helper methods for raising the event
    /// - Dependent properties
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        #region Notify Property Changed

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support <see cref="CallerMemberNameAttribute"/>.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // EqualityComparer<T>.Default uses the type's Equals, so an equal but distinct
            // instance counts as unchanged and raises no event.
            if (EqualityComparer<T>.Default.Equals(storage, value)) { return false; }

            storage = value;
            this.RaisePropertyChanged(propertyName);

            // True tells the caller that the value was new and the event has fired.
            return true;
        }

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="onChanged">Action that is called after the property value has been changed.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(ref T storage, T value, System.Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) { return false; }

            // The field is updated before onChanged runs, and onChanged runs before the event, so
            // listeners see any state it changes.
            storage = value;
            if (onChanged != null)
                onChanged();
            this.RaisePropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // A null name is passed through unchanged; WPF treats a null or empty name as all
            // properties changed.
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="args">The PropertyChangedEventArgs</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The event is read once, so a handler removed on another thread between the check and
            // the call cannot cause a null reference. Handlers run on the caller's thread.
            this.PropertyChanged?.Invoke(this, args);
        }
        #endregion
    }
}
