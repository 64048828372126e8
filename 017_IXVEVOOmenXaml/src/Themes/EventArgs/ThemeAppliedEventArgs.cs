using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// Contains a data about the "<see cref="Media.AbstractTheme" /> application progress" that was triggered by
/// the <see cref="Media.AbstractTheme.ThemeApplied" /> event.
/// </para>
/// </summary>
/// <seealso cref="AbstractThemeInfo" />
/// <seealso cref="Media.AbstractTheme.ThemeApplied" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ApplicationThemeChangingEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="SystemThemeChangedEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public sealed class ThemeAppliedEventArgs : System.EventArgs
{
    /// <summary>
    /// Only code in this assembly can create these; IsThemeHighContrast is set once through its
    /// init accessor.
    /// </summary>
    internal ThemeAppliedEventArgs()
    {
    }

    /// <summary>
    /// <para>
    /// Gets a flag that indicates whether the theme is high contrast.
    /// </para>
    /// <para>
    /// We can't apply the <see cref="ApplicationTheme" /> now.
    /// </para>
    /// </summary>
    /// <value>
    /// <see langword="true" /> when the system requires to change to <see cref="HighContrastTheme" />.
    /// </value>
    /// <seealso cref="System.EventArgs" />
    public Boolean IsThemeHighContrast { get; init; }

    /// <summary>
    /// Internal use only.
    /// </summary>
    /// <value>Internal use only.</value>
    internal static ThemeAppliedEventArgs Empty { get; } = new();
}
