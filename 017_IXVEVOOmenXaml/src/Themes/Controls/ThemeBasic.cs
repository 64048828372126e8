/*
 * Holds the brushes, border thicknesses and opacities that the control theme classes share,
 * grouped by state: normal, hovered, disabled, activated and focused, plus tooltip values. Every
 * property starts from a fixed default. When an AbstractThemeSource is passed, the constructor
 * replaces the foreground, border and focus brushes with the source's WindowText, Highlight and
 * DisabledText brushes. Derived constructors run after this one, so any brush they assign
 * overrides the value set here.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using OmenBrushes = IXVEVO.Omen.Xaml.Media.Brushes;
using OmenThickness = IXVEVO.Omen.Xaml.Media.Thickness;

namespace IXVEVO.Omen.Xaml.Themes.Controls;

/// <summary>
/// Do not expose from <see cref="OmenApplicationThemeManager" />.
/// </summary>
[ExcludeFromCodeCoverage]
public abstract class ThemeBasic
{
    /// <summary>
    /// With a null source only the initializer defaults remain. Background, the Hovered, Disabled
    /// and Activated backgrounds, all thicknesses, DisabledOpacity and the tooltip brushes are
    /// never taken from the source here.
    /// </summary>
    protected ThemeBasic(AbstractThemeSource themeSource)
    {
        if (themeSource != null)
        {
            Foreground = themeSource.WindowText;
            Border = themeSource.WindowText;
            HoveredForeground = themeSource.Highlight;
            DisabledForeground = themeSource.DisabledText;
            DisabledBorder = themeSource.DisabledText;
            ActivatedForeground = themeSource.Highlight;
            FocusedForeground = themeSource.Highlight;
            FocusedBackground = Brushes.Transparent;
            FocusedBorder = themeSource.Highlight;
        }
    }

    /// <summary>
    /// Init-only, so only an initializer or a derived constructor can change it. At 1.0 disabled
    /// controls are drawn at full opacity, and ThemeButton lowers it to 0.3 when no source is
    /// given.
    /// </summary>
    public Double DisabledOpacity { get; init; } = 1.0;

    public Brush Foreground { get; set; } = OmenBrushes.GreyWhite;
    public Brush Background { get; set; } = Brushes.Transparent;
    public Brush Border { get; set; } = Brushes.Transparent;
    public Thickness BorderThickness { get; set; } = OmenThickness.Zero;

    // Do not apply dynamically. Apply only on event.
    public Brush HoveredForeground { get; set; } = Brushes.White;
    public Brush HoveredBackground { get; set; } = Brushes.Transparent;
    public Brush HoveredBorder { get; set; } = Brushes.Transparent;
    public Thickness HoveredBorderThickness { get; set; } = OmenThickness.Zero;

    // Do not apply dynamically. Apply only on event.
    public Brush DisabledForeground { get; set; } = OmenBrushes.GreyDarker;
    public Brush DisabledBackground { get; set; } = Brushes.Transparent;
    public Brush DisabledBorder { get; set; } = Brushes.Transparent;
    public Thickness DisabledBorderThickness { get; set; } = OmenThickness.Zero;

    // Do not apply dynamically. Apply only on event.
    public Brush ActivatedForeground { get; set; } = OmenBrushes.GreyWhite;
    public Brush ActivatedBackground { get; set; } = Brushes.Transparent;
    public Brush ActivatedBorder { get; set; } = Brushes.Transparent;
    public Thickness ActivatedBorderThickness { get; set; } = OmenThickness.Zero;

    // Do not apply dynamically. Apply only on event.
    public Brush FocusedForeground { get; set; } = Brushes.White;
    public Brush FocusedBackground { get; set; } = Brushes.Transparent;
    public Brush FocusedBorder { get; set; } = Brushes.Transparent;
    public Thickness FocusedBorderThickness { get; set; } = OmenThickness.Zero;
    public Brush FocusedFocusBorder { get; init; } = OmenBrushes.GreyWhite;

    public Brush ToolTipForeground { get; init; } = OmenBrushes.GreyBlack;
    public Brush ToolTipBackground { get; init; } = Brushes.White;
    public Brush ToolTipBorderBrush { get; init; } = Brushes.Transparent;
}
