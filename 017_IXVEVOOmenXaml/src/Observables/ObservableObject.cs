using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.Omen.Xaml.Exceptions;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Xaml.Observables
{
    /// <summary>
    /// Represents a platform-neutral basis for observable objects, based on .NET Framework.
    /// </summary>
    /// <remarks>
    /// This class must be accessible for inheritance.
    /// </remarks>
    public abstract class ObservableObject : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Gets an empty <see cref="PropertyChangedEventArgs" /> instance, that contains an empty <see cref="string" />.
        /// </summary>
        protected static PropertyChangedEventArgs EmptyPropertyChangedEventArgs { get; } = new PropertyChangedEventArgs(string.Empty);

        /// <inheritdoc cref="INotifyPropertyChanged.PropertyChanged"/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc cref="INotifyPropertyChanging.PropertyChanging"/>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Executes the <see cref="PropertyChanged"/> event with the provided <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">The name of the property which changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Executes the <see cref="PropertyChanged"/> event for the specified <see cref="PropertyChangedEventArgs"/>.
        /// </summary>
        /// <param name="propertyChangedEventArgs">The arguments for the property which changed.</param>
        /// <exception cref="ArgumentNullException">If the provided <paramref name="propertyChangedEventArgs"/> is null.</exception>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only the args object is checked. A null or empty PropertyName inside it is passed
            // on, and WPF bindings treat that as a change to every property.
            propertyChangedEventArgs.ThrowIfNull(nameof(propertyChangedEventArgs));

            // The null-conditional call reads the delegate once. With no subscribers it does
            // nothing, and a handler removed at the same moment cannot cause a null dereference
            // here.
            PropertyChanged?.Invoke(this, propertyChangedEventArgs);
        }

        /// <summary>
        /// Executes the <see cref="PropertyChanging"/> event for the specified <see cref="PropertyChangingEventArgs"/>.
        /// </summary>
        /// <param name="propertyChangingEventArgs">The arguments for the property which is changing.</param>
        /// <exception cref="ArgumentNullException">If the provided <paramref name="propertyChangingEventArgs"/> is null.</exception>
        protected virtual void OnPropertyChanging(PropertyChangingEventArgs propertyChangingEventArgs)
        {
            propertyChangingEventArgs.ThrowIfNull(nameof(propertyChangingEventArgs));

            PropertyChanging?.Invoke(this, propertyChangingEventArgs);
        }

        /// <summary>
        /// Executes the <see cref="PropertyChanging"/> event with the provided <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">The name of the property which is changing.</param>
        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) => OnPropertyChanging(new PropertyChangingEventArgs(propertyName));

        /// <summary>
        /// Sets <param name="field"></param> to the specified <param name="value"></param> if it differs from the current <param name="field"></param> value (which is replaced).
        /// Otherwise, this method returns <b>false</b> without raising any event.
        /// When the value is replaced, <see cref="PropertyChanging"/> and <see cref="PropertyChanged"/> are invoked.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="field">Reference to the field to change.</param>
        /// <param name="value">The new value of the field.</param>
        /// <param name="propertyName">Name of the changing property.</param>
        /// <returns><b>true</b> if <paramref name="field" /> got replaced by <paramref name="value" />, <b>false</b> otherwise.</returns>
        protected virtual bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // The default comparer uses Equals, so two nulls count as equal. For reference types
            // without an Equals override, only the same instance counts as equal. Example:
            // replacing a string "on" with another "on" returns false and raises nothing.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            // Changing is raised before the assignment, so its handlers still read the old value.
            // Changed comes after, so its handlers read the new one. Swapping the order breaks
            // both.
            OnPropertyChanging(propertyName);
            field = value;
            OnPropertyChanged(propertyName);

            // Returning true lets a caller run follow-up work only when the value actually
            // changed.
            return true;
        }

        /// <summary>
        /// Sets <param name="field"></param> to the specified <param name="value"></param> once it evaluated to differ in the custom <param name="comparer"></param> from the current <param name="field"></param> value (which is replaced).
        /// Otherwise returns <b>false</b> without raising any event.
        /// When the value is replaced, <see cref="PropertyChanging"/> and <see cref="PropertyChanged"/> are invoked.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="field">The reference to the field to change.</param>
        /// <param name="value">The new value of the field.</param>
        /// <param name="comparer">The custom comparer to evaluate the difference.</param>
        /// <param name="propertyName">The name of the changing property.</param>
        /// <exception cref="ArgumentNullException">If the provided <paramref name="comparer"/> is null</exception>
        /// <returns><b>true</b> if <paramref name="field" /> got replaced by <paramref name="value" />, <b>false</b> otherwise.</returns>
        protected virtual bool SetProperty<T>(ref T field, T value, IEqualityComparer<T> comparer, [CallerMemberName] string propertyName = null)
        {
            // The check comes first, so a null comparer fails before any event is raised or the
            // field is touched.
            comparer.ThrowIfNull(nameof(comparer));

            if (comparer.Equals(field, value))
            {
                return false;
            }

            // The order matches the other overload: Changing with the old value, then the
            // assignment, then Changed.
            OnPropertyChanging(propertyName);
            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }
    }
}
