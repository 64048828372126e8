/*
 * Chips button theme. With a source it uses the same Window/Highlight swap as ThemeButton and
 * derives four gradient colors from the Window color by stepping only the alpha. Without a source
 * it keeps the ThemeBasic defaults and a fixed grey gradient.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using OmenColors = IXVEVO.Omen.Xaml.Media.Colors;

namespace IXVEVO.Omen.Xaml.Themes.Controls;

/// <summary>
/// Do not expose from <see cref="OmenApplicationThemeManager" />.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class ThemeChipsButton : ThemeBasic
{
    public ThemeChipsButton(AbstractThemeSource themeSource = null) : base(themeSource)
    {
        if (themeSource != null)
        {
            ShadowBackground = themeSource.Window;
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
            // Assumes Window is a SolidColorBrush; any other brush type makes this cast throw
            // InvalidCastException.
            GradientColor1 = ((SolidColorBrush)themeSource.Window).Color;
            // Keeps the Window RGB and only steps the alpha down: 0xD8, 0x26, then 0x00. For a
            // white Window this gives FF/FF/FF at alpha FF, D8, 26 and 00, which fades to fully
            // transparent.
            GradientColor2 = Color.FromArgb(0xD8, GradientColor1.R, GradientColor1.G, GradientColor1.B);
            GradientColor3 = Color.FromArgb(0x26, GradientColor1.R, GradientColor1.G, GradientColor1.B);
            GradientColor4 = Color.FromArgb(0x00, GradientColor1.R, GradientColor1.G, GradientColor1.B);
        }
    }

    public Brush ShadowBackground { get; init; } = Brushes.Black;
    public Color GradientColor1 { get; init; } = OmenColors.GreyDarker;
    /// <summary>
    /// Without a source the defaults follow the same alpha steps over a fixed grey RGB.
    /// </summary>
    public Color GradientColor2 { get; init; } = Color.FromArgb(0xD8, 0x3C, 0x3C, 0x3C);
    public Color GradientColor3 { get; init; } = Color.FromArgb(0x26, 0x3C, 0x3C, 0x3C);
    public Color GradientColor4 { get; init; } = Color.FromArgb(0x00, 0x3C, 0x3C, 0x3C);
}
