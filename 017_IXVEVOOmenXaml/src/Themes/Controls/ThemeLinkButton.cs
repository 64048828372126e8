using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for buttons that act as hyperlinks within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for link-style buttons, including foreground colors for different states such as hovered and activated.
    /// </summary>
    public sealed class ThemeLinkButton : ThemeBasic
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeLinkButton"/> class using a theme source.
        /// </summary>
        /// <param name="themeSource">The source providing the theme settings (colors). If null, a default dark theme is applied.</param>
        public ThemeLinkButton(AbstractThemeSource themeSource) : base(themeSource)
        {
            // The constructor has no default argument, so callers pass null explicitly for the
            // dark palette. Both branches set all four foregrounds, so none keeps the base value.
            if (themeSource is not null)
            {
                // Link text uses HotTrack at rest. Hover switches it to WindowText and activation
                // to Highlight.
                Foreground = themeSource.HotTrack;
                HoveredForeground = themeSource.WindowText;
                ActivatedForeground = themeSource.Highlight;
                DisabledForeground = themeSource.DisabledText;
            }
            else
            {
                // The WPF Brushes class is named in full for White because both Brushes classes
                // are imported.
                Foreground = Media.Brushes.GreyLightest;
                HoveredForeground = System.Windows.Media.Brushes.White;
                ActivatedForeground = Media.Brushes.BlueLight;
                DisabledForeground = Media.Brushes.GreyDarker;
            }
        }
    }
}
