using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// Provides information about <see cref="AbstractThemeInfo" /> objects, for event handlers that are
/// listening for theme changed events.
/// </para>
/// </summary>
/// <remarks>
/// <para><see cref="ThemeChangedEventArgs" /> has both current and previous theme infos.</para>
/// </remarks>
/// <seealso cref="AbstractThemeInfo" />
/// <seealso cref="Media.AbstractTheme.ApplicationThemeChanged" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="Media.AbstractTheme.SystemThemeChanged" />
/// <seealso cref="SystemThemeChangedEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public abstract class ThemeChangedEventArgs : System.EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ThemeChangedEventArgs" /> class.
    /// </summary>
    /// <param name="currentTheme">The current theme.</param>
    /// <param name="previousTheme">The previous theme.</param>
    protected ThemeChangedEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme)
    {
        // Both values are stored as given, without null checks, so either may be null if the
        // raiser passes null.
        CurrentTheme = currentTheme;
        PreviousTheme = previousTheme;
    }

    /// <summary>
    /// Both properties are read-only, so every handler for one raise sees the same pair.
    /// </summary>
    public AbstractThemeInfo CurrentTheme { get; }
    public AbstractThemeInfo PreviousTheme { get; }
}
