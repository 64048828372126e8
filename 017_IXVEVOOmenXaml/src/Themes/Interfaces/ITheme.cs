using IXVEVO.Omen.Xaml.Themes.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// The brushes and control themes that are written into the theme resources when a theme is applied.
    /// </summary>
    public interface ITheme
    {
        Brush ActiveBorder { get; }

        Brush ActiveCaption { get; }

        Brush ActiveCaptionText { get; }

        Brush AppWorkspace { get; }

        ThemeButton ButtonGradient { get; }

        ThemeButton ButtonGradientOutline { get; }

        ThemeButton ButtonPrimary { get; }

        ThemeButton ButtonPrimaryOutline { get; }

        ThemeRadioButton RadioButtonDefault { get; }

        ThemeCheckBox CheckBoxDefault { get; }

        ThemeDropDown DropDownDefault { get; }

        ThemeDropDownItem DropDownItemDefault { get; }

        Brush Control { get; }

        Brush ControlDark { get; }

        Brush ControlDarkDark { get; }

        Brush ControlLight { get; }

        Brush ControlLightLight { get; }

        Brush ControlText { get; }

        Brush Desktop { get; }

        Brush DisabledText { get; }

        ThemeExpander Expander { get; }

        Brush GradientActiveCaption { get; }

        Brush GradientInactiveCaption { get; }

        Brush Highlight { get; }

        Brush HighlightText { get; }

        Brush HotTrack { get; }

        Brush InactiveBorder { get; }

        Brush InactiveCaption { get; }

        Brush InactiveCaptionText { get; }

        Brush Menu { get; }

        Brush MenuBar { get; }

        Brush MenuHighlight { get; }

        Brush MenuText { get; }

        ThemeTextBox TextBox { get; }

        ThemeScrollBar ScrollBar { get; }

        Brush WindowBackground { get; }

        Brush WindowBorder { get; }

        Brush WindowForeground { get; }

        ThemeToggleButton ToggleButton { get; }

        ThemeToolTip ToolTip { get; }

        ThemeChipsButton ChipsButton { get; }

        ThemeChipsButton ChipsButtonOutline { get; }

        ThemeChipsItemsControl ChipsItemsControl { get; }

        ThemeDivider DividerPrimary { get; }

        ThemeDivider DividerSecondary { get; }

        ThemeSlider SliderPrimary { get; }

        ThemeSlider SliderSecondary { get; }

        ThemeSlider SliderSpecial { get; }

        ThemeSlider SliderSecondaryIndicate { get; }

        ThemeToolbarButton ToolbarButton { get; }

        ThemeLinkButton LinkButton { get; }

        ThemeInfographicControl InfographicControl { get; }
    }
}
