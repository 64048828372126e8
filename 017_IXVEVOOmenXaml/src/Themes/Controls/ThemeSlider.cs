using System.Windows.Media;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for a slider control within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for slider elements, including brushes for thumb, track, tick marks, and related visual aspects.
    /// </summary>
    public sealed class ThemeSlider : ThemeBasic
    {
        /// <summary>
        /// Gets or sets the brush used for the background of the slider thumb.
        /// </summary>
        public Brush ThumbBackground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the brush used for the background of the slider thumb when it is hovered over with the mouse.
        /// </summary>
        public Brush ThumbHoverBackground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Represents the brush color for the border around the slider thumb.
        /// </summary>
        public Brush ThumbBorderBrush { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Represents the special border color for the slider thumb.
        /// </summary>
        public Brush ThumbSpecialBorderBrush { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the color used for text within the slider's thumb label.
        /// </summary>
        public Brush LabelForeground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the brush used for the label's background.
        /// </summary>
        public Brush LabelStyleBackground { get; init; } = System.Windows.Media.Brushes.Gray;

        /// <summary>
        /// Gets or initializes the brush used for the border of the label within the ThemeSlider. 
        /// Default is set to gray.
        /// </summary>
        public Brush LabelStyleBorderBrush { get; init; } = System.Windows.Media.Brushes.Gray;

        /// <summary>
        /// Gets or initializes the background brush used for the left or top repeat button of the slider.
        /// </summary>
        public Brush LeftTopRepeatButtonBackground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the brush used for the background of the right or bottom repeat button in a slider control.
        /// Defaults to white.
        /// </summary>
        public Brush RightBottomRepeatButtonBackground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or Initializes the brush used for the border of the left or top repeat button in a slider control.
        /// </summary>
        public Brush LeftTopRepeatButtonBorderBrush { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or sets the brush used for the border of the right or bottom repeat button in a slider control.
        /// </summary>

        public Brush RightBottomRepeatButtonBorderBrush { get; set; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the brush used for the background of slider ticks within the ThemeSlider.
        /// </summary>
        public Brush TickBackground { get; init; } = System.Windows.Media.Brushes.Gray;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeSlider"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If provided, specific theme colors and styles will be applied to the slider.</param>
        public ThemeSlider(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // Both branches set only the tooltip brushes. Thumb, label, repeat-button and tick
            // brushes keep their fixed initializers, so they look the same with or without a
            // source.
            if (themeSource is not null)
            {
                // This is the same mapping ThemeToolTip uses: WindowText on Window with a
                // Highlight border.
                ToolTipBackground = themeSource.Window;
                ToolTipBorderBrush = themeSource.Highlight;
                ToolTipForeground = themeSource.WindowText;
            }
            else
            {
                // Without a source, the slider tooltip is black text on white with a black border,
                // not the dark grey palette of the other controls. The WPF Brushes class is named
                // in full because both Brushes classes are imported.
                ToolTipForeground = System.Windows.Media.Brushes.Black;
                ToolTipBackground = System.Windows.Media.Brushes.White;
                ToolTipBorderBrush = System.Windows.Media.Brushes.Black;
            }
        }
    }
}
