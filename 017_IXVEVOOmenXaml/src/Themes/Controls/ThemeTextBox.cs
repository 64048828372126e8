using System.Windows.Media;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Provides theme settings specifically for a TextBox control, extending the basic theme settings
    /// with additional properties like placeholder foreground, error state colors, and hover states.
    /// This class allows for detailed customization of text box appearance and behaviors under various states.
    /// </summary>
    public sealed class ThemeTextBox : ThemeBasic
    {
        /// <summary>
        /// Gets or initializes the caret color of the text box when focus is present.
        /// </summary>
        public Brush Caret { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Represents the border color applied to the TextBox when input validation errors are detected.
        /// This property helps highlight fields that are incorrectly filled out, aiding users in recognizing and correcting input errors.
        /// </summary>
        public Brush ErrorBorder { get; init; } = Media.Brushes.Red;

        /// <summary>
        /// Specifies the brush used for the foreground color of text within a text box when it is in an error state.
        /// </summary>
        public Brush ErrorForeground { get; init; } = Media.Brushes.RedLight;

        /// <summary>
        /// Gets or initializes the brush used for the foreground text of the text box's placeholder.
        /// </summary>
        public Brush PlaceholderForeground { get; init; } = Media.Brushes.GreyLighter;

        /// <summary>
        /// Sets or gets the color of the selected text within the TextBox.
        /// </summary>
        public Brush Selection { get; init; } = Media.Brushes.BlueLight;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeTextBox"/> class with optional theme settings,
        /// defaulting to a dark theme if none are provided.
        /// </summary>
        /// <param name="themeSource">Optional theme source that specifies theme settings like colors for normal, placeholder, error, and hover states.</param>
        public ThemeTextBox(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // A source maps text, background and caret to WindowText on Window. Focused and
            // hovered states keep that same pairing.
            if (themeSource is not null)
            {
                Foreground = themeSource.WindowText;
                Background = themeSource.Window;
                // The caret matches the text colour, so it stays visible on the Window background.
                Caret = themeSource.WindowText;

                // In high-contrast, the error state shows only through a Highlight border. Error
                // text is the normal WindowText.
                ErrorBorder = themeSource.Highlight;
                ErrorForeground = themeSource.WindowText;

                FocusedBackground = themeSource.Window;
                FocusedForeground = themeSource.WindowText;

                HoveredBackground = themeSource.Window;
                HoveredBorder = themeSource.WindowText;
                HoveredForeground = themeSource.WindowText;

                // Placeholder text uses the same WindowText as typed text, so the two look alike
                // in high-contrast.
                PlaceholderForeground = themeSource.WindowText;

                // Selection uses Highlight, replacing the BlueLight default.
                Selection = themeSource.Highlight;
            }
            else
            {
                Foreground = System.Windows.Media.Brushes.White;
                // The dark border goes from GreyLighter at rest to GreyWhite when hovered and
                // GreyWhitest when focused.
                Border = Media.Brushes.GreyLighter;

                DisabledBorder = Media.Brushes.GreyDarker;
                // Disabled boxes are drawn at 0.6 opacity with a GreyDarker border.
                DisabledOpacity = 0.6D;

                FocusedBorder = Media.Brushes.GreyWhitest;

                HoveredBorder = Media.Brushes.GreyWhite;
            }
        }
    }
}
