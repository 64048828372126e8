using System.Windows.Media;
using IXVEVO.Omen.Xaml.Media;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes.Controls
{
    /// <summary>
    /// Represents the theme settings for a drop down item, specifically tailoring the visual appearance of different states (e.g., normal, hovered, pressed) according to the provided theme source.
    /// </summary>
    public sealed class ThemeDropDownItem : ThemeBasic
    {
        /// <summary>
        /// Represents the default background brush for a drop down item.
        /// By default, it is set to transparent, allowing the item to blend with its surroundings.
        /// </summary>
        public Brush NormalBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Specifies the color brush used for the normal border of a drop down item.
        /// This brush is applied when the drop down item is in its neutral state, not hovered upon or otherwise interacted with.
        /// By default, it uses the <see cref="Media.Brushes.GreyWhite"/> color brush to provide a light grey border color.
        /// </summary>
        public Brush NormalBorder { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Default brush used for the focus border in the normal state. Defaults to transparent.
        /// </summary>
        public Brush NormalFocusBorder { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or initializes the foreground color used when the drop down item is in its normal state.
        /// Defaults to a white color brush if not explicitly set.
        /// </summary>
        public Brush NormalForeground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Sets or gets the brush used to paint the glyph of the drop down item when it's in its normal state.
        /// </summary>
        public Brush NormalGlyph { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Sets or initializes the background brush used to mark the drop down item in its normal state.
        /// </summary>
        public Brush NormalMarkBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Sets or initializes the border color used to mark the drop down item in its normal state.
        /// </summary>
        /// <value>
        /// Brush that represents the normal mark border color.
        /// Default is grey white.
        /// </value>
        public Brush NormalMarkBorder { get; init; } = Media.Brushes.GreyWhite;

        /// <summary>
        /// Specifies the opacity level for the drop down item when it is in its normal state, 
        /// indicating how transparent or opaque the item appears. A value of 1.0 means fully opaque,
        /// while a value approaching 0.0 means fully transparent.
        /// </summary>
        public double NormalOpacity { get; init; } = 1d;

        /// <summary>
        /// Gets or sets the brush used for drawing the glyph in the disabled state of the drop down item. The default is set to <see cref="Media.Brushes.GreyLight"/>.
        /// </summary>
        public Brush DisabledGlyph { get; init; } = Media.Brushes.GreyLight;

        /// <summary>
        /// Sets or gets the background brush of the drop down item's marker area when it is in its disabled state. 
        /// </summary>
        public Brush DisabledMarkBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Specifies the border color applied to the marker within a disabled drop down item.
        /// This greyish light color serves as the default border aesthetic, maintaining visual consistency when the item is not interactable.
        /// </summary>
        public Brush DisabledMarkBorder { get; init; } = Media.Brushes.GreyLight;

        /// <summary>
        /// Represents the brush used for drawing the glyph in the focused state.
        /// </summary>
        /// <remarks>
        /// This property allows customization of the glyph's appearance when the item receiving interaction is in a "focused" state.
        /// The default value is set to <see cref="Media.Brushes.GreyWhitest"/>.
        /// </remarks>
        public Brush FocusedGlyph { get; init; } = Media.Brushes.GreyWhitest;

        /// <summary>
        /// Gets or initializes the background brush used to mark the focused state in a <see cref="ThemeDropDownItem"/>.
        /// This background is displayed when the item is in focus.
        /// </summary>
        public Brush FocusedMarkBackground { get; init; } = Media.Brushes.GreyDark;

        /// <summary>
        /// Sets or initializes the brush used for the border around focused items in a drop-down menu.
        /// This border appears when the menu item is focused, enhancing its visibility against the background.
        /// </summary>
        /// <remarks>
        /// The default value is <see cref="Xaml.Media.Brushes.GreyWhitest"/>, providing a light grey border color.
        /// </remarks>
        public Brush FocusedMarkBorder { get; init; } = Media.Brushes.GreyWhitest;

        /// <summary>
        /// Specifies the opacity level for the focused state of the drop down item. A value of 1.0 indicates full opacity.
        /// </summary>
        public double FocusedOpacity { get; init; } = 1D;

        /// <summary>
        /// Defines the opacity level of the background when the drop down item is in a hovered state.
        /// A value of 1 indicates full opacity.
        /// </summary>
        public double HoveredBackgroundOpacity { get; init; } = 1D;

        /// <summary>
        /// Gets or sets the brush used for the glyph in hover state of the drop down item.
        /// Default is <see cref="Media.Brushes.GreyWhitest"/>.
        /// </summary>
        public Brush HoveredGlyph { get; init; } = Media.Brushes.GreyWhitest;

        /// <summary>
        /// Gets or sets the mark background brush of the drop down item when it is hovered. 
        /// The default value is transparent.
        /// </summary>
        public Brush HoveredMarkBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Specifies the hovered mark border color, applying when the mouse cursor is over the drop-down item.
        /// </summary>
        public Brush HoveredMarkBorder { get; init; } = Media.Brushes.GreyWhitest;

        /// <summary>
        /// Defines the opacity level of the drop down item when it is in a hovered state.
        /// </summary>
        public double HoveredOpacity { get; init; } = 1D;

        /// <summary>
        /// Gets or inits the brush to apply to the drop down item's background when the item is pressed.
        /// Default is transparent.
        /// </summary>
        public Brush PressedBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or initializes the opacity level of the drop down item's background when pressed.
        /// A value of 1.0 indicates full opacity, while 0.0 indicates full transparency.
        /// </summary>
        public double PressedBackgroundOpacity { get; init; } = 1d;

        /// <summary>
        /// Gets or sets the border color used when the drop down item is in a pressed state.
        /// This property defines the visual appearance of the drop down item's border when the user is interacting with it (e.g., pressing down on the item).
        /// </summary>
        public Brush PressedBorder { get; init; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Specifies the foreground brush color applied to the drop down item when it is in a pressed state.
        /// By default, it is set to White.
        /// </summary>
        public Brush PressedForeground { get; init; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Gets or initializes the brush used to draw the glyph when the drop down item is pressed.
        /// By default, it uses <see cref="Media.Brushes.GreyLightest"/> as the brush color for the pressed state glyph.
        /// </summary>
        public Brush PressedGlyph { get; init; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Gets or initializes the mark background brush used when the drop down item is pressed.
        /// By default, this value is transparent.
        /// </summary>
        public Brush PressedMarkBackground { get; init; } = System.Windows.Media.Brushes.Transparent;

        /// <summary>
        /// Gets or initializes the brush used for the mark border when the drop-down item is pressed.
        /// </summary>
        public Brush PressedMarkBorder { get; init; } = Media.Brushes.GreyLightest;

        /// <summary>
        /// Gets or initializes the opacity of the drop down item when it is in a pressed state.
        /// By default, the opacity is set to 1.0 (fully opaque).
        /// </summary>
        public double PressedOpacity { get; init; } = 1D;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeDropDownItem"/> class, applying optional theme settings.
        /// </summary>
        /// <param name="themeSource">The source of the theme. If provided, specific theme colors and styles will be applied to the drop down item.</param>
        public ThemeDropDownItem(AbstractThemeSource themeSource = null) : base(themeSource)
        {
            // A non-null source switches the listed properties to system colours. Every other
            // property keeps its initializer, and those come from the dark palette in both
            // branches. So NormalBorder, the glyph brushes and the pressed brushes stay the same
            // in high-contrast.
            if (themeSource is not null)
            {

                // Only the disabled background changes for a source. Disabled foreground and
                // border keep whatever the base constructor gave them.
                DisabledBackground = themeSource.Control;

                // Hover reverses the usual window pairing: Window-coloured text on a Highlight
                // fill. The focused state below uses the same pair, Window text with a Highlight
                // mark background.
                HoveredForeground = themeSource.Window;
                HoveredBackground = themeSource.Highlight;

                // Focused text uses Window. FocusedMarkBackground then replaces its GreyDark
                // default with Highlight.
                FocusedForeground = themeSource.Window;
                FocusedMarkBackground = themeSource.Highlight;

                // Both branches set the thickness, so the base value is always replaced.
                // High-contrast items use Media.Thickness.One, and the dark palette uses
                // Media.Thickness.Zero.
                BorderThickness = Media.Thickness.One;
            }
            else
            {
                // In the dark palette, disabled text and border share GreyLight.
                // DisabledMarkBorder uses the same brush, so a disabled item is drawn in one tone.
                DisabledForeground = Media.Brushes.GreyLight;
                DisabledBorder = Media.Brushes.GreyLight;

                // Hovered rows get a GreyLight fill with white text. For focused rows only the
                // text is set here. White comes from the WPF Brushes class, named in full because
                // both Brushes classes are imported.
                HoveredBackground = Media.Brushes.GreyLight;
                HoveredForeground = System.Windows.Media.Brushes.White;

                FocusedForeground = System.Windows.Media.Brushes.White;

                BorderThickness = Media.Thickness.Zero;
            }
        }
    }
}
