using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// <see cref="SystemThemeChangedEventArgs" /> contains information about the <see cref="SystemTheme" /> change that
/// was triggered by the <see cref="Media.AbstractTheme.SystemThemeChanged" /> event.
/// </para>
/// </summary>
/// <seealso cref="Media.AbstractTheme.SystemThemeChanged" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public sealed class SystemThemeChangedEventArgs : ThemeChangedEventArgs
{
    /// <summary>
    /// Only code in this assembly can create these; handlers only read the current and previous
    /// theme.
    /// </summary>
    internal SystemThemeChangedEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme) : base(currentTheme, previousTheme)
    {
    }
}
