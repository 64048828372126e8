/*
 * Hands out a fixed catalogue of dotted string names through read-only static properties on one
 * static class. Each getter does nothing but return its own string literal, so every read yields
 * the same value and there is no state, setup or call order to respect. Callers read a property
 * instead of typing the text, which keeps each spelling in one place. All but the six Infographic
 * strings begin with "Omen." and then name a control, a variant, an optional state and a visual
 * part. A property name and its string do not always match word for word, so the returned string
 * is what counts.
 */
namespace IXVEVO.Omen.Xaml.Themes.ResourceKeys
{
    /// <summary>
    /// Force the key to be unique as told in: 
    /// http://stackoverflow.com/questions/753713/wpf-how-to-call-resources-by-code
    /// http://stackoverflow.com/questions/142706/wpf-equivalent-of-system-windows-systemcolors-background-etc
    /// </summary>
    public static class ThemeResourceKey
    {
        /// <summary>
        /// Every property is a getter with no setter, so callers cannot replace a value at run
        /// time. Because these are properties and not const fields, C# will not accept them where a
        /// compile-time constant is required, such as attribute arguments or switch case labels.
        /// Splitting this first string on '.' gives five segments: Omen, Button, Gradient,
        /// Activated, Background.
        /// </summary>
        public static string ButtonGradientActivatedBackground { get { return "Omen.Button.Gradient.Activated.Background"; } }
        public static string ButtonGradientActivatedBorder { get { return "Omen.Button.Gradient.Activated.Border"; } }
        public static string ButtonGradientActivatedFocusBorder { get { return "Omen.Button.Gradient.Activated.FocusBorder"; } }
        public static string ButtonGradientActivatedForeground { get { return "Omen.Button.Gradient.Activated.Foreground"; } }
        /// <summary>
        /// In the Gradient group, only the Activated and Disabled states have an Opacity key.
        /// Focused and Hovered have none, so a lookup that builds a Focused or Hovered Opacity
        /// string finds no matching key here.
        /// </summary>
        public static string ButtonGradientActivatedOpacity { get { return "Omen.Button.Gradient.Activated.Opacity"; } }
        /// <summary>
        /// Keys with no state segment, such as "Omen.Button.Gradient.Background", sit between the
        /// stated ones because the group is listed alphabetically by property name. Declaration
        /// order has no effect on any returned value, so reordering is harmless.
        /// </summary>
        public static string ButtonGradientBackground { get { return "Omen.Button.Gradient.Background"; } }
        public static string ButtonGradientBorder { get { return "Omen.Button.Gradient.Border"; } }
        public static string ButtonGradientDisabledBackground { get { return "Omen.Button.Gradient.Disabled.Background"; } }
        public static string ButtonGradientDisabledBorder { get { return "Omen.Button.Gradient.Disabled.Border"; } }
        public static string ButtonGradientDisabledForeground { get { return "Omen.Button.Gradient.Disabled.Foreground"; } }
        public static string ButtonGradientDisabledOpacity { get { return "Omen.Button.Gradient.Disabled.Opacity"; } }
        /// <summary>
        /// The Focused state carries four parts: Background, Border, FocusBorder and Foreground.
        /// Disabled and Hovered have no FocusBorder, so that part exists only under Activated and
        /// Focused.
        /// </summary>
        public static string ButtonGradientFocusedBackground { get { return "Omen.Button.Gradient.Focused.Background"; } }
        public static string ButtonGradientFocusedBorder { get { return "Omen.Button.Gradient.Focused.Border"; } }
        /// <summary>
        /// FocusBorder is a separate part from Border. For example,
        /// "Omen.Button.Gradient.Focused.Border" and "Omen.Button.Gradient.Focused.FocusBorder"
        /// differ only in their last segment and remain two distinct keys.
        /// </summary>
        public static string ButtonGradientFocusedFocusBorder { get { return "Omen.Button.Gradient.Focused.FocusBorder"; } }
        public static string ButtonGradientFocusedForeground { get { return "Omen.Button.Gradient.Focused.Foreground"; } }
        public static string ButtonGradientForeground { get { return "Omen.Button.Gradient.Foreground"; } }
        public static string ButtonGradientHoveredBackground { get { return "Omen.Button.Gradient.Hovered.Background"; } }
        public static string ButtonGradientHoveredBorder { get { return "Omen.Button.Gradient.Hovered.Border"; } }
        /// <summary>
        /// Hovered has Background, Border and Foreground in this group. The GradientOutline group
        /// adds a Hovered background opacity key that has no counterpart here.
        /// </summary>
        public static string ButtonGradientHoveredForeground { get { return "Omen.Button.Gradient.Hovered.Foreground"; } }

        /// <summary>
        /// "GradientOutline" is a single segment, not "Gradient.Outline". A key built by appending
        /// ".Outline" to the Gradient prefix therefore would not match any string here. This group
        /// has twenty keys against nineteen for Gradient.
        /// </summary>
        public static string ButtonGradientOutlineActivatedBackground { get { return "Omen.Button.GradientOutline.Activated.Background"; } }
        public static string ButtonGradientOutlineActivatedBorder { get { return "Omen.Button.GradientOutline.Activated.Border"; } }
        public static string ButtonGradientOutlineActivatedFocusBorder { get { return "Omen.Button.GradientOutline.Activated.FocusBorder"; } }
        public static string ButtonGradientOutlineActivatedForeground { get { return "Omen.Button.GradientOutline.Activated.Foreground"; } }
        /// <summary>
        /// As in the Gradient group, only Activated and Disabled have an Opacity part. The hovered
        /// background opacity below uses a different layout.
        /// </summary>
        public static string ButtonGradientOutlineActivatedOpacity { get { return "Omen.Button.GradientOutline.Activated.Opacity"; } }
        public static string ButtonGradientOutlineBackground { get { return "Omen.Button.GradientOutline.Background"; } }
        public static string ButtonGradientOutlineBorder { get { return "Omen.Button.GradientOutline.Border"; } }
        public static string ButtonGradientOutlineDisabledBackground { get { return "Omen.Button.GradientOutline.Disabled.Background"; } }
        public static string ButtonGradientOutlineDisabledBorder { get { return "Omen.Button.GradientOutline.Disabled.Border"; } }
        public static string ButtonGradientOutlineDisabledForeground { get { return "Omen.Button.GradientOutline.Disabled.Foreground"; } }
        public static string ButtonGradientOutlineDisabledOpacity { get { return "Omen.Button.GradientOutline.Disabled.Opacity"; } }
        public static string ButtonGradientOutlineFocusedBackground { get { return "Omen.Button.GradientOutline.Focused.Background"; } }
        public static string ButtonGradientOutlineFocusedBorder { get { return "Omen.Button.GradientOutline.Focused.Border"; } }
        public static string ButtonGradientOutlineFocusedFocusBorder { get { return "Omen.Button.GradientOutline.Focused.FocusBorder"; } }
        public static string ButtonGradientOutlineFocusedForeground { get { return "Omen.Button.GradientOutline.Focused.Foreground"; } }
        public static string ButtonGradientOutlineForeground { get { return "Omen.Button.GradientOutline.Foreground"; } }
        public static string ButtonGradientOutlineHoveredBackground { get { return "Omen.Button.GradientOutline.Hovered.Background"; } }
        /// <summary>
        /// This string is the HoveredBackground key plus ".Opacity", which gives six segments. It
        /// is the only six-segment key in the four Button groups. Matching compares the whole
        /// string, so it never collides with "Omen.Button.GradientOutline.Hovered.Background".
        /// </summary>
        public static string ButtonGradientOutlineHoveredBackgroundOpacity { get { return "Omen.Button.GradientOutline.Hovered.Background.Opacity"; } }
        public static string ButtonGradientOutlineHoveredBorder { get { return "Omen.Button.GradientOutline.Hovered.Border"; } }
        public static string ButtonGradientOutlineHoveredForeground { get { return "Omen.Button.GradientOutline.Hovered.Foreground"; } }

