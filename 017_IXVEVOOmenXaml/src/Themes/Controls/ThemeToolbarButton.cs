using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for a toolbar button control within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for toolbar buttons, including brushes for normal, hovered, and disabled states.
    /// </summary>
    public class ThemeToolbarButton : ThemeBasic
    {
        /// <summary>
        /// Represents the brush used for the border of the toolbar button in its default state.
        /// </summary>
        public Brush ToolbarButtonBorderBrushDefault { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or initializes the border brush used for the toolbar button when it is disabled.
        /// </summary>
        public Brush ToolBarButtonBorderBrushDisabled { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Gets or initializes the background color of the toolbar button when it is disabled.
        /// </summary>
        public Brush ToolBarButtonBorderBackgroundDisabled { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Gets or initializes the brush used for the icon color of the toolbar button when it is disabled.
        /// </summary>
        public Brush ToolBarButtonIconColorDisabled { get; init; } = Media.Brushes.GreyBlackest;

        /// <summary>
        /// Gets or initializes the brush used for the color of the small icon within the toolbar button in its default state.
        /// </summary>
        public Brush ToolBarButtonSmallIconColorDefault { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Gets or initializes the brush used for the small icon color when the toolbar button is hovered.
        /// </summary>
        public Brush ToolBarButtonSmallIconColorHover { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeToolbarButton"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If provided, specific theme colors and styles will be applied to the toolbar button.</param>
        public ThemeToolbarButton(AbstractThemeSource themeSource) : base(themeSource)
        {
            // The constructor has no default argument, so callers pass null for the dark palette.
            // Without a source all brushes keep their initializers, including the transparent
            // default border.
            if (themeSource is not null)
            {
                // High-contrast gives the resting button a visible WindowText border instead of
                // the transparent default.
                ToolbarButtonBorderBrushDefault = themeSource.WindowText;
                ToolBarButtonBorderBrushDisabled = themeSource.DisabledText;
                // The disabled background becomes transparent, and the disabled border and icon
                // use DisabledText. A disabled button then shows as an outline rather than a
                // GreyDark block.
                ToolBarButtonBorderBackgroundDisabled = System.Windows.Media.Brushes.Transparent;
                ToolBarButtonIconColorDisabled = themeSource.DisabledText;
                ToolBarButtonSmallIconColorDefault = themeSource.WindowText;
                // Small icons go from WindowText to Highlight on hover.
                ToolBarButtonSmallIconColorHover = themeSource.Highlight;
            }
        }
    }
}
