using System.Linq;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings applicable to infographic controls within the application.
    /// This class extends <see cref="ThemeBasic"/> and includes additional color configurations
    /// specifically for zones on a slider and the colors of informational icons.
    /// </summary>
    public class ThemeInfographicControl : ThemeBasic
    {
        /// <summary>
        /// Gets the color for the zone sliders that represent a severe or alert-level zone (Red Zone).
        /// </summary>
        public Brush RedZoneSliderColor { get; } = Media.Brushes.RedLight;

        /// <summary>
        /// Gets the color associated with the Yellow Zone sliders in infographic controls, indicating a warning zone.
        /// </summary>
        public Brush YellowZoneSliderColor { get; } = Media.Brushes.GoldLight;

        /// <summary>
        /// Gets the brush color representing the Green Zone in the slider control of the theme.
        /// </summary>
        public Brush GreenZoneSliderColor { get; } = Media.Brushes.GreenLight;

        /// <summary>
        /// Gets the default brush used for zone sliders.
        /// </summary>
        public Brush DefaultZoneSliderColor { get; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Gets the color brush used for icons that provide additional information within infographic controls.
        /// </summary>
        public Brush InformationIconColor { get; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Gets the background color for the slider control within the infographic.
        /// </summary>
        public Brush SliderBackgroundColor { get; } = Media.Brushes.GreyWhitest;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeInfographicControl"/> class, setting up the theme-specific settings for infographics based on the provided source.
        /// This constructor configures colors for the slider zones and the information icon according to the provided theme source.
        /// </summary>
        /// <param name="themeSource">The theme source from which to apply color settings, including slider zone colors and the information icon color. If null, the default colors are kept.</param>
        public ThemeInfographicControl(AbstractThemeSource themeSource) : base(themeSource)
        {
            // These properties are get-only, so only this constructor can change them; callers
            // cannot override them with an object initializer. The parameter has no default, so
            // callers pass null explicitly to keep the fixed colours.
            if (themeSource is not null)
            {
                // All four zone colours become Highlight, so in high-contrast the red, yellow and
                // green zones cannot be told apart by colour.
                RedZoneSliderColor = themeSource.Highlight;
                YellowZoneSliderColor = themeSource.Highlight;
                GreenZoneSliderColor = themeSource.Highlight;
                DefaultZoneSliderColor = themeSource.Highlight;
                // The information icon follows WindowText, and the slider background uses
                // ControlLight rather than Window.
                InformationIconColor = themeSource.WindowText;
                SliderBackgroundColor = themeSource.ControlLight;
            }
        }
    }
}
