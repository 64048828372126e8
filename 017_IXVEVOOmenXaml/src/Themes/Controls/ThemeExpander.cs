using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings for the Expander control component.
    /// Extends the ThemeBasic class and provides initialization logic
    /// based on the color scheme provided by a theme source.
    /// </summary>
    public sealed class ThemeExpander : ThemeBasic
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeExpander"/> class using a theme source.
        /// </summary>
        /// <param name="themeSource">The source providing the theme settings (colors). If null, a default dark theme is applied.</param>
        public ThemeExpander(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // With a source, the border is made transparent, the focus border follows WindowText
            // and the text follows ControlText.
            if (themeSource is not null)
            {
                Border = System.Windows.Media.Brushes.Transparent;
                FocusedFocusBorder = themeSource.WindowText;
                Foreground = themeSource.ControlText;
            }
            else
            {
                // Disabled text uses the same GreyWhitest brush as enabled text, so only the 0.3
                // opacity marks the disabled state.
                DisabledForeground = Media.Brushes.GreyWhitest;
                DisabledOpacity = 0.3D;
                Foreground = Media.Brushes.GreyWhitest;
            }
        }
    }
}
