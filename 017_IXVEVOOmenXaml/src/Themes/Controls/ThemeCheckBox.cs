/*
 * Check box theme that adds brushes for the Normal and Pressed states, plus glyph and mark brushes
 * for each state, on top of ThemeBasic. With a theme source the mark takes the Highlight brush,
 * the glyph drawn on it takes HighlightText, and the box borders follow WindowText; disabled marks
 * use DisabledText. Without a source nearly every Normal, Pressed, glyph and mark value keeps its
 * grey or white default. In that case only the disabled and hover/focus borders and
 * DisabledOpacity change.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using OmenBrushes = IXVEVO.Omen.Xaml.Media.Brushes;

namespace IXVEVO.Omen.Xaml.Themes.Controls;

/// <summary>
/// Do not expose from <see cref="OmenApplicationThemeManager" />.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class ThemeCheckBox : ThemeBasic
{
    /// <summary>
    /// Runs after ThemeBasic's constructor, so several base assignments are replaced:
    /// FocusedForeground goes from Highlight to WindowText, FocusedBackground from Transparent to
    /// Window, and HoveredForeground from Highlight to ControlText.
    /// </summary>
    public ThemeCheckBox(AbstractThemeSource themeSource = null) : base(themeSource)
    {
        if (themeSource != null)
        {
            NormalBackground = themeSource.HighlightText;
            NormalBorder = themeSource.WindowText;
            NormalForeground = themeSource.ControlText;
            NormalGlyph = themeSource.HighlightText;
            NormalMarkBackground = themeSource.Highlight;
            NormalMarkBorder = themeSource.Highlight;
            DisabledBackground = themeSource.Control;
            DisabledGlyph = themeSource.HighlightText;
            DisabledMarkBackground = themeSource.DisabledText;
            DisabledMarkBorder = themeSource.DisabledText;
            FocusedBackground = themeSource.Window;
            FocusedBorder = themeSource.WindowText;
            FocusedFocusBorder = themeSource.WindowText;
            FocusedForeground = themeSource.WindowText;
            FocusedGlyph = themeSource.HighlightText;
            FocusedMarkBackground = themeSource.Highlight;
            FocusedMarkBorder = themeSource.Highlight;
            HoveredBorder = themeSource.WindowText;
            HoveredForeground = themeSource.ControlText;
            HoveredGlyph = themeSource.HighlightText;
            HoveredMarkBackground = themeSource.Highlight;
            HoveredMarkBorder = themeSource.Highlight;
            PressedBackground = themeSource.HighlightText;
            PressedBorder = themeSource.Highlight;
            PressedForeground = themeSource.ControlText;
            PressedGlyph = themeSource.HighlightText;
            PressedMarkBackground = themeSource.Highlight;
            PressedMarkBorder = themeSource.Highlight;
        }
        else
        {
            // With no source, the disabled border and foreground share one grey, and
            // DisabledOpacity falls from 1.0 to 0.3.
            DisabledBorder = OmenBrushes.GreyLight;
            DisabledForeground = OmenBrushes.GreyLight;
            DisabledOpacity = 0.3;
            FocusedBorder = OmenBrushes.GreyWhitest;
            HoveredBorder = OmenBrushes.GreyWhitest;
        }
    }

    public Brush NormalBackground { get; init; } = Brushes.Transparent;
    public Brush NormalBorder { get; init; } = OmenBrushes.GreyWhite;
    /// <summary>
    /// No constructor path assigns this, so it stays Transparent in both modes.
    /// </summary>
    public Brush NormalFocusBorder { get; init; } = Brushes.Transparent;
    public Brush NormalForeground { get; init; } = Brushes.White;
    public Brush NormalGlyph { get; init; } = OmenBrushes.GreyWhite;
    public Brush NormalMarkBackground { get; init; } = Brushes.Transparent;
    public Brush NormalMarkBorder { get; init; } = OmenBrushes.GreyWhite;
    /// <summary>
    /// The constructor assigns none of the opacity properties declared in this class, so each stays
    /// 1.0 unless an object initializer sets it.
    /// </summary>
    public Double NormalOpacity { get; init; } = 1.0;

    /// <summary>
    /// Without a source, the disabled glyph and mark keep matching grey defaults. With one, the
    /// mark fills with DisabledText and the glyph stays HighlightText.
    /// </summary>
    public Brush DisabledGlyph { get; init; } = OmenBrushes.GreyLight;
    public Brush DisabledMarkBackground { get; init; } = Brushes.Transparent;
    public Brush DisabledMarkBorder { get; init; } = OmenBrushes.GreyLight;

    public Brush FocusedGlyph { get; init; } = OmenBrushes.GreyWhitest;
    public Brush FocusedMarkBackground { get; init; } = Brushes.Transparent;
    public Brush FocusedMarkBorder { get; init; } = OmenBrushes.GreyWhitest;
    public Double FocusedOpacity { get; init; } = 1.0;

    public Double HoveredBackgroundOpacity { get; init; } = 1.0;
    public Brush HoveredGlyph { get; init; } = OmenBrushes.GreyWhitest;
    public Brush HoveredMarkBackground { get; init; } = Brushes.Transparent;
    public Brush HoveredMarkBorder { get; init; } = OmenBrushes.GreyWhitest;
    public Double HoveredOpacity { get; init; } = 1.0;
    /// <summary>
    /// Pressed values are set only when a source is given. PressedBorder, for example, then becomes
    /// Highlight instead of the light grey default below.
    /// </summary>
    public Brush PressedBackground { get; init; } = Brushes.Transparent;
    public Double PressedBackgroundOpacity { get; init; } = 1.0;
    public Brush PressedBorder { get; init; } = OmenBrushes.GreyLightest;
    public Brush PressedForeground { get; init; } = Brushes.White;
    public Brush PressedGlyph { get; init; } = OmenBrushes.GreyLightest;
    public Brush PressedMarkBackground { get; init; } = Brushes.Transparent;
    public Brush PressedMarkBorder { get; init; } = OmenBrushes.GreyLightest;
    public Double PressedOpacity { get; init; } = 1.0;
}