        /// <summary>
        /// The Primary group has eighteen keys. It repeats the Gradient layout except that it has
        /// no Activated Opacity key; Disabled is its only state with an Opacity.
        /// </summary>
        public static string ButtonPrimaryActivatedBackground { get { return "Omen.Button.Primary.Activated.Background"; } }
        public static string ButtonPrimaryActivatedBorder { get { return "Omen.Button.Primary.Activated.Border"; } }
        public static string ButtonPrimaryActivatedFocusBorder { get { return "Omen.Button.Primary.Activated.FocusBorder"; } }
        public static string ButtonPrimaryActivatedForeground { get { return "Omen.Button.Primary.Activated.Foreground"; } }
        /// <summary>
        /// Stateless Background, Border and Foreground keys give the resting look. State keys like
        /// "Omen.Button.Primary.Hovered.Background" add one segment between the variant and the
        /// part.
        /// </summary>
        public static string ButtonPrimaryBackground { get { return "Omen.Button.Primary.Background"; } }
        public static string ButtonPrimaryBorder { get { return "Omen.Button.Primary.Border"; } }
        public static string ButtonPrimaryDisabledBackground { get { return "Omen.Button.Primary.Disabled.Background"; } }
        public static string ButtonPrimaryDisabledBorder { get { return "Omen.Button.Primary.Disabled.Border"; } }
        public static string ButtonPrimaryDisabledForeground { get { return "Omen.Button.Primary.Disabled.Foreground"; } }
        /// <summary>
        /// "Omen.Button.Primary.Disabled.Opacity" is the single Opacity key for Primary. Activated,
        /// Focused and Hovered have no Opacity key in this group.
        /// </summary>
        public static string ButtonPrimaryDisabledOpacity { get { return "Omen.Button.Primary.Disabled.Opacity"; } }
        public static string ButtonPrimaryFocusedBackground { get { return "Omen.Button.Primary.Focused.Background"; } }
        public static string ButtonPrimaryFocusedBorder { get { return "Omen.Button.Primary.Focused.Border"; } }
        public static string ButtonPrimaryFocusedFocusBorder { get { return "Omen.Button.Primary.Focused.FocusBorder"; } }
        public static string ButtonPrimaryFocusedForeground { get { return "Omen.Button.Primary.Focused.Foreground"; } }
        public static string ButtonPrimaryForeground { get { return "Omen.Button.Primary.Foreground"; } }
        public static string ButtonPrimaryHoveredBackground { get { return "Omen.Button.Primary.Hovered.Background"; } }
        public static string ButtonPrimaryHoveredBorder { get { return "Omen.Button.Primary.Hovered.Border"; } }
        public static string ButtonPrimaryHoveredForeground { get { return "Omen.Button.Primary.Hovered.Foreground"; } }

        /// <summary>
        /// PrimaryOutline mirrors Primary key for key, eighteen each. The only difference is that
        /// the third segment reads "PrimaryOutline" instead of "Primary". A part added to one of
        /// these groups has no partner in the other until a matching property is written.
        /// </summary>
        public static string ButtonPrimaryOutlineActivatedBackground { get { return "Omen.Button.PrimaryOutline.Activated.Background"; } }
        public static string ButtonPrimaryOutlineActivatedBorder { get { return "Omen.Button.PrimaryOutline.Activated.Border"; } }
        public static string ButtonPrimaryOutlineActivatedFocusBorder { get { return "Omen.Button.PrimaryOutline.Activated.FocusBorder"; } }
        public static string ButtonPrimaryOutlineActivatedForeground { get { return "Omen.Button.PrimaryOutline.Activated.Foreground"; } }
        public static string ButtonPrimaryOutlineBackground { get { return "Omen.Button.PrimaryOutline.Background"; } }
        public static string ButtonPrimaryOutlineBorder { get { return "Omen.Button.PrimaryOutline.Border"; } }
        public static string ButtonPrimaryOutlineDisabledBackground { get { return "Omen.Button.PrimaryOutline.Disabled.Background"; } }
        public static string ButtonPrimaryOutlineDisabledBorder { get { return "Omen.Button.PrimaryOutline.Disabled.Border"; } }
        public static string ButtonPrimaryOutlineDisabledForeground { get { return "Omen.Button.PrimaryOutline.Disabled.Foreground"; } }
        public static string ButtonPrimaryOutlineDisabledOpacity { get { return "Omen.Button.PrimaryOutline.Disabled.Opacity"; } }
        public static string ButtonPrimaryOutlineFocusedBackground { get { return "Omen.Button.PrimaryOutline.Focused.Background"; } }
        public static string ButtonPrimaryOutlineFocusedBorder { get { return "Omen.Button.PrimaryOutline.Focused.Border"; } }
        public static string ButtonPrimaryOutlineFocusedFocusBorder { get { return "Omen.Button.PrimaryOutline.Focused.FocusBorder"; } }
        public static string ButtonPrimaryOutlineFocusedForeground { get { return "Omen.Button.PrimaryOutline.Focused.Foreground"; } }
        public static string ButtonPrimaryOutlineForeground { get { return "Omen.Button.PrimaryOutline.Foreground"; } }
        public static string ButtonPrimaryOutlineHoveredBackground { get { return "Omen.Button.PrimaryOutline.Hovered.Background"; } }
        public static string ButtonPrimaryOutlineHoveredBorder { get { return "Omen.Button.PrimaryOutline.Hovered.Border"; } }
        public static string ButtonPrimaryOutlineHoveredForeground { get { return "Omen.Button.PrimaryOutline.Hovered.Foreground"; } }

