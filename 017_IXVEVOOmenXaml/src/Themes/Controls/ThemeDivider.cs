/*
 * Divider theme with three gradient stops. By default both ends are fully transparent around a
 * GreyWhitest middle; with a source, all three take the WindowText color.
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
public class ThemeDivider : ThemeBasic
{
    public ThemeDivider(AbstractThemeSource themeSource = null) : base(themeSource)
    {
        if (themeSource != null)
        {
            // Requires WindowText to be a SolidColorBrush; otherwise the cast throws
            // InvalidCastException.
            GradientColor1 = ((SolidColorBrush)themeSource.WindowText).Color;
            GradientColor2 = ((SolidColorBrush)themeSource.WindowText).Color;
            GradientColor3 = ((SolidColorBrush)themeSource.WindowText).Color;
        }
    }

    public Color GradientColor1 { get; init; } = Color.FromArgb(0x00, 0xEE, 0xEE, 0xEE);
    public Color GradientColor2 { get; init; } = OmenColors.GreyWhitest;
    public Color GradientColor3 { get; init; } = Color.FromArgb(0x00, 0xEE, 0xEE, 0xEE);
}
