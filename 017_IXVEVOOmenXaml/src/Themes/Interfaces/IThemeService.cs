using IXVEVO.Omen.Xaml.Themes.Infrastructure;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// Provides access to the theme resources and the registered themes, and applies themes.
    /// </summary>
    public interface IThemeService : INotifyThemeApplied, INotifyPropertyChanged, IDisposable
    {
        bool IsApplicationSyncedToSystemTheme { get; set; }

        ThemeResourceDictionary ThemeResources { get; }

        ReadOnlyObservableCollection<AbstractThemeInfo> Themes { get; }

        void TryApplyTheme(AbstractThemeInfo? themeInfo);

        void TryRegisterTheme(AbstractThemeInfo themeInfo);
    }
}
