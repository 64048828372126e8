namespace IXVEVO.Omen.Xaml.Themes.ResourceKeys
{
    /// <summary>
    /// Holds the string keys for the Omen styles. Each property returns a fixed literal, so the
    /// same call always yields the same text. Because these are get-only properties rather than
    /// const fields, assemblies built against this class read the current value at run time. A
    /// changed string reaches them without a recompile, but none of these keys can be used in
    /// attribute arguments or switch case labels. The values do not follow one dotted scheme:
    /// ButtonGradientOutline returns "Omen.Button.GradientOutline", while
    /// ButtonGradientOutlineCircular returns "Omen.Button.Gradient.Outline.Circular", and the
    /// Primary outline keys split the same way. A key therefore cannot be rebuilt from its property
    /// name and must be copied exactly as written. Any code that finds a style by this text stops
    /// matching when one of these strings is edited.
    /// </summary>
    public static class StyleResourceKey
    {
        /// <summary>
        /// Primary button style with gradient as the background
        /// </summary>
        public static string ButtonGradient => "Omen.Button.Gradient";

        /// <summary>
        /// Primary button style with gradient as the background and circle shaped
        /// </summary>
        public static string ButtonGradientCircular => "Omen.Button.Gradient.Circular";

        /// <summary>
        /// Primary button style with gradient as the background and large
        /// </summary>
        public static string ButtonGradientLarge => "Omen.Button.Gradient.Large";

        /// <summary>
        /// Primary button style with gradient as the background and medium
        /// </summary>
        public static string ButtonGradientMedium => "Omen.Button.Gradient.Medium";

        /// <summary>
        /// Primary button style with gradient as the outline
        /// </summary>
        public static string ButtonGradientOutline => "Omen.Button.GradientOutline";

        /// <summary>
        /// Primary button style with gradient as the outline and circle shaped
        /// </summary>
        public static string ButtonGradientOutlineCircular => "Omen.Button.Gradient.Outline.Circular";

        /// <summary>
        /// Primary button style with gradient as the outline and large
        /// </summary>
        public static string ButtonGradientOutlineLarge => "Omen.Button.GradientOutline.Large";

        /// <summary>
        /// Primary button style with gradient as the outline and medium
        /// </summary>
        public static string ButtonGradientOutlineMedium => "Omen.Button.GradientOutline.Medium";

        /// <summary>
        /// Primary button style with gradient as the outline and small
        /// </summary>
        public static string ButtonGradientOutlineSmall => "Omen.Button.GradientOutline.Small";

        /// <summary>
        /// Primary button style with gradient as the background and small
        /// </summary>
        public static string ButtonGradientSmall => "Omen.Button.Gradient.Small";

        /// <summary>
        /// Primary button style
        /// </summary>
        public static string ButtonPrimary => "Omen.Button.Primary";

        /// <summary>
        /// Primary button style and circle shaped.
        /// </summary>
        public static string ButtonPrimaryCircular => "Omen.Button.Primary.Circular";

        /// <summary>
        /// Primary button style and content size is Large.
        /// </summary>
        public static string ButtonPrimaryLarge => "Omen.Button.Primary.Large";

        /// <summary>
        /// Primary button style and content size is Medium.
        /// </summary>
        public static string ButtonPrimaryMedium => "Omen.Button.Primary.Medium";

        /// <summary>
        /// Primary button style and outline.
        /// </summary>
        public static string ButtonPrimaryOutline => "Omen.Button.PrimaryOutline";

        /// <summary>
        /// Primary button style with outline and circle shaped.
        /// </summary>
        public static string ButtonPrimaryOutlineCircular => "Omen.Button.Primary.Outline.Circular";

        /// <summary>
        /// Primary button style with outline, and content size is Large.
        /// </summary>
        public static string ButtonPrimaryOutlineLarge => "Omen.Button.PrimaryOutline.Large";

        /// <summary>
        /// Primary button style with outline, and content size is Medium.
        /// </summary>
        public static string ButtonPrimaryOutlineMedium => "Omen.Button.PrimaryOutline.Medium";

        /// <summary>
        /// Primary button style with outline, and content size is Small.
        /// </summary>
        public static string ButtonPrimaryOutlineSmall => "Omen.Button.PrimaryOutline.Small";

        /// <summary>
        /// Primary button style and content size is Small.
        /// </summary>
        public static string ButtonPrimarySmall => "Omen.Button.Primary.Small";

        /// <summary>
        /// Button shared style
        /// </summary>
        public static string ButtonShared => "Omen.Button.Shared";

        /// <summary>
        /// Default checkbox style
        /// </summary>
        public static string CheckBoxDefault => "Omen.CheckBox.Default";

        /// <summary>
        /// Expander with down arrow.
        /// </summary>
        public static string ExpanderDown => "Omen.Expander.Down";

        /// <summary>
        /// Expander with left arrow.
        /// </summary>
        public static string ExpanderLeft => "Omen.Expander.Left";

        /// <summary>
        /// Expander with right arrow.
        /// </summary>
        public static string ExpanderRight => "Omen.Expander.Right";

        /// <summary>
        /// Expander with up arrow.
        /// </summary>
        public static string ExpanderUp => "Omen.Expander.Up";

        /// <summary>
        /// Expander shared style
        /// </summary>
        public static string ExpanderShared => "Omen.Expander.Shared";

        /// <summary>
        /// Window style
        /// </summary>
        public static string Window => "Omen.Window";

        /// <summary>
        /// Default toggle button style
        /// </summary>
        public static string ToggleButtonDefault => "Omen.ToggleButton.Default";

        /// <summary>
        /// ScrollBar shared style
        /// </summary>
        public static string ScrollBarSharedStyle => "Omen.ScrollBar.ScrollBarSharedStyle";

        /// <summary>
        /// Standard scroll bar.
        /// </summary>
        public static string ScrollBarPrimary => "Omen.ScrollBar.Primary";

        /// <summary>
        /// Secondary scroll bar.
        /// </summary>
        public static string ScrollBarSecondary => "Omen.ScrollBar.Secondary";

        /// <summary>
        /// Mini scroll bar.
        /// </summary>
        public static string ScrollBarMini => "Omen.ScrollBar.Mini";

        /// <summary>
        /// Outline chips button style
        /// </summary>
        public static string ChipsButtonOutline => "Omen.Chips.Outline";

        /// <summary>
        /// Divider primary
        /// </summary>
        public static string DividerPrimary => "Omen.Divider.Primary";

        /// <summary>
        /// Divider secondary
        /// </summary>
        public static string DividerSecondary => "Omen.Divider.Secondary";

        /// <summary>
        /// Slider primary
        /// </summary>
        public static string SliderPrimary => "Omen.Slider.Primary";

        /// <summary>
        /// Slider primary special
        /// </summary>
        public static string SliderPrimarySpecial => "Omen.Slider.Primary.Special";

        /// <summary>
        /// Default ToolTip style
        /// </summary>
        public static string ToolTipDefault => "Omen.ToolTip.Default";

        /// <summary>
        /// Default RadioButton style
        /// </summary>
        public static string RadioButtonDefault => "Omen.RadioButton.Default";

        /// <summary>
        /// Default DropDown style
        /// </summary>
        public static string DropDownDefault => "Omen.DropDown.Default";

        /// <summary>
        /// Default DropDownItem style
        /// </summary>
        public static string DropDownItemDefault => "Omen.DropDownItem.Default";

        /// <summary>
        /// Default DropDownItem style for multiple selection
        /// </summary>
        public static string DropDownItemMultipleDefault => "Omen.DropDownItem.Multiple.Default";

        /// <summary>
        /// Default toolbar button style
        /// </summary>
        public static string ToolbarButton => "Omen.Toolbar.Button";

        /// <summary>
        /// Default toolbar small button style
        /// </summary>
        public static string ToolbarButtonSmall => "Omen.Toolbar.Button.Small";

        /// <summary>
        /// Link button style
        /// </summary>
        public static string LinkButton => "Omen.Link.Button";

        /// <summary>
        /// Primary TextBlock
        /// </summary>
        public static string TextBlockPrimary => "Omen.TextBlock.Primary";

        /// <summary>
        /// Primary Text Bold
        /// </summary>
        public static string TextBlockPrimaryBold => "Omen.TextBlock.Primary.Bold";

        /// <summary>
        /// Primary Text BoldItalic
        /// </summary>
        public static string TextBlockPrimaryBoldItalic => "Omen.TextBlock.Primary.BoldItalic";

        /// <summary>
        /// Primary Text Heavy
        /// </summary>
        public static string TextBlockPrimaryHeavy => "Omen.TextBlock.Primary.Heavy";

        /// <summary>
        /// Primary Text Italic
        /// </summary>
        public static string TextBlockPrimaryItalic => "Omen.TextBlock.Primary.Italic";

        /// <summary>
        /// Primary Text Light
        /// </summary>
        public static string TextBlockPrimaryLight => "Omen.TextBlock.Primary.Light";

        /// <summary>
        /// Primary Text LightItalic
        /// </summary>
        public static string TextBlockPrimaryLightItalic => "Omen.TextBlock.Primary.LightItalic";

        /// <summary>
        /// Primary Text Medium
        /// </summary>
        public static string TextBlockPrimaryMedium => "Omen.TextBlock.Primary.Medium";

        /// <summary>
        /// Primary Text MediumItalic
        /// </summary>
        public static string TextBlockPrimaryMediumItalic => "Omen.TextBlock.Primary.MediumItalic";

        /// <summary>
        /// Secondary TextBlock
        /// </summary>
        public static string TextBlockSecondary => "Omen.TextBlock.Secondary";

        /// <summary>
        /// TextBox style
        /// </summary>
        public static string TextBox => "Omen.TextBox";

        /// <summary>
        /// TextBox style with rounded corner
        /// </summary>
        public static string TextBoxRounded => "Omen.TextBox.Rounded";

        /// <summary>
        /// TextBox style for multiple-line input
        /// </summary>
        public static string TextBoxMultiLine => "Omen.TextBox.MultiLine";
    }
}
