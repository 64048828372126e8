/*
 * Button theme that overrides ThemeBasic's values in one of two modes. With a theme source,
 * background and foreground swap between Window and Highlight on hover and activation. Without
 * one, a fixed grey palette with a disabled opacity of 0.3 is used.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using OmenBrushes = IXVEVO.Omen.Xaml.Media.Brushes;

namespace IXVEVO.Omen.Xaml.Themes.Controls;

/// <summary>
/// Do not expose from <see cref="OmenApplicationThemeManager" />.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class ThemeButton : ThemeBasic
{
    /// <summary>
    /// The base constructor has already filled the shared brushes. For example, HoveredForeground
    /// is first set to Highlight there and then replaced by Window here, so a hovered button shows
    /// Window-colored text on a Highlight background.
    /// </summary>
    public ThemeButton(AbstractThemeSource themeSource = null) : base(themeSource)
    {
        if (themeSource != null)
        {
            ActivatedFocusBorder = themeSource.Highlight;
            FocusedFocusBorder = themeSource.Highlight;
            Background = themeSource.Window;
            Border = themeSource.Highlight;
            HoveredBackground = themeSource.Highlight;
            HoveredForeground = themeSource.Window;
            ActivatedBackground = themeSource.Highlight;
            ActivatedForeground = themeSource.Window;
            DisabledBackground = themeSource.Window;
            FocusedBackground = themeSource.Window;
            FocusedForeground = themeSource.WindowText;
        }
        else
        {
            DisabledOpacity = 0.3;
            Foreground = OmenBrushes.GreyBlackest;
            Background = OmenBrushes.GreyWhite;
            HoveredBackground = Brushes.White;
            HoveredForeground = OmenBrushes.GreyBlackest;
            DisabledBackground = OmenBrushes.GreyWhite;
            DisabledForeground = OmenBrushes.GreyBlackest;
            ActivatedBackground = OmenBrushes.GreyLightest;
            ActivatedForeground = OmenBrushes.GreyBlackest;
            FocusedBackground = OmenBrushes.GreyWhite;
            FocusedForeground = OmenBrushes.GreyBlackest;
        }
    }

    /// <summary>
    /// This initializer runs before the constructor body, so with a source the Highlight brush
    /// replaces this grey default.
    /// </summary>
    public Brush ActivatedFocusBorder { get; init; } = OmenBrushes.GreyLightest;
    public Double ActivatedOpacity { get; init; } = 1.0;
    public Double HoveredBackgroundOpacity { get; init; } = 1.0;
}
