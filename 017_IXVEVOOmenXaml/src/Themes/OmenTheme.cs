/*
 * Supplies a dark theme with concrete values for every member of the abstract base. Each
 * system-color slot returns Transparent, and the three primary colors come from the app's own
 * brush set. Control styles are Theme* objects built with a null argument and then given per-state
 * brushes for normal, hovered, focused, activated and disabled through object initializers. Most
 * styles are get-only auto properties, created once per theme instance and returned as the same
 * object on every read. ToolbarButton, LinkButton and InfographicControl instead build a fresh
 * object on each access.
 */
using IXVEVO.Omen.Xaml.Themes.Controls;
using System.Windows;
using System.Windows.Media;
using OmenBrushes = IXVEVO.Omen.Xaml.Media.Brushes;

namespace IXVEVO.Omen.Xaml.Themes
{
    /// <summary>
    /// Sealed, so no subclass can override these values.
    /// </summary>
    internal sealed class OmenTheme : AbstractOmenTheme
    {
        #region ISystemColors

        /// <summary>
        /// Each system-color slot returns the shared Transparent brush, so these slots contribute
        /// no visible color in this theme.
        /// </summary>
        public override Brush ActiveBorder => Brushes.Transparent;

        public override Brush ActiveCaption => Brushes.Transparent;

        public override Brush ActiveCaptionText => Brushes.Transparent;

        public override Brush AppWorkspace => Brushes.Transparent;

        public override Brush DisabledText => Brushes.Transparent;

        public override Brush GradientActiveCaption => Brushes.Transparent;

        public override Brush GradientInactiveCaption => Brushes.Transparent;

        public override Brush Highlight => Brushes.Transparent;

        public override Brush HighlightText => Brushes.Transparent;

        public override Brush HotTrack => Brushes.Transparent;

        public override Brush InactiveBorder => Brushes.Transparent;

        public override Brush InactiveCaption => Brushes.Transparent;

        public override Brush InactiveCaptionText => Brushes.Transparent;

        public override Brush Info => Brushes.Transparent;

        public override Brush InfoText => Brushes.Transparent;

        public override Brush Menu => Brushes.Transparent;

        public override Brush MenuBar => Brushes.Transparent;

        public override Brush MenuHighlight => Brushes.Transparent;

        public override Brush MenuText => Brushes.Transparent;

        public override Brush Control => Brushes.Transparent;

        public override Brush ControlDark => Brushes.Transparent;

        public override Brush ControlDarkDark => Brushes.Transparent;

        public override Brush ControlLight => Brushes.Transparent;

        public override Brush ControlLightLight => Brushes.Transparent;

        public override Brush ControlText => Brushes.Transparent;

        public override Brush Desktop => Brushes.Transparent;

        #endregion

        #region IOmenColors

        /// <summary>
        /// These three feed the base class's Window* defaults, so windows get a GreyBlackest
        /// background, a GreyDark border and White text.
        /// </summary>
        public override Brush PrimaryBackground => OmenBrushes.GreyBlackest;

        public override Brush PrimaryBorder => OmenBrushes.GreyDark;

        public override Brush PrimaryForeground => Brushes.White;
        #endregion

        /// <summary>
        /// Expression-bodied: each read constructs a new object, so a change made to a returned
        /// instance is not seen on the next read, unlike the initialized properties below.
        /// </summary>
        public override ThemeToolbarButton ToolbarButton => new ThemeToolbarButton(null);

        public override ThemeLinkButton LinkButton => new ThemeLinkButton(null);

        public override ThemeInfographicControl InfographicControl => new ThemeInfographicControl(null);

