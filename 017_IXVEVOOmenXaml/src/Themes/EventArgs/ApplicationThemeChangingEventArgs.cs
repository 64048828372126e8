using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Xaml.Themes.EventArgs;

/// <summary>
/// <para>
/// <see cref="ApplicationThemeChangingEventArgs" /> contains information about the
/// <see cref="ApplicationTheme" /> applying process that was triggered by the
/// <see cref="Media.AbstractTheme.ApplicationThemeChanging" /> event.
/// </para>
/// </summary>
/// <seealso cref="Media.AbstractTheme.ApplicationThemeChanging" />
/// <seealso cref="ApplicationThemeChangedEventArgs" />
/// <seealso cref="ThemeAppliedEventArgs" />
/// <seealso cref="ThemeChangedEventArgs" />
/// <seealso cref="ThemeChangingEventArgs" />
/// <seealso cref="SystemThemeChangedEventArgs" />
/// <seealso cref="SystemThemeChangingEventArgs" />
[ExcludeFromCodeCoverage]
public sealed class ApplicationThemeChangingEventArgs : ThemeChangingEventArgs
{
    /// <summary>
    /// Only code in this assembly can create these; handlers may set Cancel, and the raiser reads
    /// it back after they return.
    /// </summary>
    internal ApplicationThemeChangingEventArgs(AbstractThemeInfo currentTheme, AbstractThemeInfo previousTheme) : base(currentTheme, previousTheme)
    {
    }

    /// <summary>
    /// <b>
    /// <para>
    /// Sets or gets a flag that indicates whether the currently processing sequence shouldn't
    /// continue to apply the theme.
    /// </para>
    /// </b>
    /// </summary>
    /// <value>If <see cref="Cancel" /> is set to <see langword="true" />, the currently processing sequence still
    /// return the result and we may just abandon the theme applying progress.
    /// Defaults to <see langword="false" />.</value>
    /// <remarks>
    /// <para>
    /// The reason why we implemented this with public property is that
    /// All event handlers may need to get update informed.
    /// </para>
    /// </remarks>
    public Boolean Cancel { get; set; }
}
