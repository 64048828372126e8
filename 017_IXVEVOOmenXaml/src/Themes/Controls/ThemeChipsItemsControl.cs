/*
 * Chips items control theme that reuses the chips button's source-based brush mapping and adds
 * arrow brushes and a pressed opacity.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Controls;

/// <summary>
/// Do not expose from <see cref="OmenApplicationThemeManager" />.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class ThemeChipsItemsControl : ThemeBasic
{
    /// <summary>
    /// Only ArrowForeground follows the source, becoming WindowText. The hover, pressed and
    /// disabled arrow brushes stay White in both modes.
    /// </summary>
    public ThemeChipsItemsControl(AbstractThemeSource themeSource = null) : base(themeSource)
    {
        if (themeSource != null)
        {
            FocusedFocusBorder = themeSource.Highlight;
            Background = themeSource.Window;
            Border = themeSource.Highlight;
            HoveredBackground = themeSource.Highlight;
            HoveredForeground = themeSource.Window;
            HoveredBorder = themeSource.Window;
            ActivatedBackground = themeSource.Highlight;
            ActivatedForeground = themeSource.Window;
            FocusedBackground = themeSource.Window;
            FocusedForeground = themeSource.WindowText;
            DisabledBackground = themeSource.Window;
            DisabledForeground = themeSource.HighlightText;
            DisabledBorder = themeSource.HighlightText;

            ArrowForeground = themeSource.WindowText;
        }
        else
        {
            // Without a source the base disabled brushes are kept and disabled opacity drops to
            // 0.3.
            DisabledOpacity = 0.3;
        }
    }

    /// <summary>
    /// The constructor never assigns this, so pressed drawing uses 0.7 in both modes unless an
    /// initializer sets it.
    /// </summary>
    public Double PressedOpacity { get; init; } = 0.7;

    // Do not apply dynamically. Apply only on event.
    public Brush ArrowForeground { get; init; } = Brushes.White;
    public Brush ArrowHoverForeground { get; init; } = Brushes.White;
    public Brush ArrowPressedForeground { get; init; } = Brushes.White;
    public Brush ArrowDisabledForeground { get; init; } = Brushes.White;
}
