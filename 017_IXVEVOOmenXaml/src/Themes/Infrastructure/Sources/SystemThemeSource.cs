/*
 * Maps every AbstractThemeSource slot to the matching WPF SystemColors brush, so theme objects
 * built from it follow the operating system's colors. Each property reads SystemColors on every
 * access rather than storing a brush. The Theme* constructors copy the brushes only once, though,
 * so a theme object keeps the colors that were current when it was created.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

[ExcludeFromCodeCoverage]
internal sealed class SystemThemeSource : AbstractThemeSource
{
    public override Brush ActiveBorder => SystemColors.ActiveBorderBrush;
    public override Brush ActiveCaption => SystemColors.ActiveCaptionBrush;
    public override Brush ActiveCaptionText => SystemColors.ActiveCaptionTextBrush;
    public override Brush AppWorkspace => SystemColors.AppWorkspaceBrush;
    public override Brush Control => SystemColors.ControlBrush;
    public override Brush ControlDark => SystemColors.ControlDarkBrush;
    public override Brush ControlDarkDark => SystemColors.ControlDarkDarkBrush;
    public override Brush ControlLight => SystemColors.ControlLightBrush;
    public override Brush ControlLightLight => SystemColors.ControlLightLightBrush;
    public override Brush ControlText => SystemColors.ControlTextBrush;
    public override Brush Desktop => SystemColors.DesktopBrush;
    /// <summary>
    /// The disabled-text slot maps to GrayTextBrush, the system name for that color. ThemeBasic
    /// feeds it to DisabledForeground and DisabledBorder.
    /// </summary>
    public override Brush DisabledText => SystemColors.GrayTextBrush;
    public override Brush GradientActiveCaption => SystemColors.GradientActiveCaptionBrush;
    public override Brush GradientInactiveCaption => SystemColors.GradientInactiveCaptionBrush;
    /// <summary>
    /// Highlight supplies most of the hover, activated and focus brushes in the Theme* classes.
    /// </summary>
    public override Brush Highlight => SystemColors.HighlightBrush;
    public override Brush HighlightText => SystemColors.HighlightTextBrush;
    public override Brush HotTrack => SystemColors.HotTrackBrush;
    public override Brush InactiveBorder => SystemColors.InactiveBorderBrush;
    public override Brush InactiveCaption => SystemColors.InactiveCaptionBrush;
    public override Brush InactiveCaptionText => SystemColors.InactiveCaptionTextBrush;
    public override Brush Info => SystemColors.InfoBrush;
    public override Brush InfoText => SystemColors.InfoTextBrush;
    public override Brush Menu => SystemColors.MenuBrush;
    public override Brush MenuBar => SystemColors.MenuBarBrush;
    public override Brush MenuHighlight => SystemColors.MenuHighlightBrush;
    public override Brush MenuText => SystemColors.MenuTextBrush;
    public override Brush ScrollBar => SystemColors.ScrollBarBrush;
    /// <summary>
    /// The chips and divider themes cast Window and WindowText to SolidColorBrush. SystemColors
    /// declares these brushes as SolidColorBrush, so the casts hold.
    /// </summary>
    public override Brush Window => SystemColors.WindowBrush;
    public override Brush WindowFrame => SystemColors.WindowFrameBrush;
    public override Brush WindowText => SystemColors.WindowTextBrush;
}