        /// <summary>
        /// The resting, focused and disabled states share PinkRedGoldGradient. Hover switches to
        /// the light variant, and activation switches to the dark variant at 0.7 opacity. Text
        /// stays White in every state, and no Border is set, unlike in the outline variant.
        /// </summary>
        public override ThemeButton ButtonGradient { get; } = new ThemeButton(null)
        {
            ActivatedBackground = OmenBrushes.PinkRedGoldDarkGradient,
            ActivatedFocusBorder = OmenBrushes.PinkRedGoldDarkGradient,
            ActivatedForeground =Brushes.White,
            ActivatedOpacity = 0.7,
            Background = OmenBrushes.PinkRedGoldGradient,
            DisabledBackground = OmenBrushes.PinkRedGoldGradient,
            DisabledForeground = Brushes.White,
            FocusedBackground = OmenBrushes.PinkRedGoldGradient,
            FocusedFocusBorder = OmenBrushes.PinkRedGoldGradient,
            FocusedForeground = Brushes.White,
            Foreground = Brushes.White,
            HoveredBackground = OmenBrushes.PinkRedGoldLightGradient,
            HoveredForeground = Brushes.White
        };

        /// <summary>
        /// This is the outline counterpart of ButtonGradient: the fill is transparent and the
        /// border carries the gradient in each state. On hover the fill becomes the gradient at
        /// HoveredBackgroundOpacity 0.2.
        /// </summary>
        public override ThemeButton ButtonGradientOutline { get; } = new ThemeButton(null)
        {
            ActivatedBackground = Brushes.Transparent,
            ActivatedBorder = OmenBrushes.PinkRedGoldDarkGradient,
            ActivatedFocusBorder = OmenBrushes.PinkRedGoldDarkGradient,
            ActivatedForeground = Brushes.White,
            ActivatedOpacity = 0.7,
            Background = Brushes.Transparent,
            Border = OmenBrushes.PinkRedGoldGradient,
            DisabledBackground = Brushes.Transparent,
            DisabledBorder = OmenBrushes.PinkRedGoldGradient,
            DisabledForeground =Brushes.White,
            FocusedBackground = Brushes.Transparent,
            FocusedBorder = OmenBrushes.PinkRedGoldGradient,
            FocusedFocusBorder = OmenBrushes.PinkRedGoldGradient,
            FocusedForeground = Brushes.White,
            Foreground = Brushes.White,
            HoveredBackground = OmenBrushes.PinkRedGoldGradient,
            HoveredBackgroundOpacity = 0.2,
            HoveredBorder = OmenBrushes.PinkRedGoldGradient,
            HoveredForeground = Brushes.White
        };

        /// <summary>
        /// Left in its constructed state, so the primary button uses whatever ThemeButton(null)
        /// yields.
        /// </summary>
        public override ThemeButton ButtonPrimary { get; } = new(null);

        /// <summary>
        /// The fill is transparent in every state. At rest the border and text are GreyWhite; they
        /// become White on hover and GreyLightest when activated. When disabled, the button keeps
        /// the GreyWhite border but uses White text.
        /// </summary>
        public override ThemeButton ButtonPrimaryOutline { get; } = new ThemeButton(null)
        {
            ActivatedBackground = Brushes.Transparent,
            ActivatedBorder = OmenBrushes.GreyLightest,
            ActivatedFocusBorder = OmenBrushes.GreyLightest,
            ActivatedForeground = OmenBrushes.GreyLightest,
            Background = Brushes.Transparent,
            Border = OmenBrushes.GreyWhite,
            DisabledBackground = Brushes.Transparent,
            DisabledBorder = OmenBrushes.GreyWhite,
            DisabledForeground = Brushes.White,
            FocusedBackground = Brushes.Transparent,
            FocusedBorder = OmenBrushes.GreyWhite,
            FocusedForeground = OmenBrushes.GreyWhite,
            Foreground = OmenBrushes.GreyWhite,
            HoveredBackground = Brushes.Transparent,
            HoveredBorder = Brushes.White,
            HoveredForeground = Brushes.White
        };

        /// <summary>
        /// This style and the next several take no initializer, so each one carries only what its
        /// constructor sets from the null argument.
        /// </summary>
        public override ThemeRadioButton RadioButtonDefault { get; } = new(null);

