/*
 * A high-contrast light variant that keeps its base's setup and then recolors four toggle and
 * slider parts from the theme source.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes
{
    internal sealed class HighContrastLightTheme : AbstractHighContrastTheme
    {
        internal HighContrastLightTheme(AbstractThemeSource themeSource) : base(themeSource) 
        {
            // The base constructor runs first, so these assignments replace anything it set for
            // these four properties.
            ToggleButton.SliderThumbFillDisabled = themeSource.Window;
            ToggleButton.SliderThumbFillDisabledUnchecked = themeSource.DisabledText;

            SliderSecondary.RightBottomRepeatButtonBorderBrush = themeSource.Highlight;
            SliderSecondaryIndicate.Border = themeSource.Highlight;
        }
    }
}
