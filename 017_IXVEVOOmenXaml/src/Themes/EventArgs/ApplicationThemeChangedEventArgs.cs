using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// <see cref="ApplicationThemeChangedEventArgs" /> contains information about the
/// <see cref="ApplicationTheme" /> change that was triggered by the
/// <see cref="Media.AbstractTheme.ApplicationThemeChanged" /> event.
/// </para>
/// </summary>
/// <seealso cref="Media.AbstractTheme.ApplicationThemeChanged" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="SystemThemeChangedEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public sealed class ApplicationThemeChangedEventArgs : ThemeChangedEventArgs
{
    /// <summary>
    /// Only code in this assembly can create these; handlers receive them through the event and can
    /// only read them.
    /// </summary>
    internal ApplicationThemeChangedEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme) : base(currentTheme, previousTheme)
    {
    }
}
