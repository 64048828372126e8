/*
 * Base for view models that raise INotifyPropertyChanged notifications. Property setters call
 * SetProperty, which compares the old and new values with EqualityComparer<T>.Default. Only when
 * they differ does it store the new value and raise PropertyChanged. It returns whether a change
 * happened, and CallerMemberName fills in the calling property's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.ReleaseNotes.Prism
{
    [ExcludeFromCodeCoverage]
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;

            storage = value;
            this.RaisePropertyChanged(propertyName);

            return true;
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] String propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;

            storage = value;
            // The callback runs after the field is updated but before listeners are notified, so
            // handlers already see its side effects.
            onChanged?.Invoke();
            this.RaisePropertyChanged(propertyName);

            return true;
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] String propertyName = null)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }
}
