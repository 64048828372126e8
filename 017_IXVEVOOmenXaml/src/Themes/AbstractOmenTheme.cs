/*
 * Declares the contract that every concrete theme fills in: one read-only property for each system
 * color, each app-level color and each control style. Each property returns either a WPF Brush or
 * a Theme* settings object from the Controls namespace. Every member except the three Window*
 * properties is abstract, so a derived theme does not compile until it supplies each one. The
 * window brushes instead have virtual defaults that forward to the primary brushes, so a theme
 * sets its window look through PrimaryBackground, PrimaryBorder and PrimaryForeground unless it
 * overrides the Window* members too.
 */
using IXVEVO.Omen.Xaml.Themes.Controls;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes
{
    /// <summary>
    /// Being abstract, it is never created directly; concrete themes derive from it and satisfy
    /// ITheme through these members.
    /// </summary>
    internal abstract class AbstractOmenTheme : Interfaces.ITheme
    {
        #region ITheme

        public abstract Brush ActiveBorder { get; }

        public abstract Brush ActiveCaption { get; }

        public abstract Brush ActiveCaptionText { get; }

        public abstract Brush AppWorkspace { get; }

        public abstract ThemeButton ButtonGradient { get; }

        public abstract ThemeButton ButtonGradientOutline { get; }

        public abstract ThemeButton ButtonPrimary { get; }

        public abstract ThemeButton ButtonPrimaryOutline { get; }

        public abstract ThemeCheckBox CheckBoxDefault { get; }

        public abstract ThemeDropDown DropDownDefault { get; }

        public abstract ThemeDropDownItem DropDownItemDefault { get; }

        public abstract ThemeRadioButton RadioButtonDefault { get; }

        public abstract Brush Control { get; }

        public abstract Brush ControlDark { get; }

        public abstract Brush ControlDarkDark { get; }

        public abstract Brush ControlLight { get; }

        public abstract Brush ControlLightLight { get; }

        public abstract Brush ControlText { get; }

        public abstract Brush Desktop { get; }

        public abstract Brush DisabledText { get; }

        public abstract ThemeExpander Expander { get; }

        public abstract Brush GradientActiveCaption { get; }

        public abstract Brush GradientInactiveCaption { get; }

        public abstract Brush Highlight { get; }

        public abstract Brush HighlightText { get; }

        public abstract Brush HotTrack { get; }

        public abstract Brush InactiveBorder { get; }

        public abstract Brush InactiveCaption { get; }

        public abstract Brush InactiveCaptionText { get; }

        public abstract Brush Info { get; }

        public abstract Brush InfoText { get; }

        public abstract Brush Menu { get; }

        public abstract Brush MenuBar { get; }

        public abstract Brush MenuHighlight { get; }

        public abstract Brush MenuText { get; }

        public abstract Brush PrimaryBackground { get; }

        public abstract Brush PrimaryBorder { get; }

        public abstract Brush PrimaryForeground { get; }

        public abstract ThemeTextBox TextBox { get; }

        public abstract ThemeScrollBar ScrollBar { get; }

        public abstract ThemeToggleButton ToggleButton { get; }

        public abstract ThemeToolTip ToolTip { get; }

        public abstract ThemeChipsButton ChipsButton { get; }

        public abstract ThemeChipsButton ChipsButtonOutline { get; }

        public abstract ThemeChipsItemsControl ChipsItemsControl { get; }

        /// <summary>
        /// Primary and secondary dividers are distinct slots, so a theme can style them separately;
        /// OmenTheme leaves the primary one as constructed and recolors only the secondary.
        /// </summary>
        public abstract ThemeDivider DividerPrimary { get; }

        public abstract ThemeDivider DividerSecondary { get; }

        /// <summary>
        /// WindowBackground reads PrimaryBackground on every access, so in OmenTheme, which does
        /// not override it, a window background is GreyBlackest.
        /// </summary>
        public virtual Brush WindowBackground => PrimaryBackground;

        public virtual Brush WindowBorder => PrimaryBorder;

        public virtual Brush WindowForeground => PrimaryForeground;

        public abstract ThemeSlider SliderPrimary { get; }

        public abstract ThemeSlider SliderSecondary { get; }

        public abstract ThemeSlider SliderSpecial { get; }

        public abstract ThemeSlider SliderSecondaryIndicate { get; }

        public abstract ThemeToolbarButton ToolbarButton { get; }

        public abstract ThemeLinkButton LinkButton { get; }

        public abstract ThemeInfographicControl InfographicControl { get; }

        #endregion
    }
}