        /// <summary>
        /// CheckBox keys spell out a "Normal" state, where Button keys leave the resting state
        /// without a segment. The extra parts Glyph, MarkBackground and MarkBorder appear for every
        /// CheckBox state. This group is listed by state rather than alphabetically.
        /// </summary>
        public static string CheckBoxDefaultNormalBackground { get { return "Omen.CheckBox.Default.Normal.Background"; } }
        public static string CheckBoxDefaultNormalBorder { get { return "Omen.CheckBox.Default.Normal.Border"; } }
        public static string CheckBoxDefaultNormalForeground { get { return "Omen.CheckBox.Default.Normal.Foreground"; } }
        public static string CheckBoxDefaultNormalGlyph { get { return "Omen.CheckBox.Default.Normal.Glyph"; } }
        public static string CheckBoxDefaultNormalMarkBackground { get { return "Omen.CheckBox.Default.Normal.MarkBackground"; } }
        public static string CheckBoxDefaultNormalMarkBorder { get { return "Omen.CheckBox.Default.Normal.MarkBorder"; } }
        public static string CheckBoxDefaultDisabledBackground { get { return "Omen.CheckBox.Default.Disabled.Background"; } }
        public static string CheckBoxDefaultDisabledBorder { get { return "Omen.CheckBox.Default.Disabled.Border"; } }
        public static string CheckBoxDefaultDisabledForeground { get { return "Omen.CheckBox.Default.Disabled.Foreground"; } }
        /// <summary>
        /// Among the CheckBox states, only Disabled has an Opacity key and only Focused has a
        /// FocusBorder key. Normal, Hovered and Pressed carry just the six shared parts.
        /// </summary>
        public static string CheckBoxDefaultDisabledOpacity { get { return "Omen.CheckBox.Default.Disabled.Opacity"; } }
        public static string CheckBoxDefaultDisabledGlyph { get { return "Omen.CheckBox.Default.Disabled.Glyph"; } }
        public static string CheckBoxDefaultDisabledMarkBackground { get { return "Omen.CheckBox.Default.Disabled.MarkBackground"; } }
        public static string CheckBoxDefaultDisabledMarkBorder { get { return "Omen.CheckBox.Default.Disabled.MarkBorder"; } }
        public static string CheckBoxDefaultFocusedBackground { get { return "Omen.CheckBox.Default.Focused.Background"; } }
        public static string CheckBoxDefaultFocusedBorder { get { return "Omen.CheckBox.Default.Focused.Border"; } }
        public static string CheckBoxDefaultFocusedFocusBorder { get { return "Omen.CheckBox.Default.Focused.FocusBorder"; } }
        public static string CheckBoxDefaultFocusedForeground { get { return "Omen.CheckBox.Default.Focused.Foreground"; } }
        /// <summary>
        /// Focused repeats the six shared parts and adds FocusBorder, which gives it seven keys
        /// against six for Normal, Hovered and Pressed.
        /// </summary>
        public static string CheckBoxDefaultFocusedGlyph { get { return "Omen.CheckBox.Default.Focused.Glyph"; } }
        public static string CheckBoxDefaultFocusedMarkBackground { get { return "Omen.CheckBox.Default.Focused.MarkBackground"; } }
        public static string CheckBoxDefaultFocusedMarkBorder { get { return "Omen.CheckBox.Default.Focused.MarkBorder"; } }
        public static string CheckBoxDefaultHoveredBackground { get { return "Omen.CheckBox.Default.Hovered.Background"; } }
        public static string CheckBoxDefaultHoveredBorder { get { return "Omen.CheckBox.Default.Hovered.Border"; } }
        public static string CheckBoxDefaultHoveredForeground { get { return "Omen.CheckBox.Default.Hovered.Foreground"; } }
        public static string CheckBoxDefaultHoveredGlyph { get { return "Omen.CheckBox.Default.Hovered.Glyph"; } }
        public static string CheckBoxDefaultHoveredMarkBackground { get { return "Omen.CheckBox.Default.Hovered.MarkBackground"; } }
        public static string CheckBoxDefaultHoveredMarkBorder { get { return "Omen.CheckBox.Default.Hovered.MarkBorder"; } }
        /// <summary>
        /// The Pressed state appears for CheckBox but not in any Button group above. Code that
        /// borrows a state name from one control's keys may find no counterpart in another's.
        /// </summary>
        public static string CheckBoxDefaultPressedBackground { get { return "Omen.CheckBox.Default.Pressed.Background"; } }
        public static string CheckBoxDefaultPressedBorder { get { return "Omen.CheckBox.Default.Pressed.Border"; } }
        public static string CheckBoxDefaultPressedForeground { get { return "Omen.CheckBox.Default.Pressed.Foreground"; } }
        public static string CheckBoxDefaultPressedGlyph { get { return "Omen.CheckBox.Default.Pressed.Glyph"; } }
        public static string CheckBoxDefaultPressedMarkBackground { get { return "Omen.CheckBox.Default.Pressed.MarkBackground"; } }
        public static string CheckBoxDefaultPressedMarkBorder { get { return "Omen.CheckBox.Default.Pressed.MarkBorder"; } }

        /// <summary>
        /// ChipsButton keys use "BorderBrush" for the part that Button keys call "Border", and
        /// "Hover" where Button keys use "Hovered". Text that fits one control's keys does not
        /// carry over to another's.
        /// </summary>
        public static string ChipsButtonDefaultBackground { get { return "Omen.ChipsButton.Default.Background"; } }
        public static string ChipsButtonDefaultForeground { get { return "Omen.ChipsButton.Default.Foreground"; } }
        public static string ChipsButtonDefaultBorderBrush { get { return "Omen.ChipsButton.Default.BorderBrush"; } }
        /// <summary>
        /// BorderThickness is present only for the plain ChipsButton Default variant. The Outline
        /// variant has no BorderThickness key.
        /// </summary>
        public static string ChipsButtonDefaultBorderThickness { get { return "Omen.ChipsButton.Default.BorderThickness"; } }

        /// <summary>
        /// Hover and Disabled each have a BorderBrush key. Selected has only Background and
        /// Foreground, so a Selected BorderBrush string matches nothing here.
        /// </summary>
        public static string ChipsButtonHoverBackground { get { return "Omen.ChipsButton.Hover.Background"; } }
        public static string ChipsButtonHoverForeground { get { return "Omen.ChipsButton.Hover.Foreground"; } }
        public static string ChipsButtonHoverBorderBrush { get { return "Omen.ChipsButton.Hover.BorderBrush"; } }
        public static string ChipsButtonSelectedBackground { get { return "Omen.ChipsButton.Selected.Background"; } }
        public static string ChipsButtonSelectedForeground { get { return "Omen.ChipsButton.Selected.Foreground"; } }
        public static string ChipsButtonDisabledBackground { get { return "Omen.ChipsButton.Disabled.Background"; } }
        public static string ChipsButtonDisabledForeground { get { return "Omen.ChipsButton.Disabled.Foreground"; } }
        public static string ChipsButtonDisabledBorderBrush { get { return "Omen.ChipsButton.Disabled.BorderBrush"; } }
        /// <summary>
        /// Disabled is the only ChipsButton state with an Opacity key.
        /// </summary>
        public static string ChipsButtonDisabledOpacity { get { return "Omen.ChipsButton.Disabled.Opacity"; } }