        public override ThemeExpander Expander { get; } = new(null);

        public override ThemeTextBox TextBox { get; } = new(null);

        public override ThemeCheckBox CheckBoxDefault { get; } = new(null);

        public override ThemeDropDown DropDownDefault { get; } = new(null);

        public override ThemeDropDownItem DropDownItemDefault { get; } = new(null);

        public override ThemeToggleButton ToggleButton { get; } = new(null);

        public override ThemeToolTip ToolTip { get; } = new(null);

        public override ThemeScrollBar ScrollBar { get; } = new(null);

        /// <summary>
        /// At rest the text is GreyWhite on GreyBlackest, and activation inverts this to
        /// GreyBlackest on GreyWhitest. The scroll arrows have their own foregrounds, with White
        /// for hover, pressed and disabled.
        /// </summary>
        public override ThemeChipsItemsControl ChipsItemsControl { get; } = new(null)
        {
            Foreground = OmenBrushes.GreyWhite,
            Background = OmenBrushes.GreyBlackest,
            HoveredBackground = OmenBrushes.GreyDark,
            HoveredForeground = Brushes.White,
            ActivatedBackground = OmenBrushes.GreyWhitest,
            ActivatedForeground = OmenBrushes.GreyBlackest,
            DisabledBackground = OmenBrushes.GreyDarker,
            DisabledForeground = OmenBrushes.GreyLightest,
            ArrowForeground = OmenBrushes.GreyWhite,
            ArrowHoverForeground = Brushes.White,
            ArrowPressedForeground = Brushes.White,
            ArrowDisabledForeground = Brushes.White
        };

        /// <summary>
        /// The chip body and shadow are GreyDarker, turning GreyDark on hover. The disabled state
        /// reuses the activated colors, so it differs from an activated chip only by its
        /// DisabledOpacity of 0.3.
        /// </summary>
        public override ThemeChipsButton ChipsButton { get; } = new(null)
        {
            ShadowBackground = OmenBrushes.GreyDarker,
            Background = OmenBrushes.GreyDarker,
            Foreground = OmenBrushes.GreyLightest,
            HoveredBackground = OmenBrushes.GreyDark,
            HoveredForeground = Brushes.White,
            ActivatedBackground = OmenBrushes.GreyWhitest,
            ActivatedForeground = OmenBrushes.GreyBlackest,
            DisabledBackground = OmenBrushes.GreyWhitest,
            DisabledForeground = OmenBrushes.GreyBlackest,
            DisabledOpacity = 0.3,
        };

        /// <summary>
        /// The fill and shadow are transparent, with a GreyWhite border one unit thick on all sides
        /// (Thickness(1)). Activation fills the chip like the filled chip, and the disabled state
        /// keeps the outline at 0.3 opacity.
        /// </summary>
        public override ThemeChipsButton ChipsButtonOutline { get; } = new(null)
        {
            ShadowBackground = Brushes.Transparent,
            Background = Brushes.Transparent,
            Border = OmenBrushes.GreyWhite,
            BorderThickness = new Thickness(1),
            Foreground = OmenBrushes.GreyWhite,
            HoveredBackground = Brushes.Transparent,
            HoveredForeground = Brushes.White,
            HoveredBorder = OmenBrushes.GreyWhite,
            ActivatedBackground = OmenBrushes.GreyWhitest,
            ActivatedForeground = OmenBrushes.GreyBlackest,
            DisabledBackground = Brushes.Transparent,
            DisabledForeground = OmenBrushes.GreyWhite,
            DisabledBorder = OmenBrushes.GreyWhite,
            DisabledOpacity = 0.3,
        };

        public override ThemeDivider DividerPrimary { get; } = new(null);

