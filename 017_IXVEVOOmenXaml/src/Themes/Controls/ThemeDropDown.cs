using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using IXVEVO.Omen.Xaml.Icons;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings specifically for a drop-down control within the application's UI.
    /// This class extends <see cref="ThemeBasic"/> and customizes it to meet the styling requirements
    /// for drop-down elements, including brushes, geometry, and other visual aspects.
    /// </summary>
    public sealed class ThemeDropDown : ThemeBasic
    {
        /// <summary>
        /// Specifies the brush to be used for the background of the <see cref="ThemeDropDown"/> control when it is in the normal state,
        /// i.e., when it is not disabled, focused, or hovered over. By default, it is set to transparent.
        /// </summary>
        public Brush NormalBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or initializes the brush used to draw the normal focus border of the <see cref="ThemeDropDown"/> control.
        /// It is initialized to transparent.
        /// </summary>
        public Brush NormalFocusBorder { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Represents the brush used for the foreground color of the drop down in its normal state.
        /// This property initializes with the <see cref="Media.Brushes.GreyWhite"/> value by default,
        /// determining the text color of the drop down when it is neither disabled, focused, nor hovered.
        /// </summary>
        public Brush NormalForeground { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Sets or gets the brush to be used for drawing the glyph in the normal state of the drop down control. The default value is <see cref="Media.Brushes.GreyWhite"/>.
        /// </summary>
        public Brush NormalGlyph { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Specifies the geometry to be used for the drop down's icon in its normal state.
        /// The default value is <see cref="Geometries.CaretDown"/>, which typically represents a caret pointing downwards,
        /// indicating a dropdown menu that can be expanded. This property allows customization of the drop down's icon.
        /// </summary>
        public Geometry Geometry { get; init; } = Geometries.CaretDown;

        /// <summary>
        /// Represents the brush used for the border of the drop down in its normal state,
        /// meaning when it is neither disabled, focused, nor hovered.
        /// </summary>
        public Brush NormalBorder { get; init; }

        /// <summary>
        /// Gets the brush used for the mark background of the drop down in its normal state.
        /// </summary>
        public Brush NormalMarkBackground { get; init; }

        /// <summary>
        /// Gets or initializes the normal mark border brush used for drawing the border around marked items in the state when they are not disabled, focused or hovered.
        /// </summary>
        public Brush NormalMarkBorder { get; init; }

        /// <summary>
        /// Initializes a new instance of the ThemeDropDown class with an optional theme source.
        /// </summary>
        /// <param name="themeSource">The theme source providing the color scheme for the drop-down control. If null, a default color scheme is used.</param>
        public ThemeDropDown(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // A non-null source selects the system high-contrast colours; null keeps the dark
            // palette. These assignments run after the base constructor and replace its values.
            // Values from a caller's object initializer are applied after this constructor and
            // override them.
            if (themeSource is not null)
            {
                // Replaces the transparent default, so in high-contrast the closed box gets a
                // solid HighlightText fill.
                NormalBackground = themeSource.HighlightText;
                // NormalBorder, NormalMarkBackground and NormalMarkBorder have no initializer.
                // Each branch must assign them, or they stay null.
                NormalBorder = themeSource.WindowText;

                NormalForeground = themeSource.ControlText;
                
                NormalMarkBackground = themeSource.Window;
                NormalMarkBorder = themeSource.WindowText;

                // Only the disabled background is mapped here. Disabled border and foreground keep
                // whatever the base constructor set for this source.
                DisabledBackground = themeSource.Control;
                
                FocusedBackground = themeSource.Window;
                FocusedFocusBorder = themeSource.WindowText;
                FocusedForeground = themeSource.WindowText;

                HoveredBackground = themeSource.Window;
                HoveredForeground = themeSource.Highlight;
            }
            else
            {
                // This branch must also set NormalBorder, because the property has no default.
                NormalBorder = Media.Brushes.GreyDark;

                DisabledBorder = Media.Brushes.GreyLight;
                DisabledForeground = Media.Brushes.GreyLight;

                FocusedBorder = Media.Brushes.GreyWhitest;

                HoveredBorder = Media.Brushes.GreyWhitest;

                // Mark fill and mark border use the same brush, so the mark shows as one solid
                // block.
                NormalMarkBackground = Media.Brushes.GreyDarkest;
                NormalMarkBorder = Media.Brushes.GreyDarkest;

                HoveredBackground = Media.Brushes.GreyDarkest;

                // The full name is needed because both Brushes classes are imported, and an
                // unqualified Brushes would be ambiguous.
                HoveredForeground = System.Windows.Media.Brushes.White;
            }
        }
    }
}