        /// <summary>
        /// Shadow keys pair a Background with four numbered colors. Nothing generates these names,
        /// so a fifth color needs its own property returning "Omen.ChipsButton.Shadow.Color5"-style
        /// text.
        /// </summary>
        public static string ChipsButtonShadowBackground { get { return "Omen.ChipsButton.Shadow.Background"; } }
        /// <summary>
        /// The numbers are part of the string. "Omen.ChipsButton.Shadow.Color1" through "Color4"
        /// are four unrelated keys as far as string matching goes.
        /// </summary>
        public static string ChipsButtonShadowColor1 { get { return "Omen.ChipsButton.Shadow.Color1"; } }
        public static string ChipsButtonShadowColor2 { get { return "Omen.ChipsButton.Shadow.Color2"; } }
        public static string ChipsButtonShadowColor3 { get { return "Omen.ChipsButton.Shadow.Color3"; } }
        public static string ChipsButtonShadowColor4 { get { return "Omen.ChipsButton.Shadow.Color4"; } }


        /// <summary>
        /// Here "Outline" is its own segment after "ChipsButton", unlike the Button keys, which
        /// fuse it into "GradientOutline" or "PrimaryOutline". The Outline variant spells "Default"
        /// explicitly for its resting state.
        /// </summary>
        public static string ChipsButtonOutlineDefaultBackground { get { return "Omen.ChipsButton.Outline.Default.Background"; } }
        public static string ChipsButtonOutlineDefaultForeground { get { return "Omen.ChipsButton.Outline.Default.Foreground"; } }
        public static string ChipsButtonOutlineDefaultBorderBrush { get { return "Omen.ChipsButton.Outline.Default.BorderBrush"; } }
        public static string ChipsButtonOutlineHoverBackground { get { return "Omen.ChipsButton.Outline.Hover.Background"; } }
        public static string ChipsButtonOutlineHoverForeground { get { return "Omen.ChipsButton.Outline.Hover.Foreground"; } }
        public static string ChipsButtonOutlineHoverBorderBrush { get { return "Omen.ChipsButton.Outline.Hover.BorderBrush"; } }
        public static string ChipsButtonOutlineSelectedBackground { get { return "Omen.ChipsButton.Outline.Selected.Background"; } }
        public static string ChipsButtonOutlineSelectedForeground { get { return "Omen.ChipsButton.Outline.Selected.Foreground"; } }
        public static string ChipsButtonOutlineDisabledBackground { get { return "Omen.ChipsButton.Outline.Disabled.Background"; } }
        public static string ChipsButtonOutlineDisabledForeground { get { return "Omen.ChipsButton.Outline.Disabled.Foreground"; } }
        public static string ChipsButtonOutlineDisabledBorderBrush { get { return "Omen.ChipsButton.Outline.Disabled.BorderBrush"; } }
        /// <summary>
        /// The Outline Disabled state keeps the same four parts as the plain variant: Background,
        /// Foreground, BorderBrush and Opacity.
        /// </summary>
        public static string ChipsButtonOutlineDisabledOpacity { get { return "Omen.ChipsButton.Outline.Disabled.Opacity"; } }

        /// <summary>
        /// These five Outline Shadow keys repeat the plain Shadow set with an extra "Outline"
        /// segment, for example "Omen.ChipsButton.Outline.Shadow.Color1".
        /// </summary>
        public static string ChipsButtonOutlineShadowBackground { get { return "Omen.ChipsButton.Outline.Shadow.Background"; } }
        public static string ChipsButtonOutlineShadowColor1 { get { return "Omen.ChipsButton.Outline.Shadow.Color1"; } }
        public static string ChipsButtonOutlineShadowColor2 { get { return "Omen.ChipsButton.Outline.Shadow.Color2"; } }
        public static string ChipsButtonOutlineShadowColor3 { get { return "Omen.ChipsButton.Outline.Shadow.Color3"; } }
        public static string ChipsButtonOutlineShadowColor4 { get { return "Omen.ChipsButton.Outline.Shadow.Color4"; } }


        /// <summary>
        /// ChipsItemsControl splits the arrow part into two segments, "Arrow.Foreground". The
        /// property name runs the words together as "ArrowForeground".
        /// </summary>
        public static string ChipsItemsControlDefaultBackground { get { return "Omen.ChipsItemsControl.Default.Background"; } }
        public static string ChipsItemsControlDefaultForeground { get { return "Omen.ChipsItemsControl.Default.Foreground"; } }
        public static string ChipsItemsControlDefaultArrowForeground { get { return "Omen.ChipsItemsControl.Default.Arrow.Foreground"; } }
        public static string ChipsItemsControlHoverBackground { get { return "Omen.ChipsItemsControl.Hover.Background"; } }
        public static string ChipsItemsControlHoverForeground { get { return "Omen.ChipsItemsControl.Hover.Foreground"; } }
        public static string ChipsItemsControlHoverArrowForeground { get { return "Omen.ChipsItemsControl.Hover.Arrow.Foreground"; } }
        public static string ChipsItemsControlPressedBackground { get { return "Omen.ChipsItemsControl.Pressed.Background"; } }
        public static string ChipsItemsControlPressedForeground { get { return "Omen.ChipsItemsControl.Pressed.Foreground"; } }
        public static string ChipsItemsControlPressedArrowForeground { get { return "Omen.ChipsItemsControl.Pressed.Arrow.Foreground"; } }
        /// <summary>
        /// Pressed and Disabled are the two ChipsItemsControl states with an Opacity key. Default
        /// and Hover have none.
        /// </summary>
        public static string ChipsItemsControlPressedOpacity { get { return "Omen.ChipsItemsControl.Pressed.Opacity"; } }

        /// <summary>
        /// Disabled repeats the Background, Foreground and Arrow.Foreground parts and adds Opacity,
        /// which gives it four keys, like Pressed.
        /// </summary>
        public static string ChipsItemsControlDisabledBackground { get { return "Omen.ChipsItemsControl.Disabled.Background"; } }
        public static string ChipsItemsControlDisabledForeground { get { return "Omen.ChipsItemsControl.Disabled.Foreground"; } }
        public static string ChipsItemsControlDisabledArrowForeground { get { return "Omen.ChipsItemsControl.Disabled.Arrow.Foreground"; } }
        public static string ChipsItemsControlDisabledOpacity { get { return "Omen.ChipsItemsControl.Disabled.Opacity"; } }