        /// <summary>
        /// Takes the Color of the GreyLighter brush for all three gradient colors, so the secondary
        /// divider's gradient uses a single color throughout.
        /// </summary>
        public override ThemeDivider DividerSecondary { get; } = new(null)
        {
            GradientColor1 = OmenBrushes.GreyLighter.Color,
            GradientColor2 = OmenBrushes.GreyLighter.Color,
            GradientColor3 = OmenBrushes.GreyLighter.Color
        };

        /// <summary>
        /// The track and border are GreyBlack, and the thumb is GreyWhitest, turning White on
        /// hover. The thumb border is transparent apart from the special-thumb border. The value
        /// tooltip has GreyBlackest text with a White border.
        /// </summary>
        public override ThemeSlider SliderPrimary { get; } = new(null)
        {
            Background = OmenBrushes.GreyBlack,
            Border = OmenBrushes.GreyBlack,
            ThumbBackground = OmenBrushes.GreyWhitest,
            ThumbBorderBrush = Brushes.Transparent,
            ThumbHoverBackground = Brushes.White,
            ThumbSpecialBorderBrush = OmenBrushes.GreyWhitest,
            ToolTipBorderBrush = Brushes.White,
            ToolTipForeground = OmenBrushes.GreyBlackest,
            LabelForeground = OmenBrushes.GreyWhitest,
            LabelStyleBackground = OmenBrushes.GreyDark,
            LabelStyleBorderBrush = OmenBrushes.GreyDark
        };

        /// <summary>
        /// The two sides of the thumb are painted differently, and each side's border repeats its
        /// fill. The left/top side runs (0,0) to (1,1) in WPF's default relative mapping, so the
        /// gradient goes corner to corner, and stops at 0, 0.5 and 1 put the middle color exactly
        /// halfway. The right/bottom side runs (0.5,0) to (0.5,1), keeping x fixed, so it varies
        /// only from top to bottom. ConvertFromString returns object, so each result is cast to
        /// Color. An unparsable string throws when the theme is constructed.
        /// </summary>
        public override ThemeSlider SliderSecondary { get; } = new(null)
        {
            LeftTopRepeatButtonBackground = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops =
                {
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEE5BA0"), 0),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEC1F2E"), 0.5),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFFBB216"), 1)
                }
            },
            RightBottomRepeatButtonBackground = new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0),
                EndPoint = new Point(0.5, 1),
                GradientStops =
                {
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FF212121"), 0),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FF2C2C2C"), 1)
                }
            },

            LeftTopRepeatButtonBorderBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops =
                {
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEE5BA0"), 0),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEC1F2E"), 0.5),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFFBB216"), 1)
                }
            },
            RightBottomRepeatButtonBorderBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0),
                EndPoint = new Point(0.5, 1),
                GradientStops =
                {
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FF212121"), 0),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FF2C2C2C"), 1)
                }
            },

            ThumbBackground = Brushes.White
        };

        /// <summary>
        /// Sets only the track, thumb, text and tick colors; the ticks use a SolidColorBrush parsed
        /// from a hex string and cast the same way as above.
        /// </summary>
        public override ThemeSlider SliderSpecial { get; } = new(null)
        {
            Background = OmenBrushes.GreyBlack,
            ThumbBackground = OmenBrushes.GreyWhitest,
            Foreground = OmenBrushes.GreyLighter,
            TickBackground = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF424242"))
        };

        /// <summary>
        /// The track and border are GreyDarker. The left/top side uses a diagonal fill built from
        /// the first two color strings of SliderSecondary's gradient, with the second moved from
        /// offset 0.5 to 1 so that the blend spans the whole fill.
        /// </summary>
        public override ThemeSlider SliderSecondaryIndicate { get; } = new(null)
        {
            Background = OmenBrushes.GreyDarker,
            Border = OmenBrushes.GreyDarker,
            LeftTopRepeatButtonBackground = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1),
                GradientStops =
                {
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEE5BA0"), 0),
                    new GradientStop((Color) ColorConverter.ConvertFromString("#FFEC1F2E"), 1)
                }
            }
        };
    }
}
