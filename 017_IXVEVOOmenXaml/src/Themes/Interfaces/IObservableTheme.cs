using IXVEVO.Omen.Xaml.Themes.EventArgs;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.ComponentModel;

namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// Reports the system (os) theme and the application theme, and their changes.
    /// </summary>
    public interface IObservableTheme : INotifyPropertyChanged, INotifyPropertyChanging, IDisposable
    {
        event EventHandler<ApplicationThemeChangedEventArgs>? ApplicationThemeChanged;

        event EventHandler<ApplicationThemeChangingEventArgs>? ApplicationThemeChanging;

        event EventHandler<SystemThemeChangedEventArgs>? SystemThemeChanged;

        event EventHandler<SystemThemeChangingEventArgs>? SystemThemeChanging;

        AbstractThemeInfo ApplicationTheme { get; }

        AbstractThemeInfo SystemTheme { get; }

        void TrySetApplicationTheme(AbstractThemeInfo theme);
    }
}
