using IXVEVO.Omen.Xaml.Themes.EventArgs;
using System;

namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// Notifies listeners after a theme has been applied to the theme resources.
    /// </summary>
    public interface INotifyThemeApplied
    {
        event EventHandler<ThemeAppliedEventArgs>? ThemeApplied;
    }
}