        /// <summary>
        /// These keys are not split into variants and have only two to four segments.
        /// "Omen.Application.Workspace" has three, and "Omen.Desktop" has two.
        /// </summary>
        public static string ApplicationWorkspace { get { return "Omen.Application.Workspace"; } }
        public static string ControlBackground { get { return "Omen.Control.Background"; } }
        public static string ControlBorder { get { return "Omen.Control.Border"; } }
        /// <summary>
        /// "Omen.Control.Border.Shadow" starts with the full text of the ControlBorder key,
        /// "Omen.Control.Border". They stay separate because a key matches only on the whole
        /// string, not on a prefix.
        /// </summary>
        public static string ControlBorderShadow { get { return "Omen.Control.Border.Shadow"; } }
        public static string ControlForeground { get { return "Omen.Control.Foreground"; } }
        /// <summary>
        /// ControlHotTrack returns "Omen.Control.HotTrack", with no part segment after HotTrack.
        /// </summary>
        public static string ControlHotTrack { get { return "Omen.Control.HotTrack"; } }
        public static string ControlHoverBackground { get { return "Omen.Control.Hover.Background"; } }
        public static string ControlHoverBorder { get { return "Omen.Control.Hover.Border"; } }
        public static string ControlSelectedBackground { get { return "Omen.Control.Selected.Background"; } }
        public static string ControlSelectedForeground { get { return "Omen.Control.Selected.Foreground"; } }
        public static string Desktop { get { return "Omen.Desktop"; } }
        /// <summary>
        /// DisabledForeground returns "Omen.Disabled", with no "Foreground" segment. A string
        /// rebuilt from the property name would not match, so read the property instead.
        /// </summary>
        public static string DisabledForeground { get { return "Omen.Disabled"; } }
        /// <summary>
        /// Menu, MenuBar and MenuItem are three distinct second segments. MenuItemHoverBackground's
        /// key therefore does not start with "Omen.Menu.".
        /// </summary>
        public static string MenuBackground { get { return "Omen.Menu.Background"; } }
        public static string MenuBarBackground { get { return "Omen.MenuBar.Background"; } }
        public static string MenuForeground { get { return "Omen.Menu.Foreground"; } }
        public static string MenuItemHoverBackground { get { return "Omen.MenuItem.Hover.Background"; } }
        /// <summary>
        /// The ScrollBar keys place states inconsistently. Some put the state before the part and
        /// some after it, so each string has to be read as written.
        /// </summary>
        public static string ScrollBarBackground { get { return "Omen.ScrollBar.Background"; } }
        public static string ScrollBarThumbBackground { get { return "Omen.ScrollBar.Thumb.Background"; } }
        /// <summary>
        /// Here the state comes last: "Omen.ScrollBar.Thumb.Background.Hover". Its Pressed sibling
        /// ends in ".Pressed" the same way.
        /// </summary>
        public static string ScrollBarThumbBackgroundHover { get { return "Omen.ScrollBar.Thumb.Background.Hover"; } }
        public static string ScrollBarThumbBackgroundPressed { get { return "Omen.ScrollBar.Thumb.Background.Pressed"; } }

        /// <summary>
        /// ScrollBarHoverBackground returns a key with the segment "IsMouseOver", not "Hover". The
        /// state sits before the part, as in "Omen.ScrollBar.IsMouseOver.Background".
        /// </summary>
        public static string ScrollBarHoverBackground { get { return "Omen.ScrollBar.IsMouseOver.Background"; } }
        public static string ScrollBarPressedBackground { get { return "Omen.ScrollBar.Pressed.Background"; } }
        /// <summary>
        /// The ScrollBarButton properties map to a "RepeatButton" segment, and the "Default" suffix
        /// in this property name has no segment of its own. The key is
        /// "Omen.ScrollBar.RepeatButton.Background".
        /// </summary>
        public static string ScrollBarButtonBackgroundDefault { get { return "Omen.ScrollBar.RepeatButton.Background"; } }
        public static string ScrollBarButtonBackgroundHover { get { return "Omen.ScrollBar.RepeatButton.IsMouseOver.Background"; } }
        public static string ScrollBarButtonBackgroundPressed { get { return "Omen.ScrollBar.RepeatButton.Pressed.Background"; } }
        /// <summary>
        /// ScrollBarBorder is the only ScrollBar key with a Border part, and it has no state
        /// segment.
        /// </summary>
        public static string ScrollBarBorder { get { return "Omen.ScrollBar.Border"; } }

        /// <summary>
        /// The Window keys mix layouts. Active and Inactive border keys put the state after
        /// "Window", while caption keys add a "TitleBar" segment.
        /// </summary>
        public static string WindowActiveBorder { get { return "Omen.Window.Active.Border"; } }
        /// <summary>
        /// The property name WindowActiveCaptionGradient has no "TitleBar", but its key is
        /// "Omen.Window.TitleBar.ActiveCaption.Gradient". The three WindowInactiveCaption
        /// properties below follow the same pattern.
        /// </summary>
        public static string WindowActiveCaptionGradient { get { return "Omen.Window.TitleBar.ActiveCaption.Gradient"; } }
        public static string WindowBackground { get { return "Omen.Window.Background"; } }
        public static string WindowHighlight { get { return "Omen.Window.Highlight"; } }
        public static string WindowBorder { get { return "Omen.Window.Border"; } }
        public static string WindowForeground { get { return "Omen.Window.Foreground"; } }
        public static string WindowInactiveBorder { get { return "Omen.Window.Inactive.Border"; } }
        public static string WindowInactiveCaptionBackground { get { return "Omen.Window.TitleBar.InactiveCaption.Background"; } }
        public static string WindowInactiveCaptionForeground { get { return "Omen.Window.TitleBar.InactiveCaption.Foreground"; } }
        public static string WindowInactiveCaptionGradient { get { return "Omen.Window.TitleBar.InactiveCaption.Gradient"; } }
        /// <summary>
        /// These two property names include "TitleBar", which matches their keys,
        /// "Omen.Window.TitleBar.ActiveCaption.Background" and its Foreground twin.
        /// </summary>
        public static string WindowTitleBarActiveCaptionBackground { get { return "Omen.Window.TitleBar.ActiveCaption.Background"; } }
        public static string WindowTitleBarActiveCaptionForeground { get { return "Omen.Window.TitleBar.ActiveCaption.Foreground"; } }

        /// <summary>
        /// Divider keys come in two variants, Primary and Secondary, each with a Default state and
        /// three numbered colors. That makes six keys in all.
        /// </summary>
        public static string DividerPrimaryDefaultColor1 { get { return "Omen.Divider.Primary.Default.Color1"; } }
        public static string DividerPrimaryDefaultColor2 { get { return "Omen.Divider.Primary.Default.Color2"; } }
        public static string DividerPrimaryDefaultColor3 { get { return "Omen.Divider.Primary.Default.Color3"; } }
        public static string DividerSecondaryDefaultColor1 { get { return "Omen.Divider.Secondary.Default.Color1"; } }
        public static string DividerSecondaryDefaultColor2 { get { return "Omen.Divider.Secondary.Default.Color2"; } }
        public static string DividerSecondaryDefaultColor3 { get { return "Omen.Divider.Secondary.Default.Color3"; } }
        
        /// <summary>
        /// The DropDown group lists keys by state, but not every part exists in every state. Normal
        /// has Border, Foreground and the two Mark parts but no Background, and Focused has a
        /// FocusBorder but no Border.
        /// </summary>
        public static string DropDownDefaultNormalBorder { get { return "Omen.DropDown.Default.Normal.Border"; } }
        public static string DropDownDefaultNormalForeground { get { return "Omen.DropDown.Default.Normal.Foreground"; } }
        public static string DropDownDefaultNormalMarkBackground { get { return "Omen.DropDown.Default.Normal.MarkBackground"; } }
        public static string DropDownDefaultNormalMarkBorder { get { return "Omen.DropDown.Default.Normal.MarkBorder"; } }
        public static string DropDownDefaultDisabledBackground { get { return "Omen.DropDown.Default.Disabled.Background"; } }
        public static string DropDownDefaultDisabledForeground { get { return "Omen.DropDown.Default.Disabled.Foreground"; } }
        public static string DropDownDefaultFocusedBackground { get { return "Omen.DropDown.Default.Focused.Background"; } }
        public static string DropDownDefaultFocusedFocusBorder { get { return "Omen.DropDown.Default.Focused.FocusBorder"; } }
        public static string DropDownDefaultFocusedForeground { get { return "Omen.DropDown.Default.Focused.Foreground"; } }
        /// <summary>
        /// "Arrow.Path" is a two-segment part: "Omen.DropDown.Default.Arrow.Path". It has no state
        /// segment.
        /// </summary>
        public static string DropDownDefaultArrowPath { get { return "Omen.DropDown.Default.Arrow.Path"; } }

