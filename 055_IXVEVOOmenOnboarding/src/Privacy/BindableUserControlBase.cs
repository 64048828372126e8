using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace IXVEVO.Omen.Onboarding.Privacy
{
    /// <summary>Defines a base class for a UserControl that implements <see cref="INotifyPropertyChanged"/>.</summary>
    public abstract class BindableUserControlBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods

        /// <summary>
        /// Sets the value of a dependency property.
        /// </summary>
        /// <typeparam name="TPropertyType">The type of the property.</typeparam>
        /// <param name="field">Reference to the property field.</param>
        /// <param name="value">The new value of the property.</param>
        /// <param name="propertyName">Name of the property changed.</param>
        /// <returns>bool indicating if the value was set.</returns>
        protected virtual bool SetProperty<TPropertyType>(ref TPropertyType field, TPropertyType value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TPropertyType>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Called to raise the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
