using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// Provides information about <see cref="AbstractThemeInfo" /> objects, for event handlers that are
/// listening for theme changing events.
/// </para>
/// </summary>
/// <remarks>
/// <para>
/// <see cref="ThemeChangingEventArgs" /> has both current and previous theme infos.
/// </para>
/// </remarks>
/// <seealso cref="AbstractThemeInfo" />
/// <seealso cref="Media.AbstractTheme.ApplicationThemeChanging" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="Media.AbstractTheme.SystemThemeChanging" />
/// <seealso cref="SystemThemeChangedEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public abstract class ThemeChangingEventArgs : System.EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ThemeChangingEventArgs" /> class.
    /// </summary>
    /// <param name="currentTheme">The current theme.</param>
    /// <param name="previousTheme">The previous theme.</param>
    protected ThemeChangingEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme)
    {
        // Both values are stored as given, without null checks, so either may be null if the
        // raiser passes null.
        CurrentTheme = currentTheme;
        PreviousTheme = previousTheme;
    }

    /// <summary>
    /// The reference is read-only, but the theme info it points to is shared by every handler for
    /// one raise.
    /// </summary>
    public AbstractThemeInfo CurrentTheme { get; }
    public AbstractThemeInfo PreviousTheme { get; }
}
