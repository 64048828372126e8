/*
 * Builds a high-contrast theme whose every brush comes from one AbstractThemeSource passed in by a
 * subclass. System-colour properties forward to that source on each read. The control themes are
 * created once in the constructor, each from the same source. Several of them then override chosen
 * brushes with WindowText, Highlight, Window, DisabledText or Transparent to keep strong contrast.
 * Because the constructor is private protected, only derived classes in this assembly can create a
 * theme.
 */
using IXVEVO.Omen.Xaml.Themes.Controls;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes
{
    /// <summary>
    /// Members either forward to source brushes or return control theme objects built once in the
    /// constructor.
    /// </summary>
    public abstract class AbstractHighContrastTheme : ITheme
    {
        /// <summary>
        /// Kept so the forwarding properties can read brushes from it later.
        /// </summary>
        private readonly AbstractThemeSource _themeSource;

        /// <summary>
        /// All control themes are built here, so the source must be ready before any derived
        /// constructor body runs.
        /// </summary>
        private protected AbstractHighContrastTheme(AbstractThemeSource themeSource)
        {
            _themeSource = themeSource;

            // Controls built without an initializer keep whatever brushes their own constructor
            // takes from the source.
            ButtonPrimary = new ThemeButton(_themeSource);
            // Outline buttons draw every border state in WindowText. On hover they invert to a
            // HighlightText background with a Highlight border and text.
            ButtonPrimaryOutline = new ThemeButton(_themeSource)
            { 
                ActivatedFocusBorder = _themeSource.WindowText,
                Border = _themeSource.WindowText,
                FocusedBorder = _themeSource.WindowText,
                FocusedFocusBorder = _themeSource.WindowText,
                HoveredBackground = _themeSource.HighlightText,
                HoveredBorder = _themeSource.Highlight,
                HoveredForeground = _themeSource.Highlight
            };
            RadioButtonDefault = new ThemeRadioButton(_themeSource);
            CheckBoxDefault = new ThemeCheckBox(_themeSource);
            DropDownDefault = new ThemeDropDown(_themeSource);
            DropDownItemDefault = new ThemeDropDownItem(_themeSource);
            Expander = new ThemeExpander(_themeSource);
            TextBox = new ThemeTextBox(_themeSource);
            ToggleButton = new ThemeToggleButton(_themeSource);
            ToolTip = new ThemeToolTip(_themeSource);
            // The thumb is WindowText at rest and Highlight on hover or press. The button
            // backgrounds stay Window in every state, so only the thumb signals interaction.
            ScrollBar = new ThemeScrollBar(_themeSource)
            {
                ScrollBarThumbBackgroundDefault = _themeSource.WindowText,
                ScrollBarThumbBackgroundHover = _themeSource.Highlight,
                ScrollBarThumbBackgroundPressed = _themeSource.Highlight,
                BackgroundPressed = _themeSource.Window,
                ScrollBarButtonBackgroundDefault = _themeSource.Window,
                ScrollBarButtonBackgroundHover = _themeSource.Window,
                ScrollBarButtonBackgroundPressed = _themeSource.Window,
            };
            // WindowText marks normal borders and Highlight marks hover and arrow hover or press.
            // DisabledText covers every disabled state.
            ChipsItemsControl = new ThemeChipsItemsControl(_themeSource)
            {
                Border = _themeSource.WindowText,
                HoveredBorder = _themeSource.Highlight,
                HoveredForeground = _themeSource.Highlight,
                DisabledForeground = _themeSource.DisabledText,
                DisabledBorder = _themeSource.DisabledText,
                ArrowHoverForeground = _themeSource.Highlight,
                ArrowPressedForeground = _themeSource.Highlight,
                ArrowDisabledForeground = _themeSource.DisabledText
            };
            // Matches the outline variant below except that it forces a transparent hover
            // background. The outline variant leaves HoveredBackground at the control default.
            ChipsButton = new ThemeChipsButton(_themeSource)
            {
                Border = _themeSource.WindowText,
                HoveredBorder = _themeSource.Highlight,
                HoveredBackground = Brushes.Transparent,
                HoveredForeground = _themeSource.Highlight,
                DisabledForeground = _themeSource.DisabledText,
                DisabledBorder = _themeSource.DisabledText
            };
            ChipsButtonOutline = new ThemeChipsButton(_themeSource)
            {
                Border = _themeSource.WindowText,
                HoveredBorder = _themeSource.Highlight,
                HoveredForeground = _themeSource.Highlight,
                DisabledForeground = _themeSource.DisabledText,
                DisabledBorder = _themeSource.DisabledText
            };
            // Primary and secondary dividers are constructed identically here.
            DividerPrimary = new ThemeDivider(_themeSource);
            DividerSecondary = new ThemeDivider(_themeSource);
            // Window track with a WindowText border and a Highlight thumb. The Window thumb border
            // separates the thumb from the track, and labels use the same window colours.
            SliderPrimary = new ThemeSlider(_themeSource)
            {
                Background = _themeSource.Window,
                Border = _themeSource.WindowText,
                ThumbBackground = _themeSource.Highlight,
                ThumbBorderBrush = _themeSource.Window,
                ThumbHoverBackground = _themeSource.Highlight,
                ThumbSpecialBorderBrush = _themeSource.Highlight,
                LabelForeground = _themeSource.WindowText,
                LabelStyleBackground = _themeSource.Window,
                LabelStyleBorderBrush = _themeSource.WindowText
            };
            // The track before the thumb is filled and outlined in Highlight. The track after it
            // is transparent with a WindowText border, so the two sides of the thumb stay
            // distinguishable without colour shades.
            SliderSecondary = new ThemeSlider(_themeSource)
            {
                LeftTopRepeatButtonBackground = _themeSource.Highlight,
                RightBottomRepeatButtonBackground = Brushes.Transparent,
                LeftTopRepeatButtonBorderBrush = _themeSource.Highlight,
                RightBottomRepeatButtonBorderBrush = _themeSource.WindowText,
                ThumbBackground = _themeSource.WindowText
            };

            // Ticks are drawn in Highlight so they stand out from the WindowText thumb and
            // foreground.
            SliderSpecial = new ThemeSlider(_themeSource)
            {
                Background = _themeSource.Window,
                ThumbBackground = _themeSource.WindowText,
                Foreground = _themeSource.WindowText,
                TickBackground = _themeSource.Highlight
            };

            // Only the filled side and the border are set. A transparent background lets the
            // parent show through the rest.
            SliderSecondaryIndicate = new ThemeSlider(_themeSource)
            {
                LeftTopRepeatButtonBackground = _themeSource.Highlight,
                Background = Brushes.Transparent,
                Border = _themeSource.WindowText
            };

            ToolbarButton = new ThemeToolbarButton(_themeSource);
            LinkButton = new ThemeLinkButton(_themeSource);
            InfographicControl = new ThemeInfographicControl(_themeSource);
        }

        /// <summary>
        /// Each forwarding property reads the source at call time rather than caching a brush.
        /// </summary>
        public Brush ActiveBorder => _themeSource.ActiveBorder;

        public Brush ActiveCaption => _themeSource.ActiveCaption;

        public Brush ActiveCaptionText => _themeSource.ActiveBorder;

        public Brush AppWorkspace => _themeSource.AppWorkspace;

        /// <summary>
        /// The gradient buttons return the same objects as the primary buttons, so a change made
        /// through one is seen through the other.
        /// </summary>
        public ThemeButton ButtonGradient => ButtonPrimary;
        public ThemeButton ButtonGradientOutline => ButtonPrimaryOutline;
        public ThemeButton ButtonPrimary { get; }
        public ThemeButton ButtonPrimaryOutline { get; }
        public ThemeRadioButton RadioButtonDefault { get; }
        public ThemeCheckBox CheckBoxDefault { get; }

        public ThemeDropDown DropDownDefault { get; }

        public ThemeDropDownItem DropDownItemDefault { get; }

        public Brush Control => _themeSource.Control;

        public Brush ControlDark => _themeSource.ControlDark;
        public Brush ControlDarkDark => _themeSource.ControlDarkDark;
        public Brush ControlLight => _themeSource.ControlLight;
        public Brush ControlLightLight => _themeSource.ControlLightLight;

        public Brush ControlText => _themeSource.ControlText;

        public Brush Desktop => _themeSource.Desktop;

        public Brush DisabledText => _themeSource.DisabledText;

        public ThemeExpander Expander { get; }

        public Brush GradientActiveCaption => _themeSource.GradientActiveCaption;

        public Brush GradientInactiveCaption => _themeSource.GradientInactiveCaption;

        public Brush Highlight => _themeSource.Highlight;

        public Brush HighlightText => _themeSource.HighlightText;

        public Brush HotTrack => _themeSource.HotTrack;

        public Brush InactiveBorder => _themeSource.InactiveBorder;

        public Brush InactiveCaption => _themeSource.InactiveCaption;

        public Brush InactiveCaptionText => _themeSource.InactiveCaptionText;

        public Brush Info => _themeSource.Info;

        public Brush InfoText => _themeSource.InfoText;

        public Brush Menu => _themeSource.Menu;

        public Brush MenuBar => _themeSource.MenuBar;

        public Brush MenuHighlight => _themeSource.MenuHighlight;

        public Brush MenuText => _themeSource.MenuText;

        public ThemeTextBox TextBox { get; }

        public ThemeScrollBar ScrollBar { get; }

        /// <summary>
        /// Window is the background, and WindowText serves as both border and foreground.
        /// </summary>
        public Brush WindowBackground => _themeSource.Window;

        public Brush WindowBorder => _themeSource.WindowText;

        public Brush WindowForeground => _themeSource.WindowText;

        public ThemeToggleButton ToggleButton { get; }

        public ThemeToolTip ToolTip { get; }

        public ThemeChipsButton ChipsButton { get; }

        public ThemeChipsButton ChipsButtonOutline { get; }

        public ThemeChipsItemsControl ChipsItemsControl { get; }

        public ThemeDivider DividerPrimary { get; }

        public ThemeDivider DividerSecondary { get; }

        public ThemeSlider SliderPrimary { get; }

        public ThemeSlider SliderSecondary { get; }

        public ThemeSlider SliderSpecial { get; }

        public ThemeSlider SliderSecondaryIndicate { get; }

        public ThemeToolbarButton ToolbarButton { get; }

        public ThemeLinkButton LinkButton { get; }

        public ThemeInfographicControl InfographicControl { get; }
    }
}
