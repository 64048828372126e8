using System.Windows.Media;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for a radio button control within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to include properties relevant to
    /// radio buttons, such as the pressed and checked foreground and background colors.
    /// </summary>
    public sealed class ThemeRadioButton : ThemeBasic
    {
        /// <summary>
        /// Gets or sets the brush used to color the foreground of the radio button when it is in a pressed state.
        /// </summary>
        /// <remarks>
        /// The default value is <see cref="IXVEVO.Omen.Xaml.Media.Brushes.GreyDarker"/>, which provides a darker shade of grey for user feedback during interaction.
        /// </remarks>
        /// <example>
        /// This property can be used as follows to change the color of a radio button when it is pressed:
        /// <code>
        /// var radioButtonTheme = new ThemeRadioButton
        /// {
        ///     PressedForeground = System.Windows.Media.Brushes.Red // Sets the pressed foreground color to red.
        /// };
        /// </code>
        /// </example>
        public Brush PressedForeground { get; set; } = Media.Brushes.GreyDarker;

        /// <summary>
        /// Gets or sets the background color used when the radio button is in the pressed state.
        /// </summary>
        public Brush PressedBackground { get; set; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or sets the brush used for the foreground of the radio button when it is checked.
        /// </summary>
        /// <value>
        /// The foreground color brush when the radio button is in a checked state, defaulting to <see cref="IXVEVO.Omen.Xaml.Media.Brushes.GreyWhite"/>.
        /// </value>
        public Brush CheckedForeground { get; set; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Gets or sets the brush used for the background of the radio button when it is checked.
        /// By default, this property is set to transparent.
        /// </summary>
        /// <value>
        /// Brush used for the background color of the radio button when checked.
        /// </value>
        public Brush CheckedBackground { get; set; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeRadioButton"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If provided, specific theme colors and styles will be applied to the radio button.</param>
        public ThemeRadioButton(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // There is no else branch, so without a source the property initializers stand. These
            // properties have public setters, unlike the init-only ones on the other theme
            // classes, so they can also change after construction.
            if (themeSource is not null)
            {
                // In high-contrast the pressed foreground is transparent, so nothing is drawn in
                // that brush while pressed. PressedBackground is transparent in both modes.
                PressedForeground = System.Windows.Media.Brushes.Transparent;
                // A checked radio button uses Highlight for its foreground. The checked background
                // stays transparent.
                CheckedForeground = themeSource.Highlight;
            }
        }
    }
}