        /// <summary>
        /// DropDown uses "Hover" as its state segment, while DropDownItem below uses "Hovered". A
        /// state name cannot be swapped between the two controls.
        /// </summary>
        public static string DropDownDefaultHoverBackground { get { return "Omen.DropDown.Default.Hover.Background"; } }
        public static string DropDownDefaultHoverForeground { get { return "Omen.DropDown.Default.Hover.Foreground"; } }
        /// <summary>
        /// DropDownItem reuses CheckBox's part names (Glyph, MarkBackground, MarkBorder) for its
        /// Normal and Disabled states. It adds a Selected state with Foreground, Background and
        /// Border.
        /// </summary>
        public static string DropDownItemDefaultNormalBackground { get { return "Omen.DropDownItem.Default.Normal.Background"; } }
        public static string DropDownItemDefaultNormalBorder { get { return "Omen.DropDownItem.Default.Normal.Border"; } }
        public static string DropDownItemDefaultNormalForeground { get { return "Omen.DropDownItem.Default.Normal.Foreground"; } }
        public static string DropDownItemDefaultNormalGlyph { get { return "Omen.DropDownItem.Default.Normal.Glyph"; } }
        public static string DropDownItemDefaultNormalMarkBackground { get { return "Omen.DropDownItem.Default.Normal.MarkBackground"; } }
        public static string DropDownItemDefaultNormalMarkBorder { get { return "Omen.DropDownItem.Default.Normal.MarkBorder"; } }
        public static string DropDownItemDefaultDisabledBackground { get { return "Omen.DropDownItem.Default.Disabled.Background"; } }
        public static string DropDownItemDefaultDisabledBorder { get { return "Omen.DropDownItem.Default.Disabled.Border"; } }
        public static string DropDownItemDefaultDisabledForeground { get { return "Omen.DropDownItem.Default.Disabled.Foreground"; } }
        /// <summary>
        /// In DropDownItem, only Disabled has an Opacity key.
        /// </summary>
        public static string DropDownItemDefaultDisabledOpacity { get { return "Omen.DropDownItem.Default.Disabled.Opacity"; } }
        public static string DropDownItemDefaultDisabledGlyph { get { return "Omen.DropDownItem.Default.Disabled.Glyph"; } }
        public static string DropDownItemDefaultDisabledMarkBackground { get { return "Omen.DropDownItem.Default.Disabled.MarkBackground"; } }
        public static string DropDownItemDefaultDisabledMarkBorder { get { return "Omen.DropDownItem.Default.Disabled.MarkBorder"; } }
        public static string DropDownItemDefaultHoveredBackground { get { return "Omen.DropDownItem.Default.Hovered.Background"; } }
        public static string DropDownItemDefaultHoveredBorder { get { return "Omen.DropDownItem.Default.Hovered.Border"; } }
        public static string DropDownItemDefaultHoveredForeground { get { return "Omen.DropDownItem.Default.Hovered.Foreground"; } }
        public static string DropDownItemDefaultSelectedForeground { get { return "Omen.DropDownItem.Default.Selected.Foreground"; } }
        public static string DropDownItemDefaultSelectedBackground { get { return "Omen.DropDownItem.Default.Selected.Background"; } }
        public static string DropDownItemDefaultSelectedBorder { get { return "Omen.DropDownItem.Default.Selected.Border"; } }
        /// <summary>
        /// BorderThickness has no state segment: "Omen.DropDownItem.Default.BorderThickness". It
        /// stands beside the state keys, not under one.
        /// </summary>
        public static string DropDownItemDefaultBorderThickness { get { return "Omen.DropDownItem.Default.BorderThickness"; } }

        /// <summary>
        /// Expander keys mix stateless parts (Background, Border, Foreground) with Disabled and
        /// Focused ones. "Focused" carries only FocusBorder.
        /// </summary>
        public static string ExpanderBackground { get { return "Omen.Expander.Background"; } }
        public static string ExpanderBorder { get { return "Omen.Expander.Border"; } }
        public static string ExpanderDisabledForeground { get { return "Omen.Expander.Disabled.Foreground"; } }
        public static string ExpanderDisabledOpacity { get { return "Omen.Expander.Disabled.Opacity"; } }
        public static string ExpanderFocusedFocusBorder { get { return "Omen.Expander.Focused.FocusBorder"; } }
        public static string ExpanderForeground { get { return "Omen.Expander.Foreground"; } }

        /// <summary>
        /// These six strings have no "Omen." prefix or dots. Each returned text is identical to its
        /// own property name, so "InfographicControlRedZoneColorKey" reads the same as the name.
        /// </summary>
        public static string InfographicControlRedZoneColorKey { get { return "InfographicControlRedZoneColorKey"; } }
        public static string InfographicControlYellowZoneColorKey { get { return "InfographicControlYellowZoneColorKey"; } }
        public static string InfographicControlGreenZoneColorKey { get { return "InfographicControlGreenZoneColorKey"; } }
        public static string InfographicControlDefaultZoneColorKey { get { return "InfographicControlDefaultZoneColorKey"; } }
        public static string InfographicControlInfoIconColorKey { get { return "InfographicControlInfoIconColorKey"; } }
        public static string InfographicControlSliderBackgroundColorKey { get { return "InfographicControlSliderBackgroundColorKey"; } }

        /// <summary>
        /// LinkButton keys spread "Link" and "Button" over two segments and end with the state,
        /// with no part segment. The four keys are "Omen.Link.Button." followed by Default, Hover,
        /// Pressed or Disabled.
        /// </summary>
        public static string LinkButtonDefault { get { return "Omen.Link.Button.Default"; } }
        public static string LinkButtonHover { get { return "Omen.Link.Button.Hover"; } }
        public static string LinkButtonPressed { get { return "Omen.Link.Button.Pressed"; } }
        public static string LinkButtonDisabled { get { return "Omen.Link.Button.Disabled"; } }

        /// <summary>
        /// RadioButton keys all use the "Default" variant. Only the stateless set has a Background;
        /// the Hovered, Pressed, Disabled and Checked states each have just a Foreground.
        /// </summary>
        public static string RadioButtonDefaultForeground { get { return "Omen.RadioButton.Default.Foreground"; } }
        public static string RadioButtonDefaultBackground { get { return "Omen.RadioButton.Default.Background"; } }
        public static string RadioButtonDefaultHoveredForeground { get { return "Omen.RadioButton.Default.Hovered.Foreground"; } }
        public static string RadioButtonDefaultPressedForeground { get { return "Omen.RadioButton.Default.Pressed.Foreground"; } }
        public static string RadioButtonDefaultDisabledForeground { get { return "Omen.RadioButton.Default.Disabled.Foreground"; } }
        public static string RadioButtonDefaultCheckedForeground { get { return "Omen.RadioButton.Default.Checked.Foreground"; } }

