/*
 * Copies the values of an ITheme into a WPF ResourceDictionary under fixed ThemeResourceKey keys,
 * so that styles that look up those keys get the theme's brushes, colors, opacities, thicknesses
 * and arrow geometry. ApplyTheme is the only non-private entry point. It checks the dictionary,
 * passes each control-specific sub-object of the theme to a private helper that writes that
 * control's key family, and then writes the window, menu and control-wide keys itself. The helpers
 * share no state beyond the dictionary they write into, and none of them reads a value back from
 * it, so each result depends only on the theme object it is given. The indexer adds keys that are
 * missing and replaces keys that exist, so applying a second theme to the same dictionary
 * overwrites the values in place.
 */
using IXVEVO.Omen.Xaml.Boxes;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using IXVEVO.Omen.Xaml.Themes.ResourceKeys;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes
{
    /// <summary>
    /// Provides extension methods for applying themes to resource dictionaries via <see cref="ITheme"/> instance.
    /// </summary>
    public static class ResourceDictionaryExtensions
    {
        /// <summary>
        /// Internal, so only code in this assembly can push a theme. The dictionary is never
        /// cleared here: keys this method writes are overwritten, and any other entries already in
        /// the dictionary stay as they were. In WPF, DynamicResource references see a replaced
        /// value, while StaticResource lookups that were already resolved keep the old one.
        /// </summary>
        internal static void ApplyTheme(this ResourceDictionary resourceDictionary, ITheme theme)
        {
            // Only the dictionary goes through this guard. The theme is dereferenced on the next
            // line without a check, so callers must pass a non-null theme. Nothing here rolls
            // back, so an exception partway through (for example from a null sub-object) leaves
            // every key written before it in place and every later key unchanged.
            resourceDictionary.ThrowIfNull(nameof(resourceDictionary));

            // The 25 helper calls each take one sub-object of the theme. Several helpers share a
            // parameter type: the four button helpers take ThemeButton, the two chips buttons take
            // ThemeChipsButton, the two dividers take ThemeDivider and the four sliders take
            // ThemeSlider. So the helper called, not the argument's type, decides which key family
            // is written. Passing the wrong theme property to a helper still compiles and quietly
            // styles the wrong control variant.
            resourceDictionary.SetButtonPrimaryThemeResources(theme.ButtonPrimary);
            resourceDictionary.SetButtonPrimaryOutlineThemeResources(theme.ButtonPrimaryOutline);
            // The gradient and gradient-outline variants are the only button calls whose helpers
            // also store opacity values for the activated state, and the outline one also stores a
            // hover opacity.
            resourceDictionary.SetButtonGradientThemeResources(theme.ButtonGradient);
            resourceDictionary.SetButtonGradientOutlineThemeResources(theme.ButtonGradientOutline);
            // The radio button, check box, drop-down and drop-down item helpers each take their
            // own theme type and write a key family that no other helper touches.
            resourceDictionary.SetRadioButtonDefaultThemeResources(theme.RadioButtonDefault);
            resourceDictionary.SetCheckBoxDefaultThemeResources(theme.CheckBoxDefault);
            resourceDictionary.SetDropDownDefaultThemeResources(theme.DropDownDefault);
            resourceDictionary.SetDropDownItemDefaultThemeResources(theme.DropDownItemDefault);
            // Expander, text box, toggle button, tool tip and scroll bar each receive one theme
            // object and write one key family.
            resourceDictionary.SetExpanderThemeResources(theme.Expander);
            resourceDictionary.SetTextBoxThemeResources(theme.TextBox);
            resourceDictionary.SetToggleButtonThemeResources(theme.ToggleButton);
            resourceDictionary.SetToolTipThemeResources(theme.ToolTip);
            resourceDictionary.SetScrollBarSharedThemeResources(theme.ScrollBar);
            // The chips items control and the two chips button variants come next. The button and
            // outline helpers read the same ThemeChipsButton property names, so only the key
            // prefix tells them apart.
            resourceDictionary.SetChipsItemsControlThemeResource(theme.ChipsItemsControl);
            resourceDictionary.SetChipsButtonThemeResource(theme.ChipsButton);
            resourceDictionary.SetChipsButtonOutlineThemeResource(theme.ChipsButtonOutline);
            // Primary and secondary dividers share the ThemeDivider type and each write three
            // gradient color keys.
            resourceDictionary.SetDividerPrimaryThemeResource(theme.DividerPrimary);
            resourceDictionary.SetDividerSecondaryThemeResource(theme.DividerSecondary);
            // The four slider helpers take ThemeSlider objects but each reads only its own subset
            // of properties: 12, 7, 4 and 3 values respectively. Properties a helper does not read
            // get no key from it.
            resourceDictionary.SetSliderPrimaryThemeResource(theme.SliderPrimary);
            resourceDictionary.SetSliderSecondaryThemeResource(theme.SliderSecondary);
            resourceDictionary.SetSliderSpecialThemeResource(theme.SliderSpecial);
            resourceDictionary.SetSliderSecondaryIndicateThemeResource(theme.SliderSecondaryIndicate);
            // Toolbar, link button and infographic control close the per-control part. The general
            // keys below are written only after every helper has returned.
            resourceDictionary.SetToolbarButtonThemeResources(theme.ToolbarButton);
            resourceDictionary.SetLinkButtonThemeResources(theme.LinkButton);
            resourceDictionary.SetInfographicControlThemeResources(theme.InfographicControl);

            // The general keys are written directly rather than through a helper. Several take a
            // theme property whose name differs from the key. The control border keys read
            // ControlDark and ControlDarkDark, the control hover keys read ControlLight and
            // ControlLightLight, and the selected keys read Highlight and HighlightText, so
            // renaming either side means keeping these pairs lined up.
            resourceDictionary[ThemeResourceKey.ApplicationWorkspace] = theme.AppWorkspace;
            resourceDictionary[ThemeResourceKey.ControlBackground] = theme.Control;
            resourceDictionary[ThemeResourceKey.ControlBorder] = theme.ControlDark;
            resourceDictionary[ThemeResourceKey.ControlBorderShadow] = theme.ControlDarkDark;
            resourceDictionary[ThemeResourceKey.ControlForeground] = theme.ControlText;
            resourceDictionary[ThemeResourceKey.ControlHotTrack] = theme.HotTrack;
            resourceDictionary[ThemeResourceKey.ControlHoverBackground] = theme.ControlLight;
            resourceDictionary[ThemeResourceKey.ControlHoverBorder] = theme.ControlLightLight;
            // theme.Highlight is stored here and again under WindowHighlight. Both keys receive
            // what the getter returns, and replacing one key later does not change the value held
            // under the other.
            resourceDictionary[ThemeResourceKey.ControlSelectedBackground] = theme.Highlight;
            resourceDictionary[ThemeResourceKey.ControlSelectedForeground] = theme.HighlightText;
            resourceDictionary[ThemeResourceKey.Desktop] = theme.Desktop;
            resourceDictionary[ThemeResourceKey.DisabledForeground] = theme.DisabledText;
            // The menu keys come from Menu, MenuBar, MenuText and MenuHighlight. The item hover
            // background uses MenuHighlight, not a separate hover property.
            resourceDictionary[ThemeResourceKey.MenuBackground] = theme.Menu;
            resourceDictionary[ThemeResourceKey.MenuBarBackground] = theme.MenuBar;
            resourceDictionary[ThemeResourceKey.MenuForeground] = theme.MenuText;
            resourceDictionary[ThemeResourceKey.MenuItemHoverBackground] = theme.MenuHighlight;
            // The window keys split into active and inactive sets. Active caption values are
            // written last, below, from ActiveCaption and ActiveCaptionText, while inactive
            // caption values come from InactiveCaption, InactiveCaptionText and
            // GradientInactiveCaption.
            resourceDictionary[ThemeResourceKey.WindowActiveBorder] = theme.ActiveBorder;
            resourceDictionary[ThemeResourceKey.WindowActiveCaptionGradient] = theme.GradientActiveCaption;
            resourceDictionary[ThemeResourceKey.WindowInactiveBorder] = theme.InactiveBorder;
            resourceDictionary[ThemeResourceKey.WindowInactiveCaptionBackground] = theme.InactiveCaption;
            resourceDictionary[ThemeResourceKey.WindowInactiveCaptionForeground] = theme.InactiveCaptionText;
            resourceDictionary[ThemeResourceKey.WindowInactiveCaptionGradient] = theme.GradientInactiveCaption;
            // Background, border and foreground for the window body have same-named Window
            // properties on the theme, unlike most of the general keys above.
            resourceDictionary[ThemeResourceKey.WindowBackground] = theme.WindowBackground;
            resourceDictionary[ThemeResourceKey.WindowHighlight] = theme.Highlight;
            resourceDictionary[ThemeResourceKey.WindowBorder] = theme.WindowBorder;
            resourceDictionary[ThemeResourceKey.WindowForeground] = theme.WindowForeground;
            resourceDictionary[ThemeResourceKey.WindowTitleBarActiveCaptionBackground] = theme.ActiveCaption;
            resourceDictionary[ThemeResourceKey.WindowTitleBarActiveCaptionForeground] = theme.ActiveCaptionText;
        }

        /// <summary>
        /// Writes 20 keys, the most of the four button helpers. Besides the state set it shares
        /// with them (normal, disabled, focused, hovered, activated), it is the only one that also
        /// stores HoveredBackgroundOpacity, and like the gradient helper it stores
        /// ActivatedOpacity. ThemeButton values this method does not read get no key here.
        /// </summary>
        private static void SetButtonGradientOutlineThemeResources(this ResourceDictionary resourceDictionary, ThemeButton theme)
        {
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineBorder] = theme.Border;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineForeground] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineDisabledForeground] = theme.DisabledForeground;
            // Opacity doubles go through DoubleBox.FromValue before they are stored instead of
            // being assigned as raw doubles, while every brush value is stored as its getter
            // returns it. For example, a DisabledOpacity of 0.5 ends up as the result of
            // DoubleBox.FromValue(0.5) under ButtonGradientOutlineDisabledOpacity.
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineFocusedBorder] = theme.FocusedBorder;
            // The focused and activated states each get two border keys, a plain border and a
            // focus border, read from separate properties. Both must be set on the theme for a
            // style that uses both keys to show the intended look.
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineFocusedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineHoveredBackground] = theme.HoveredBackground;
            // This hover opacity key has no counterpart in the other three button helpers, so only
            // styles for the gradient outline variant can look it up from a value this file
            // writes.
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineHoveredBackgroundOpacity] = DoubleBox.FromValue(theme.HoveredBackgroundOpacity);
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineActivatedBackground] = theme.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineActivatedBorder] = theme.ActivatedBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineActivatedFocusBorder] = theme.ActivatedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineActivatedForeground] = theme.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientOutlineActivatedOpacity] = DoubleBox.FromValue(theme.ActivatedOpacity);
        }

        /// <summary>
        /// Writes 19 keys: the same state set as the outline helper above with the ButtonGradient
        /// prefix, including ActivatedOpacity but without a hovered opacity key.
        /// </summary>
        private static void SetButtonGradientThemeResources(this ResourceDictionary resourceDictionary, ThemeButton theme)
        {
            resourceDictionary[ThemeResourceKey.ButtonGradientBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.ButtonGradientBorder] = theme.Border;
            resourceDictionary[ThemeResourceKey.ButtonGradientForeground] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.ButtonGradientDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientDisabledForeground] = theme.DisabledForeground;
            // Boxed the same way as the other opacities. It is the only numeric value in this
            // family apart from ActivatedOpacity at the end.
            resourceDictionary[ThemeResourceKey.ButtonGradientDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.ButtonGradientFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientFocusedBorder] = theme.FocusedBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientFocusedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientHoveredBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientActivatedBackground] = theme.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ButtonGradientActivatedBorder] = theme.ActivatedBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientActivatedFocusBorder] = theme.ActivatedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonGradientActivatedForeground] = theme.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.ButtonGradientActivatedOpacity] = DoubleBox.FromValue(theme.ActivatedOpacity);
        }

        /// <summary>
        /// Writes 18 keys. Colors and borders match the gradient helpers, but the only opacity
        /// stored is DisabledOpacity; no activated or hovered opacity key is written for this
        /// variant.
        /// </summary>
        private static void SetButtonPrimaryOutlineThemeResources(this ResourceDictionary resourceDictionary, ThemeButton theme)
        {
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineBorder] = theme.Border;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineForeground] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineFocusedBorder] = theme.FocusedBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineFocusedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineHoveredBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineActivatedBackground] = theme.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineActivatedBorder] = theme.ActivatedBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineActivatedFocusBorder] = theme.ActivatedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryOutlineActivatedForeground] = theme.ActivatedForeground;
        }

        /// <summary>
        /// Writes the same 18-key pattern as the primary outline helper, property for property,
        /// with only the ButtonPrimary prefix changed. Keeping the two methods in step means adding
        /// any new ThemeButton value to both.
        /// </summary>
        private static void SetButtonPrimaryThemeResources(this ResourceDictionary resourceDictionary, ThemeButton theme)
        {
            resourceDictionary[ThemeResourceKey.ButtonPrimaryBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryBorder] = theme.Border;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryForeground] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.ButtonPrimaryFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryFocusedBorder] = theme.FocusedBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryFocusedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryHoveredBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryActivatedBackground] = theme.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryActivatedBorder] = theme.ActivatedBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryActivatedFocusBorder] = theme.ActivatedFocusBorder;
            resourceDictionary[ThemeResourceKey.ButtonPrimaryActivatedForeground] = theme.ActivatedForeground;
        }

        /// <summary>
        /// Writes six keys: one background and foregrounds for the normal, hovered, pressed,
        /// disabled and checked states. The pressed and checked keys have no equivalent in the
        /// button helpers, which use an activated state instead.
        /// </summary>
        private static void SetRadioButtonDefaultThemeResources(this ResourceDictionary resourceDictionary, ThemeRadioButton theme)
        {
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultForeground] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultPressedForeground] = theme.PressedForeground;
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.RadioButtonDefaultCheckedForeground] = theme.CheckedForeground;
        }

        /// <summary>
        /// Writes six keys whose names match the theme property names apart from the key's letter
        /// case: border brush for default and disabled, the disabled border background, the
        /// disabled icon color, and the small icon color for default and hover. No pressed or
        /// focused values are stored for toolbar buttons.
        /// </summary>
        private static void SetToolbarButtonThemeResources(this ResourceDictionary resourceDictionary, ThemeToolbarButton theme)
        {
            resourceDictionary[ThemeResourceKey.ToolBarButtonBorderBrushDefault] = theme.ToolbarButtonBorderBrushDefault;
            resourceDictionary[ThemeResourceKey.ToolBarButtonBorderBrushDisabled] = theme.ToolBarButtonBorderBrushDisabled;
            resourceDictionary[ThemeResourceKey.ToolBarButtonBorderBackgroundDisabled] = theme.ToolBarButtonBorderBackgroundDisabled;
            resourceDictionary[ThemeResourceKey.ToolBarButtonIconColorDisabled] = theme.ToolBarButtonIconColorDisabled;
            resourceDictionary[ThemeResourceKey.ToolBarButtonSmallIconColorDefault] = theme.ToolBarButtonSmallIconColorDefault;
            resourceDictionary[ThemeResourceKey.ToolBarButtonSmallIconColorHover] = theme.ToolBarButtonSmallIconColorHover;
        }

        /// <summary>
        /// Writes four foreground-only keys, one per state. The key names use Default, Hover and
        /// Pressed while the properties are Foreground, HoveredForeground and ActivatedForeground,
        /// so the pressed look comes from the activated value.
        /// </summary>
        private static void SetLinkButtonThemeResources(this ResourceDictionary resourceDictionary, ThemeLinkButton theme)
        {
            resourceDictionary[ThemeResourceKey.LinkButtonDefault] = theme.Foreground;
            resourceDictionary[ThemeResourceKey.LinkButtonHover] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.LinkButtonPressed] = theme.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.LinkButtonDisabled] = theme.DisabledForeground;
        }

        /// <summary>
        /// Writes 32 keys: five states (normal, disabled, focused, hovered, pressed) times six
        /// parts (background, border, foreground, glyph, mark background, mark border) gives 30,
        /// plus DisabledOpacity and FocusedFocusBorder. Key and property names match after the
        /// CheckBoxDefault prefix, which keeps this block easy to check line by line.
        /// </summary>
        private static void SetCheckBoxDefaultThemeResources(this ResourceDictionary resourceDictionary, ThemeCheckBox theme)
        {
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalBackground] = theme.NormalBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalBorder] = theme.NormalBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalForeground] = theme.NormalForeground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalGlyph] = theme.NormalGlyph;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalMarkBackground] = theme.NormalMarkBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultNormalMarkBorder] = theme.NormalMarkBorder;
            // The disabled block is the only one that adds an opacity, written after the six
            // colour parts.
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledGlyph] = theme.DisabledGlyph;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledMarkBackground] = theme.DisabledMarkBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledMarkBorder] = theme.DisabledMarkBorder;
            // The single numeric value in the check box family, boxed through DoubleBox like the
            // button opacities.
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            // The focused state stores a FocusedFocusBorder in addition to FocusedBorder, the only
            // state in this family with two border keys.
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedBorder] = theme.FocusedBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedGlyph] = theme.FocusedGlyph;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedMarkBackground] = theme.FocusedMarkBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultFocusedMarkBorder] = theme.FocusedMarkBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredForeground] = theme.HoveredForeground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredGlyph] = theme.HoveredGlyph;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredMarkBackground] = theme.HoveredMarkBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultHoveredMarkBorder] = theme.HoveredMarkBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedBackground] = theme.PressedBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedBorder] = theme.PressedBorder;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedForeground] = theme.PressedForeground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedGlyph] = theme.PressedGlyph;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedMarkBackground] = theme.PressedMarkBackground;
            resourceDictionary[ThemeResourceKey.CheckBoxDefaultPressedMarkBorder] = theme.PressedMarkBorder;
        }

        /// <summary>
        /// Writes 12 keys, and not every state covers every part. Normal has a border, foreground
        /// and mark values but no background; disabled has only a background and foreground;
        /// focused has a background, focus border and foreground; hover has a background and
        /// foreground.
        /// </summary>
        private static void SetDropDownDefaultThemeResources(this ResourceDictionary resourceDictionary, ThemeDropDown theme)
        {
            // The arrow key stores a Geometry rather than a brush. ResourceDictionary values are
            // plain objects, so shape data can sit beside brushes, but styles that look this key
            // up must use it where a geometry is expected.
            resourceDictionary[ThemeResourceKey.DropDownDefaultArrowPath] = theme.Geometry;
            resourceDictionary[ThemeResourceKey.DropDownDefaultNormalBorder] = theme.NormalBorder;
            resourceDictionary[ThemeResourceKey.DropDownDefaultNormalForeground] = theme.NormalForeground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultNormalMarkBackground] = theme.NormalMarkBackground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultNormalMarkBorder] = theme.NormalMarkBorder;
            resourceDictionary[ThemeResourceKey.DropDownDefaultDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultFocusedBackground] = theme.FocusedBackground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultFocusedFocusBorder] = theme.FocusedFocusBorder;
            resourceDictionary[ThemeResourceKey.DropDownDefaultFocusedForeground] = theme.FocusedForeground;
            // The key names say Hover while the properties say Hovered; the pairing holds only
            // through these two lines.
            resourceDictionary[ThemeResourceKey.DropDownDefaultHoverBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.DropDownDefaultHoverForeground] = theme.HoveredForeground;
        }

        private static void SetDropDownItemDefaultThemeResources(this ResourceDictionary resourceDictionary, ThemeDropDownItem theme)
        {
            // The border thickness is stored as the getter returns it, without the DoubleBox step
            // the opacities use.
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultBorderThickness] = theme.BorderThickness;
            // The normal background key reads the property named Background, while the other
            // normal values read Normal-prefixed properties.
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalBackground] = theme.Background;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalBorder] = theme.NormalBorder;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalForeground] = theme.NormalForeground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalGlyph] = theme.NormalGlyph;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalMarkBackground] = theme.NormalMarkBackground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultNormalMarkBorder] = theme.NormalMarkBorder;
            // The disabled block has seven values, including the only opacity in this family.
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledBackground] = theme.DisabledBackground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledBorder] = theme.DisabledBorder;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledForeground] = theme.DisabledForeground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledGlyph] = theme.DisabledGlyph;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledMarkBackground] = theme.DisabledMarkBackground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledMarkBorder] = theme.DisabledMarkBorder;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultDisabledOpacity] = DoubleBox.FromValue(theme.DisabledOpacity);
            // Writes 20 keys in total. The hovered block has a background, border and foreground
            // but no glyph or mark values.
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultHoveredBackground] = theme.HoveredBackground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultHoveredBorder] = theme.HoveredBorder;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultHoveredForeground] = theme.HoveredForeground;
            // The three Selected keys are fed from focus properties: foreground from
            // FocusedForeground, and background and border from FocusedMarkBackground and
            // FocusedMarkBorder. Changing what selection looks like therefore means changing those
            // focused theme values.
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultSelectedForeground] = theme.FocusedForeground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultSelectedBackground] = theme.FocusedMarkBackground;
            resourceDictionary[ThemeResourceKey.DropDownItemDefaultSelectedBorder] = theme.FocusedMarkBorder;
        }

        /// <summary>
        /// Writes six keys: background, border and foreground, then the disabled foreground, the
        /// boxed disabled opacity and the focus border.
        /// </summary>
        private static void SetExpanderThemeResources(this ResourceDictionary resourceDictionary, ThemeExpander themeExpander)
        {
            resourceDictionary[ThemeResourceKey.ExpanderBackground] = themeExpander.Background;
            resourceDictionary[ThemeResourceKey.ExpanderBorder] = themeExpander.Border;
            resourceDictionary[ThemeResourceKey.ExpanderForeground] = themeExpander.Foreground;
            resourceDictionary[ThemeResourceKey.ExpanderDisabledForeground] = themeExpander.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ExpanderDisabledOpacity] = DoubleBox.FromValue(themeExpander.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.ExpanderFocusedFocusBorder] = themeExpander.FocusedFocusBorder;
        }

        /// <summary>
        /// Writes 18 keys: six base ones (background, border, caret, foreground, placeholder
        /// foreground, selection), four disabled including the boxed opacity, three hovered, three
        /// focused and two for the error state.
        /// </summary>
        private static void SetTextBoxThemeResources(this ResourceDictionary resourceDictionary, ThemeTextBox themeTextBox)
        {
            resourceDictionary[ThemeResourceKey.TextBoxBackground] = themeTextBox.Background;
            resourceDictionary[ThemeResourceKey.TextBoxBorder] = themeTextBox.Border;
            resourceDictionary[ThemeResourceKey.TextBoxCaret] = themeTextBox.Caret;
            resourceDictionary[ThemeResourceKey.TextBoxForeground] = themeTextBox.Foreground;
            // The placeholder foreground has no state-specific variant, so it holds for all states
            // from this single value.
            resourceDictionary[ThemeResourceKey.TextBoxPlaceholderForeground] = themeTextBox.PlaceholderForeground;
            resourceDictionary[ThemeResourceKey.TextBoxSelection] = themeTextBox.Selection;
            resourceDictionary[ThemeResourceKey.TextBoxDisabledBackground] = themeTextBox.DisabledBackground;
            resourceDictionary[ThemeResourceKey.TextBoxDisabledBorder] = themeTextBox.DisabledBorder;
            resourceDictionary[ThemeResourceKey.TextBoxDisabledForeground] = themeTextBox.DisabledForeground;
            resourceDictionary[ThemeResourceKey.TextBoxDisabledOpacity] = DoubleBox.FromValue(themeTextBox.DisabledOpacity);
            resourceDictionary[ThemeResourceKey.TextBoxHoveredBackground] = themeTextBox.HoveredBackground;
            resourceDictionary[ThemeResourceKey.TextBoxHoveredBorder] = themeTextBox.HoveredBorder;
            resourceDictionary[ThemeResourceKey.TextBoxHoveredForeground] = themeTextBox.HoveredForeground;
            resourceDictionary[ThemeResourceKey.TextBoxFocusedBackground] = themeTextBox.FocusedBackground;
            resourceDictionary[ThemeResourceKey.TextBoxFocusedBorder] = themeTextBox.FocusedBorder;
            resourceDictionary[ThemeResourceKey.TextBoxFocusedForeground] = themeTextBox.FocusedForeground;
            // The Errored keys read ErrorBorder and ErrorForeground, the only place in this method
            // where key and property names differ.
            resourceDictionary[ThemeResourceKey.TextBoxErroredBorder] = themeTextBox.ErrorBorder;
            resourceDictionary[ThemeResourceKey.TextBoxErroredForeground] = themeTextBox.ErrorForeground;
        }

        /// <summary>
        /// Writes 20 keys: six slider backgrounds and six slider border brushes (plain, unchecked,
        /// disabled, disabled unchecked, unchecked hovered, hovered), five thumb fills, two text
        /// brushes and one focused border. Property names repeat the key names, so each line pairs
        /// by identical suffix.
        /// </summary>
        private static void SetToggleButtonThemeResources(this ResourceDictionary resourceDictionary, ThemeToggleButton themeToggleButton)
        {
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackground] = themeToggleButton.SliderBackground;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackgroundUnchecked] = themeToggleButton.SliderBackgroundUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackgroundDisabled] = themeToggleButton.SliderBackgroundDisabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackgroundDisabledUnchecked] = themeToggleButton.SliderBackgroundDisabledUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackgroundUncheckedHovered] = themeToggleButton.SliderBackgroundUncheckedHovered;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBackgroundHovered] = themeToggleButton.SliderBackgroundHovered;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrush] = themeToggleButton.SliderBorderBrush;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrushUnchecked] = themeToggleButton.SliderBorderBrushUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrushDisabled] = themeToggleButton.SliderBorderBrushDisabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrushDisabledUnchecked] = themeToggleButton.SliderBorderBrushDisabledUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrushUncheckedHovered] = themeToggleButton.SliderBorderBrushUncheckedHovered;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderBorderBrushHovered] = themeToggleButton.SliderBorderBrushHovered;
            // The thumb fills cover disabled and enabled in both checked states plus an unchecked
            // hover value. Unlike the background and border sets, there is no plain hovered thumb
            // fill key here.
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderThumbFillDisabled] = themeToggleButton.SliderThumbFillDisabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderThumbFillDisabledUnchecked] = themeToggleButton.SliderThumbFillDisabledUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderThumbFillEnabled] = themeToggleButton.SliderThumbFillEnabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderThumbFillEnabledUnchecked] = themeToggleButton.SliderThumbFillEnabledUnchecked;
            resourceDictionary[ThemeResourceKey.ToggleButtonSliderThumbFillUncheckedHovered] = themeToggleButton.SliderThumbFillUncheckedHovered;
            // Text brushes exist only for enabled and disabled, with no checked or hover variant.
            resourceDictionary[ThemeResourceKey.ToggleButtonTextEnabled] = themeToggleButton.ToggleButtonTextEnabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonTextDisabled] = themeToggleButton.ToggleButtonTextDisabled;
            resourceDictionary[ThemeResourceKey.ToggleButtonFocusedBorder] = themeToggleButton.ToggleButtonFocusedBorder;
        }

        /// <summary>
        /// Writes three keys, foreground, background and border brush, with no state variants, so a
        /// tool tip looks the same in every state as far as these keys go.
        /// </summary>
        private static void SetToolTipThemeResources(this ResourceDictionary resourceDictionary, ThemeToolTip themeToolTip)
        {
            resourceDictionary[ThemeResourceKey.ToolTipForeground] = themeToolTip.ToolTipForeground;
            resourceDictionary[ThemeResourceKey.ToolTipBackground] = themeToolTip.ToolTipBackground;
            resourceDictionary[ThemeResourceKey.ToolTipBorderBrush] = themeToolTip.ToolTipBorderBrush;
        }

        /// <summary>
        /// Writes 10 keys. Three keys take properties with different names:
        /// ScrollBarThumbBackground reads ScrollBarThumbBackgroundDefault, ScrollBarHoverBackground
        /// reads HoveredBackground and ScrollBarPressedBackground reads BackgroundPressed.
        /// </summary>
        private static void SetScrollBarSharedThemeResources(this ResourceDictionary resourceDictionary, ThemeScrollBar themeScrollBar)
        {
            resourceDictionary[ThemeResourceKey.ScrollBarBorder] = themeScrollBar.Border;
            resourceDictionary[ThemeResourceKey.ScrollBarBackground] = themeScrollBar.Background;
            // Button and thumb backgrounds each come in default, hover and pressed values, written
            // in mixed order across this method.
            resourceDictionary[ThemeResourceKey.ScrollBarButtonBackgroundDefault] = themeScrollBar.ScrollBarButtonBackgroundDefault;
            resourceDictionary[ThemeResourceKey.ScrollBarThumbBackground] = themeScrollBar.ScrollBarThumbBackgroundDefault;
            resourceDictionary[ThemeResourceKey.ScrollBarThumbBackgroundHover] = themeScrollBar.ScrollBarThumbBackgroundHover;
            resourceDictionary[ThemeResourceKey.ScrollBarButtonBackgroundHover] = themeScrollBar.ScrollBarButtonBackgroundHover;
            resourceDictionary[ThemeResourceKey.ScrollBarHoverBackground] = themeScrollBar.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ScrollBarThumbBackgroundPressed] = themeScrollBar.ScrollBarThumbBackgroundPressed;
            resourceDictionary[ThemeResourceKey.ScrollBarPressedBackground] = themeScrollBar.BackgroundPressed;
            resourceDictionary[ThemeResourceKey.ScrollBarButtonBackgroundPressed] = themeScrollBar.ScrollBarButtonBackgroundPressed;
        }

        /// <summary>
        /// Writes 14 keys: for the default, hover, pressed and disabled states a background,
        /// foreground and arrow foreground (12 keys), plus a pressed and a disabled opacity. The
        /// pressed background and foreground come from the Activated properties, while the pressed
        /// arrow uses ArrowPressedForeground.
        /// </summary>
        private static void SetChipsItemsControlThemeResource(this ResourceDictionary resourceDictionary, ThemeChipsItemsControl themeChipsItemsControl)
        {
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDefaultBackground] = themeChipsItemsControl.Background;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDefaultForeground] = themeChipsItemsControl.Foreground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDefaultArrowForeground] = themeChipsItemsControl.ArrowForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlHoverBackground] = themeChipsItemsControl.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlHoverForeground] = themeChipsItemsControl.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlHoverArrowForeground] = themeChipsItemsControl.ArrowHoverForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlPressedBackground] = themeChipsItemsControl.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlPressedForeground] = themeChipsItemsControl.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlPressedArrowForeground] = themeChipsItemsControl.ArrowPressedForeground;
            // Both opacities in this family are assigned directly, not through
            // DoubleBox.FromValue, so the dictionary holds whatever type and value PressedOpacity
            // and DisabledOpacity return.
            resourceDictionary[ThemeResourceKey.ChipsItemsControlPressedOpacity] = themeChipsItemsControl.PressedOpacity;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDisabledBackground] = themeChipsItemsControl.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDisabledForeground] = themeChipsItemsControl.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDisabledArrowForeground] = themeChipsItemsControl.ArrowDisabledForeground;
            resourceDictionary[ThemeResourceKey.ChipsItemsControlDisabledOpacity] = themeChipsItemsControl.DisabledOpacity;
        }

        /// <summary>
        /// Writes 18 keys for the filled chips button: default border brush, border thickness,
        /// background and foreground, a shadow background with four shadow colors, hover, selected
        /// and disabled values, and a directly assigned disabled opacity.
        /// </summary>
        private static void SetChipsButtonThemeResource(this ResourceDictionary resourceDictionary, ThemeChipsButton themeChipsButton)
        {
            resourceDictionary[ThemeResourceKey.ChipsButtonDefaultBorderBrush] = themeChipsButton.Border;
            // Border thickness is written only for this filled variant. The outline helper below
            // reads the same ThemeChipsButton type but skips this property.
            resourceDictionary[ThemeResourceKey.ChipsButtonDefaultBorderThickness] = themeChipsButton.BorderThickness;
            resourceDictionary[ThemeResourceKey.ChipsButtonDefaultBackground] = themeChipsButton.Background;
            resourceDictionary[ThemeResourceKey.ChipsButtonDefaultForeground] = themeChipsButton.Foreground;
            resourceDictionary[ThemeResourceKey.ChipsButtonShadowBackground] = themeChipsButton.ShadowBackground;
            // The four shadow color keys read GradientColor1 through GradientColor4 in the same
            // order, so color 1 of the theme becomes shadow color 1, and so on.
            resourceDictionary[ThemeResourceKey.ChipsButtonShadowColor1] = themeChipsButton.GradientColor1;
            resourceDictionary[ThemeResourceKey.ChipsButtonShadowColor2] = themeChipsButton.GradientColor2;
            resourceDictionary[ThemeResourceKey.ChipsButtonShadowColor3] = themeChipsButton.GradientColor3;
            resourceDictionary[ThemeResourceKey.ChipsButtonShadowColor4] = themeChipsButton.GradientColor4;
            resourceDictionary[ThemeResourceKey.ChipsButtonHoverBackground] = themeChipsButton.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonHoverBorderBrush] = themeChipsButton.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ChipsButtonHoverForeground] = themeChipsButton.HoveredForeground;
            // Selected keys read the Activated properties; the selected state has no border key of
            // its own.
            resourceDictionary[ThemeResourceKey.ChipsButtonSelectedBackground] = themeChipsButton.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonSelectedForeground] = themeChipsButton.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.ChipsButtonDisabledBackground] = themeChipsButton.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonDisabledForeground] = themeChipsButton.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ChipsButtonDisabledBorderBrush] = themeChipsButton.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ChipsButtonDisabledOpacity] = themeChipsButton.DisabledOpacity;
        }

        /// <summary>
        /// Writes 17 keys: the same property reads as the filled chips helper minus
        /// BorderThickness, under the ChipsButtonOutline prefix. Its DisabledOpacity is also
        /// assigned without boxing.
        /// </summary>
        private static void SetChipsButtonOutlineThemeResource(this ResourceDictionary resourceDictionary, ThemeChipsButton themeChipsButton)
        {
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDefaultBorderBrush] = themeChipsButton.Border;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDefaultBackground] = themeChipsButton.Background;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDefaultForeground] = themeChipsButton.Foreground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineShadowBackground] = themeChipsButton.ShadowBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineShadowColor1] = themeChipsButton.GradientColor1;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineShadowColor2] = themeChipsButton.GradientColor2;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineShadowColor3] = themeChipsButton.GradientColor3;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineShadowColor4] = themeChipsButton.GradientColor4;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineHoverBackground] = themeChipsButton.HoveredBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineHoverForeground] = themeChipsButton.HoveredForeground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineHoverBorderBrush] = themeChipsButton.HoveredBorder;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineSelectedBackground] = themeChipsButton.ActivatedBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineSelectedForeground] = themeChipsButton.ActivatedForeground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDisabledBackground] = themeChipsButton.DisabledBackground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDisabledForeground] = themeChipsButton.DisabledForeground;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDisabledBorderBrush] = themeChipsButton.DisabledBorder;
            resourceDictionary[ThemeResourceKey.ChipsButtonOutlineDisabledOpacity] = themeChipsButton.DisabledOpacity;
        }

        /// <summary>
        /// Writes three gradient color keys for the primary divider, taken in order from
        /// GradientColor1 to GradientColor3.
        /// </summary>
        private static void SetDividerPrimaryThemeResource(this ResourceDictionary resourceDictionary, ThemeDivider themeDivider)
        {
            resourceDictionary[ThemeResourceKey.DividerPrimaryDefaultColor1] = themeDivider.GradientColor1;
            resourceDictionary[ThemeResourceKey.DividerPrimaryDefaultColor2] = themeDivider.GradientColor2;
            resourceDictionary[ThemeResourceKey.DividerPrimaryDefaultColor3] = themeDivider.GradientColor3;
        }

        /// <summary>
        /// The same three reads as the primary divider under the secondary keys, so the two divider
        /// looks differ only through the ThemeDivider objects the theme supplies.
        /// </summary>
        private static void SetDividerSecondaryThemeResource(this ResourceDictionary resourceDictionary, ThemeDivider themeDivider)
        {
            resourceDictionary[ThemeResourceKey.DividerSecondaryDefaultColor1] = themeDivider.GradientColor1;
            resourceDictionary[ThemeResourceKey.DividerSecondaryDefaultColor2] = themeDivider.GradientColor2;
            resourceDictionary[ThemeResourceKey.DividerSecondaryDefaultColor3] = themeDivider.GradientColor3;
        }

        /// <summary>
        /// Writes 12 keys, the largest slider set. It covers the track background and border, the
        /// thumb background, border, special border and hover background, the thumb tool tip's
        /// background, border and foreground, and the label foreground, background and border
        /// brush.
        /// </summary>
        private static void SetSliderPrimaryThemeResource(this ResourceDictionary resourceDictionary, ThemeSlider themeSlider)
        {
            resourceDictionary[ThemeResourceKey.SliderPrimaryBackground] = themeSlider.Background;
            resourceDictionary[ThemeResourceKey.SliderPrimaryBorder] = themeSlider.Border;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbBackground] = themeSlider.ThumbBackground;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbBorder] = themeSlider.ThumbBorderBrush;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbSpecialBorder] = themeSlider.ThumbSpecialBorderBrush;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbTooltipBackground] = themeSlider.ToolTipBackground;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbTooltipBorder] = themeSlider.ToolTipBorderBrush;
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbTooltipForeground] = themeSlider.ToolTipForeground;
            resourceDictionary[ThemeResourceKey.SliderPrimaryLabelForeground] = themeSlider.LabelForeground;
            resourceDictionary[ThemeResourceKey.SliderPrimaryLabelStyleBackground] = themeSlider.LabelStyleBackground;
            resourceDictionary[ThemeResourceKey.SliderPrimaryLableStyleBorderBrush] = themeSlider.LabelStyleBorderBrush;
            // The thumb hover background is written last and is read only by this slider helper.
            resourceDictionary[ThemeResourceKey.SliderPrimaryThumbHoverBackground] = themeSlider.ThumbHoverBackground;
        }

        /// <summary>
        /// Writes seven keys: track background and border, background and border brush for the
        /// left/top and right/bottom repeat buttons, and the thumb background.
        /// </summary>
        private static void SetSliderSecondaryThemeResource(this ResourceDictionary resourceDictionary, ThemeSlider themeSlider)
        {
            resourceDictionary[ThemeResourceKey.SliderSecondaryBackground] = themeSlider.Background;
            resourceDictionary[ThemeResourceKey.SliderSecondaryBorderBrush] = themeSlider.Border;
            resourceDictionary[ThemeResourceKey.SliderSecondaryLeftTopRepeatButtonBackground] = themeSlider.LeftTopRepeatButtonBackground;
            resourceDictionary[ThemeResourceKey.SliderSecondaryLeftTopRepeatButtonBorderBrush] = themeSlider.LeftTopRepeatButtonBorderBrush;
            resourceDictionary[ThemeResourceKey.SliderSecondaryRightBottomRepeatButtonBackground] = themeSlider.RightBottomRepeatButtonBackground;
            resourceDictionary[ThemeResourceKey.SliderSecondaryRightBottomRepeatButtonBorderBrush] = themeSlider.RightBottomRepeatButtonBorderBrush;
            resourceDictionary[ThemeResourceKey.SliderSecondaryThumbBackground] = themeSlider.ThumbBackground;
        }

        /// <summary>
        /// Writes four keys: background, tick background, thumb background and a tick foreground
        /// that reads the general Foreground property, the only slider helper that uses it.
        /// </summary>
        private static void SetSliderSpecialThemeResource(this ResourceDictionary resourceDictionary, ThemeSlider themeSlider)
        {
            resourceDictionary[ThemeResourceKey.SliderSpecialBackground] = themeSlider.Background;
            resourceDictionary[ThemeResourceKey.SliderSpecialTickBackground] = themeSlider.TickBackground;
            resourceDictionary[ThemeResourceKey.SliderSpecialTickForeground] = themeSlider.Foreground;
            resourceDictionary[ThemeResourceKey.SliderSpecialThumbBackground] = themeSlider.ThumbBackground;
        }

        /// <summary>
        /// Writes three keys. The left repeat value reads LeftTopRepeatButtonBackground, the same
        /// property the secondary slider helper reads for its left/top repeat button.
        /// </summary>
        private static void SetSliderSecondaryIndicateThemeResource(this ResourceDictionary resourceDictionary, ThemeSlider themeSlider)
        {
            resourceDictionary[ThemeResourceKey.SliderSecondaryIndicateBackground] = themeSlider.Background;
            resourceDictionary[ThemeResourceKey.SliderSecondaryIndicateBorderBrush] = themeSlider.Border;
            resourceDictionary[ThemeResourceKey.SliderSecondaryIndicateLeftRepeateBackground] = themeSlider.LeftTopRepeatButtonBackground;
        }

        /// <summary>
        /// Writes six keys: colors for the red, yellow, green and default zones, the information
        /// icon color and the slider background color. Each property is stored under the key that
        /// matches its zone or part.
        /// </summary>
        private static void SetInfographicControlThemeResources(this ResourceDictionary resourceDictionary, ThemeInfographicControl themeInfographicControl)
        {
            resourceDictionary[ThemeResourceKey.InfographicControlRedZoneColorKey] = themeInfographicControl.RedZoneSliderColor;
            resourceDictionary[ThemeResourceKey.InfographicControlYellowZoneColorKey] = themeInfographicControl.YellowZoneSliderColor;
            resourceDictionary[ThemeResourceKey.InfographicControlGreenZoneColorKey] = themeInfographicControl.GreenZoneSliderColor;
            resourceDictionary[ThemeResourceKey.InfographicControlDefaultZoneColorKey] = themeInfographicControl.DefaultZoneSliderColor;
            resourceDictionary[ThemeResourceKey.InfographicControlInfoIconColorKey] = themeInfographicControl.InformationIconColor;
            resourceDictionary[ThemeResourceKey.InfographicControlSliderBackgroundColorKey] = themeInfographicControl.SliderBackgroundColor;
        }
    }
}
