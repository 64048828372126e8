using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for the ToolTip control.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for ToolTip elements, including brushes for foreground, background, and border.
    /// </summary>
    public sealed class ThemeToolTip : ThemeBasic
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeToolTip"/> class using a theme source.
        /// </summary>
        /// <param name="themeSource">The source providing the theme settings (colors). If null, the base defaults are kept.</param>
        public ThemeToolTip(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // With a source, the tooltip is WindowText on Window with a Highlight border, the same
            // mapping ThemeSlider uses. Without one, nothing is set here and the base values
            // stand.
            if (themeSource is not null)
            {
                ToolTipForeground = themeSource.WindowText;
                ToolTipBackground = themeSource.Window;
                ToolTipBorderBrush = themeSource.Highlight;
            }
        }
    }
}
