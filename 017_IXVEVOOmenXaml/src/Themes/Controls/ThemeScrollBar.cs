using System.Windows.Media;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for scroll bar controls within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> to include additional properties that control the appearance
    /// of a scroll bar, such as colors for thumb and buttons in different states (default,hover,pressed).
    /// </summary>
    public sealed class ThemeScrollBar : ThemeBasic
    {
        /// <summary>
        /// Gets or initializes the brush used for the background color of the scroll bar when it is pressed.
        /// </summary>
        public Brush BackgroundPressed { get; init; } = Media.Brushes.GreyDarkest;

        /// <summary>
        /// Represents the color of the scroll bar thumb in its default state. This thumb is the draggable part of the scroll bar.
        /// </summary>
        public Brush ScrollBarThumbBackgroundDefault { get; init; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Gets or initializes the color of the scroll bar thumb when it is hovered over by the mouse.
        /// </summary>
        public Brush ScrollBarThumbBackgroundHover { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Gets or initializes the background color used for the scrollbar thumb when it is pressed.
        /// </summary>
        public Brush ScrollBarThumbBackgroundPressed { get; init; } = Media.Brushes.GreyLighter;

        /// <summary>
        /// Gets or initializes the brush used for the background of the scroll bar buttons in their default state.
        /// </summary>
        public Brush ScrollBarButtonBackgroundDefault { get; init; } = Media.Brushes.GreyLight;

        /// <summary>
        /// Gets or initializes the background color of the scroll bar button when hovered over.
        /// </summary>
        public Brush ScrollBarButtonBackgroundHover { get; init; } = Media.Brushes.GreyLighter;

        /// <summary>
        /// Gets or initializes the background brush used for the scroll bar buttons when they are in a pressed state.
        /// </summary>
        public Brush ScrollBarButtonBackgroundPressed { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeScrollBar"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If provided, specific theme colors and styles will be applied to the scroll bar.</param>
        public ThemeScrollBar(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // With a source, the track, the pressed background and the buttons all use Window.
            // Only the thumb and the border stand out from it.
            if (themeSource is not null)
            {
                BackgroundPressed = themeSource.Window;
                Background = themeSource.Window;
                HoveredBackground = themeSource.Window;
                // The thumb is WindowText at rest and Highlight when hovered or pressed. Hovered
                // and pressed therefore look the same in high-contrast.
                ScrollBarThumbBackgroundDefault = themeSource.WindowText;
                ScrollBarThumbBackgroundHover = themeSource.Highlight;
                ScrollBarThumbBackgroundPressed = themeSource.Highlight;
                // The buttons use Window in every state. They blend into the track and show no
                // hover or press change.
                ScrollBarButtonBackgroundDefault = themeSource.Window;
                ScrollBarButtonBackgroundHover = themeSource.Window;
                ScrollBarButtonBackgroundPressed = themeSource.Window;
                Border = themeSource.WindowText;
            }
            else
            {
                // Without a source, only the track and its hover fill are set. BackgroundPressed
                // and the thumb and button brushes keep their dark initializers.
                Background = Media.Brushes.GreyDark;
                HoveredBackground = Media.Brushes.GreyLighter;
            }
        }
    }
}
