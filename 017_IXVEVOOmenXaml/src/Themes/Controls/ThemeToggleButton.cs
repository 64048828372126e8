using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for a toggle button control within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for toggle buttons, including brushes for background, border, slider, and thumb in different states 
    /// (normal, hovered, disabled, checked, unchecked, and focused).
    /// </summary>
    public sealed class ThemeToggleButton : ThemeBasic
    {
        /// <summary>
        /// Gets or initializes the background brush used for the slider in a toggle button when in its normal state.
        /// The default value is <see cref="Media.Brushes.BlueLight"/>.
        /// </summary>
        public Brush SliderBackground { get; init; } = Media.Brushes.BlueLight;

        /// <summary>
        /// Gets or sets the border color of the slider in the ToggleButton's normal state.
        /// </summary>
        public Brush SliderBorderBrush { get; init; } = Media.Brushes.BlueLight;

        /// <summary>
        /// Specifies the brush color for the background of the toggle slider when it is in an unchecked state.
        /// </summary>
        public Brush SliderBackgroundUnchecked { get; init; } = Media.Brushes.GreyBlack;

        /// <summary>
        /// Gets or initializes the background brush applied to the slider when the button is in a hovered state.
        /// </summary>
        public Brush SliderBackgroundHovered { get; init; } = Media.Brushes.BlueLighter;

        /// <summary>
        /// Gets or initializes the brush used for the border of the toggle button's slider when in the hovered state.
        /// </summary>
        public Brush SliderBorderBrushHovered { get; init; } = Media.Brushes.BlueLighter;

        /// <summary>
        /// Gets or initializes the background brush used when the <see cref="ThemeToggleButton"/> is unchecked and hovered.
        /// </summary>
        public Brush SliderBackgroundUncheckedHovered { get; init; } = Media.Brushes.GreyDarkest;

        /// <summary>
        /// Gets or initializes the brush used for the border of the toggle button in its unchecked and hovered state.
        /// </summary>
        public Brush SliderBorderBrushUncheckedHovered { get; init; } = Media.Brushes.GreyLighter;

        /// <summary>
        /// Gets or inits the brush used for the thumb's fill color in its hovered state when the toggle button is in an unchecked state.
        /// </summary>
        public Brush SliderThumbFillUncheckedHovered { get; init; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Gets or initializes the background brush used for the toggle button when it is disabled and checked.
        /// </summary>
        public Brush SliderBackgroundDisabled { get; init; } = Media.Brushes.GreyDarker;

        /// <summary>
        /// Gets or initializes the background brush used for the slider part of a toggle button in its disabled and unchecked states.
        /// </summary>
        public Brush SliderBackgroundDisabledUnchecked { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Represents the fill color brush for the toggle button thumb in the disabled state.
        /// </summary>
        public Brush SliderThumbFillDisabled { get; set; } = Media.Brushes.GreyLighter;

        /// <summary>
        /// Gets or sets the brush used for the fill color of the slider thumb when the toggle button is disabled and in an unchecked state.
        /// </summary>
        public Brush SliderThumbFillDisabledUnchecked { get; set; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Gets or initializes the border brush color for the toggle button's slider when it is in a disabled state.
        /// </summary>
        public Brush SliderBorderBrushDisabled { get; init; } = Media.Brushes.GreyDarker;

        /// <summary>
        /// Gets or initializes the toggle slider border color when in the disabled and unchecked state.
        /// </summary>
        public Brush SliderBorderBrushDisabledUnchecked { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Represents the brush color used for the border of the toggle button track when it is in an unchecked state but not disabled.
        /// </summary>
        public Brush SliderBorderBrushUnchecked { get; init; } = Media.Brushes.GreyWhiter;

        /// <summary>
        /// Gets or initializes the fill color brush for the slider thumb when the toggle button is enabled and in its checked state.
        /// </summary>
        public Brush SliderThumbFillEnabled { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or sets the fill color of the toggle button thumb when the button is in its unchecked state and enabled.
        /// </summary>
        public Brush SliderThumbFillEnabledUnchecked { get; init; } = Media.Brushes.GreyWhiter;

        /// <summary>
        /// Gets or initializes the brush used for the enabled text of a toggle button.
        /// </summary>
        public Brush ToggleButtonTextEnabled { get; init; } = Media.Brushes.GreyWhiter;

        /// <summary>
        /// Gets or sets the brush used for the text when the toggle button is disabled.
        /// </summary>
        /// <value>
        /// The brush for disabled text color.
        /// Defaults to <see cref="Media.Brushes.GreyDark"/> to indicate the disabled state visually.
        /// </value>
        public Brush ToggleButtonTextDisabled { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Gets or initializes the brush used to paint the focused border of the toggle button.
        /// </summary>
        public Brush ToggleButtonFocusedBorder { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeToggleButton"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If null, default dark theme settings are applied.</param>
        public ThemeToggleButton(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // There is no else branch, so without a source every slider, thumb and text brush
            // keeps its dark initializer. SliderThumbFillDisabled and
            // SliderThumbFillDisabledUnchecked have public setters; the rest are init-only.
            if (themeSource is not null)
            {
                // Checked: Highlight track and border with a Window-coloured thumb, so the thumb
                // stands out on the filled track.
                SliderBackground = themeSource.Highlight;
                SliderBorderBrush = themeSource.Highlight;
                SliderThumbFillEnabled = themeSource.Window;

                // Unchecked: a Window track outlined in WindowText, so the off state shows as an
                // outline.
                SliderBackgroundUnchecked = themeSource.Window;
                SliderBorderBrushUnchecked = themeSource.WindowText;

                // Hovering a checked toggle keeps the resting Highlight colours, so a checked
                // toggle shows no hover change.
                SliderBackgroundHovered = themeSource.Highlight;
                SliderBorderBrushHovered = themeSource.Highlight;
                // This is the resting thumb for unchecked-and-enabled. Together with the next
                // group, unchecked thumbs are WindowText whether hovered or not.
                SliderThumbFillEnabledUnchecked = themeSource.WindowText;

                SliderBackgroundUncheckedHovered = themeSource.Window;
                SliderBorderBrushUncheckedHovered = themeSource.WindowText;
                SliderThumbFillUncheckedHovered = themeSource.WindowText;

                // Disabled and unchecked: Window track, DisabledText outline and a WindowText
                // thumb.
                SliderThumbFillDisabledUnchecked = themeSource.WindowText;
                SliderBackgroundDisabledUnchecked = themeSource.Window;
                SliderBorderBrushDisabledUnchecked = themeSource.DisabledText;
                
                // Disabled and checked: DisabledText track and border. The thumb stays WindowText.
                SliderThumbFillDisabled = themeSource.WindowText;
                SliderBackgroundDisabled = themeSource.DisabledText;
                SliderBorderBrushDisabled = themeSource.DisabledText;

                // Enabled and disabled text are both WindowText in high-contrast. Only the slider
                // brushes mark a disabled toggle.
                ToggleButtonTextEnabled = themeSource.WindowText;
                ToggleButtonTextDisabled = themeSource.WindowText;
                // The focus border uses Highlight, the same colour as the checked track.
                ToggleButtonFocusedBorder = themeSource.Highlight;
            }
        }
    }
}