        // Slider
        public static string SliderSecondaryBackground { get { return "Omen.Slider.Secondary.Background"; } }
        /// <summary>
        /// The Slider Secondary group uses "BorderBrush" as its border part name, like ChipsButton.
        /// The Primary slider group below uses "Border" instead.
        /// </summary>
        public static string SliderSecondaryBorderBrush { get { return "Omen.Slider.Secondary.BorderBrush"; } }

        /// <summary>
        /// "LeftTopRepeatButton" and, just after, "RightBottomRepeatButton" are single segments,
        /// each with a Background and a BorderBrush key.
        /// </summary>
        public static string SliderSecondaryLeftTopRepeatButtonBackground { get { return "Omen.Slider.Secondary.LeftTopRepeatButton.Background"; } }
        public static string SliderSecondaryLeftTopRepeatButtonBorderBrush { get { return "Omen.Slider.Secondary.LeftTopRepeatButton.BorderBrush"; } }

        public static string SliderSecondaryRightBottomRepeatButtonBackground { get { return "Omen.Slider.Secondary.RightBottomRepeatButton.Background"; } }
        public static string SliderSecondaryRightBottomRepeatButtonBorderBrush { get { return "Omen.Slider.Secondary.RightBottomRepeatButton.BorderBrush"; } }

        /// <summary>
        /// The Secondary thumb has only a Background key, with no border or state variants.
        /// </summary>
        public static string SliderSecondaryThumbBackground { get { return "Omen.Slider.Secondary.Thumb.Background"; } }

        /// <summary>
        /// Indicate is a sub-part with its own Background and BorderBrush:
        /// "Omen.Slider.Secondary.Indicate.Background" and
        /// "Omen.Slider.Secondary.Indicate.BorderBrush".
        /// </summary>
        public static string SliderSecondaryIndicateBackground { get { return "Omen.Slider.Secondary.Indicate.Background"; } }
        public static string SliderSecondaryIndicateBorderBrush { get { return "Omen.Slider.Secondary.Indicate.BorderBrush"; } }

        /// <summary>
        /// The segment "LeftRepeate" appears the same way in the property name and in the key.
        /// Editing either spelling alone would change what string this property returns relative to
        /// its name.
        /// </summary>
        public static string SliderSecondaryIndicateLeftRepeateBackground { get { return "Omen.Slider.Secondary.Indicate.LeftRepeate.Background"; } }

        /// <summary>
        /// The Special variant has four keys: Background, Thumb.Background, and Tick Background and
        /// Foreground. It has no border keys.
        /// </summary>
        public static string SliderSpecialBackground { get { return "Omen.Slider.Special.Background"; } }

        public static string SliderSpecialThumbBackground { get { return "Omen.Slider.Special.Thumb.Background"; } }

        public static string SliderSpecialTickBackground { get { return "Omen.Slider.Special.Tick.Background"; } }
        public static string SliderSpecialTickForeground { get { return "Omen.Slider.Special.Tick.Foreground"; } }

        /// <summary>
        /// The Primary slider keys nest sub-parts under Thumb and Label. For example,
        /// "Omen.Slider.Primary.Thumb.Tooltip.Border" has six segments.
        /// </summary>
        public static string SliderPrimaryBackground { get { return "Omen.Slider.Primary.Background"; } }
        public static string SliderPrimaryThumbBackground { get { return "Omen.Slider.Primary.Thumb.Background"; } }

        public static string SliderPrimaryBorder { get { return "Omen.Slider.Primary.Border"; } }
        public static string SliderPrimaryThumbBorder { get { return "Omen.Slider.Primary.Thumb.Border"; } }
        /// <summary>
        /// "Special" here is a segment inside the Primary variant,
        /// "Omen.Slider.Primary.Thumb.Special.Border". It is not related to the
        /// "Omen.Slider.Special" keys above as far as string matching goes.
        /// </summary>
        public static string SliderPrimaryThumbSpecialBorder { get { return "Omen.Slider.Primary.Thumb.Special.Border"; } }
        public static string SliderPrimaryThumbHoverBackground { get { return "Omen.Slider.Primary.Thumb.Hover.Background"; } }
        /// <summary>
        /// The three Tooltip keys sit under Thumb: Background, Border and Foreground each add a
        /// seventh-level part after "Thumb.Tooltip".
        /// </summary>
        public static string SliderPrimaryThumbTooltipBackground { get { return "Omen.Slider.Primary.Thumb.Tooltip.Background"; } }
        public static string SliderPrimaryThumbTooltipBorder { get { return "Omen.Slider.Primary.Thumb.Tooltip.Border"; } }
        public static string SliderPrimaryThumbTooltipForeground { get { return "Omen.Slider.Primary.Thumb.Tooltip.Foreground"; } }
        public static string SliderPrimaryLabelForeground { get { return "Omen.Slider.Primary.Label.Foreground"; } }
        public static string SliderPrimaryLabelStyleBackground { get { return "Omen.Slider.Primary.LabelStyle.Background"; } }
        /// <summary>
        /// The property name contains "LableStyle" while the returned key contains "LabelStyle". A
        /// text search for one spelling will not find the other, so search by the property name
        /// when tracing uses.
        /// </summary>
        public static string SliderPrimaryLableStyleBorderBrush { get { return "Omen.Slider.Primary.LabelStyle.BorderBrush"; } }

        /// <summary>
        /// TextBox keys add parts that no other control here has: Caret, Selection and
        /// Placeholder.Foreground. They also add an "Errored" state with Border and Foreground.
        /// </summary>
        public static string TextBoxBackground { get { return "Omen.TextBox.Background"; } }
        public static string TextBoxBorder { get { return "Omen.TextBox.Border"; } }
        public static string TextBoxCaret { get { return "Omen.TextBox.Caret"; } }
        public static string TextBoxDisabledBackground { get { return "Omen.TextBox.Disabled.Background"; } }
        public static string TextBoxDisabledBorder { get { return "Omen.TextBox.Disabled.Border"; } }
        public static string TextBoxDisabledForeground { get { return "Omen.TextBox.Disabled.Foreground"; } }
        /// <summary>
        /// In the TextBox group, only Disabled has an Opacity key.
        /// </summary>
        public static string TextBoxDisabledOpacity { get { return "Omen.TextBox.Disabled.Opacity"; } }
        /// <summary>
        /// Errored has only Border and Foreground. It has no Background or Opacity key.
        /// </summary>
        public static string TextBoxErroredBorder { get { return "Omen.TextBox.Errored.Border"; } }
        public static string TextBoxErroredForeground { get { return "Omen.TextBox.Errored.Foreground"; } }
        public static string TextBoxFocusedBackground { get { return "Omen.TextBox.Focused.Background"; } }
        public static string TextBoxFocusedBorder { get { return "Omen.TextBox.Focused.Border"; } }
        public static string TextBoxFocusedForeground { get { return "Omen.TextBox.Focused.Foreground"; } }
        public static string TextBoxHoveredBackground { get { return "Omen.TextBox.Hovered.Background"; } }
        public static string TextBoxHoveredBorder { get { return "Omen.TextBox.Hovered.Border"; } }
        public static string TextBoxHoveredForeground { get { return "Omen.TextBox.Hovered.Foreground"; } }
        public static string TextBoxForeground { get { return "Omen.TextBox.Foreground"; } }
        /// <summary>
        /// "Placeholder.Foreground" is two segments: "Omen.TextBox.Placeholder.Foreground".
        /// </summary>
        public static string TextBoxPlaceholderForeground { get { return "Omen.TextBox.Placeholder.Foreground"; } }
        public static string TextBoxSelection { get { return "Omen.TextBox.Selection"; } }

