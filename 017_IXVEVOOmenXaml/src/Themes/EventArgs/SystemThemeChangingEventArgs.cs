using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// <see cref="SystemThemeChangingEventArgs" /> contains information about the <see cref="SystemTheme" /> applying
/// process that was triggered by the <see cref="Media.AbstractTheme.SystemThemeChanging" /> event.
/// </para>
/// </summary>
/// <seealso cref="Media.AbstractTheme.SystemThemeChanging" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="SystemThemeChangedEventArgs" />
[ExcludeFromCodeCoverage]
public sealed class SystemThemeChangingEventArgs : ThemeChangingEventArgs
{
    /// <summary>
    /// Unlike ApplicationThemeChangingEventArgs, these carry no Cancel flag, so handlers cannot
    /// stop a system theme change.
    /// </summary>
    internal SystemThemeChangingEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme) : base(currentTheme, previousTheme)
    {
    }
}
