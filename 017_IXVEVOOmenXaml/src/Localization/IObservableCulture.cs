using System;
using System.Globalization;

namespace IXVEVO.Omen.Xaml.Localization
{
    /// <summary>
    /// The culture the application shows its text in; reports when it changes.
    /// </summary>
    public interface IObservableCulture
    {
        event EventHandler<ApplicationCultureChangedEventArgs> ApplicationCultureChanged;

        CultureInfo ApplicationCulture { get; }
    }
}