        /// <summary>
        /// ToggleButton keys put states after the part, as in
        /// "Omen.ToggleButton.Slider.Background.Unchecked.Hovered". This is the reverse of Button's
        /// state-before-part order, and the base "Background" key is the checked, enabled look.
        /// </summary>
        public static string ToggleButtonSliderBackground { get { return "Omen.ToggleButton.Slider.Background"; } }
        public static string ToggleButtonSliderBackgroundUnchecked { get { return "Omen.ToggleButton.Slider.Background.Unchecked"; } }
        public static string ToggleButtonSliderBackgroundDisabled { get { return "Omen.ToggleButton.Slider.Background.Disabled"; } }
        /// <summary>
        /// Two states stack in one key here, Disabled then Unchecked. The reverse order,
        /// "Unchecked.Disabled", matches nothing here.
        /// </summary>
        public static string ToggleButtonSliderBackgroundDisabledUnchecked { get { return "Omen.ToggleButton.Slider.Background.Disabled.Unchecked"; } }
        public static string ToggleButtonSliderBackgroundHovered { get { return "Omen.ToggleButton.Slider.Background.Hovered"; } }
        public static string ToggleButtonSliderBorderBrushHovered { get { return "Omen.ToggleButton.Slider.BorderBrush.Hovered"; } }
        public static string ToggleButtonSliderBackgroundUncheckedHovered { get { return "Omen.ToggleButton.Slider.Background.Unchecked.Hovered"; } }
        public static string ToggleButtonSliderBorderBrushUncheckedHovered { get { return "Omen.ToggleButton.Slider.BorderBrush.Unchecked.Hovered"; } }
        /// <summary>
        /// The property name says "ThumbFill", but the key has no "Fill":
        /// "Omen.ToggleButton.Slider.Thumb.Unchecked.Hovered". The other ThumbFill properties below
        /// follow the same pattern.
        /// </summary>
        public static string ToggleButtonSliderThumbFillUncheckedHovered { get { return "Omen.ToggleButton.Slider.Thumb.Unchecked.Hovered"; } }
        public static string ToggleButtonSliderBorderBrush { get { return "Omen.ToggleButton.Slider.BorderBrush"; } }
        public static string ToggleButtonSliderBorderBrushUnchecked { get { return "Omen.ToggleButton.Slider.BorderBrush.Unchecked"; } }
        /// <summary>
        /// Thumb keys spell out "Enabled", unlike the Background keys, whose enabled form has no
        /// state segment.
        /// </summary>
        public static string ToggleButtonSliderThumbFillEnabled { get { return "Omen.ToggleButton.Slider.Thumb.Enabled"; } }
        public static string ToggleButtonSliderThumbFillEnabledUnchecked { get { return "Omen.ToggleButton.Slider.Thumb.Enabled.Unchecked"; } }
        public static string ToggleButtonSliderThumbFillDisabled { get { return "Omen.ToggleButton.Slider.Thumb.Disabled"; } }
        public static string ToggleButtonSliderThumbFillDisabledUnchecked { get { return "Omen.ToggleButton.Slider.Thumb.Disabled.Unchecked"; } }
        /// <summary>
        /// This property has no "Thumb" in its name, yet its key sits under "Slider.Thumb", as in
        /// "Omen.ToggleButton.Slider.Thumb.Disabled.BorderBrush". By contrast,
        /// ToggleButtonSliderBorderBrush returns "Omen.ToggleButton.Slider.BorderBrush". The
        /// Unchecked variant on the next line does the same.
        /// </summary>
        public static string ToggleButtonSliderBorderBrushDisabled { get { return "Omen.ToggleButton.Slider.Thumb.Disabled.BorderBrush"; } }
        public static string ToggleButtonSliderBorderBrushDisabledUnchecked { get { return "Omen.ToggleButton.Slider.Thumb.Disabled.Unchecked.BorderBrush"; } }
        /// <summary>
        /// Text keys have only the Enabled and Disabled states. There is no checked or hovered Text
        /// key.
        /// </summary>
        public static string ToggleButtonTextEnabled { get { return "Omen.ToggleButton.Text.Enabled"; } }
        public static string ToggleButtonTextDisabled { get { return "Omen.ToggleButton.Text.Disabled"; } }
        /// <summary>
        /// This key puts the part before the state: "Omen.ToggleButton.Border.Focused". Its name
        /// differs from ToggleButtonSliderBorderBrush's "Slider.BorderBrush" key.
        /// </summary>
        public static string ToggleButtonFocusedBorder { get { return "Omen.ToggleButton.Border.Focused"; } }

        /// <summary>
        /// The key segment is "Toolbar" with a lowercase b, while the property says "ToolBar". .NET
        /// string equality is case-sensitive by default, so "Omen.ToolBar..." would not match.
        /// </summary>
        public static string ToolBarButtonBorderBrushDefault { get { return "Omen.Toolbar.Button.BorderBrush.Default"; } }
        public static string ToolBarButtonBorderBrushDisabled { get { return "Omen.Toolbar.Button.BorderBrush.Disabled"; } }
        /// <summary>
        /// The property name includes "Border", but the key is
        /// "Omen.Toolbar.Button.Background.Disabled", which has no Border segment.
        /// </summary>
        public static string ToolBarButtonBorderBackgroundDisabled { get { return "Omen.Toolbar.Button.Background.Disabled"; } }
        public static string ToolBarButtonIconColorDisabled { get { return "Omen.Toolbar.Button.IconColor.Disabled"; } }
        /// <summary>
        /// "Small" is a segment between Button and IconColor, so the small icon keys are separate
        /// from the unsized "Omen.Toolbar.Button.IconColor.Disabled".
        /// </summary>
        public static string ToolBarButtonSmallIconColorDefault { get { return "Omen.Toolbar.Button.Small.IconColor.Default"; } }
        public static string ToolBarButtonSmallIconColorHover { get { return "Omen.Toolbar.Button.Small.IconColor.Hover"; } }
        
        /// <summary>
        /// ToolTip keys have three parts and no state segment: Foreground, Background and
        /// BorderBrush.
        /// </summary>
        public static string ToolTipForeground { get { return "Omen.ToolTip.Foreground"; } }
        public static string ToolTipBackground { get { return "Omen.ToolTip.Background"; } }
        public static string ToolTipBorderBrush { get { return "Omen.ToolTip.BorderBrush"; } }
    }
}
