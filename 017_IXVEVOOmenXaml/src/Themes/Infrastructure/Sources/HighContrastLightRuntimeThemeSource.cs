/*
 * Supplies a fixed light high-contrast palette for the AbstractThemeSource slots, independent of
 * the current system colors. Named colors come from the shared System.Windows.Media.Brushes
 * instances on each read, while the others are built once per instance from ARGB values. Passed to
 * a Theme* constructor, it gives a ThemeButton, for example, a White background with Highlight as
 * its border and hover background.
 */
using IXVEVO.Omen.Xaml.Media;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

[ExcludeFromCodeCoverage]
internal sealed class HighContrastLightRuntimeThemeSource : AbstractThemeSource
{
    /// <summary>
    /// A get-only auto property with an initializer is evaluated once, when the source is created,
    /// and returns that same brush on every read.
    /// </summary>
    public override Brush ActiveBorder { get; } = Color.FromArgb(0xFF, 0x80, 0x80, 0x80).ToFrozenSolidColorBrush();
    /// <summary>
    /// Expression-bodied members return the shared predefined brush each time.
    /// </summary>
    public override Brush ActiveCaption => Brushes.Black;
    public override Brush ActiveCaptionText => Brushes.White;
    public override Brush AppWorkspace { get; } = Color.FromArgb(0xFF, 0x80, 0x80, 0x80).ToFrozenSolidColorBrush();
    public override Brush Control => Brushes.White;
    public override Brush ControlDark { get; } = Color.FromArgb(0xFF, 0x80, 0x80, 0x80).ToFrozenSolidColorBrush();
    public override Brush ControlDarkDark => Brushes.Black;
    public override Brush ControlLight { get; } = Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0).ToFrozenSolidColorBrush();
    public override Brush ControlLightLight { get; } = Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0).ToFrozenSolidColorBrush();
    public override Brush ControlText => Brushes.Black;
    public override Brush Desktop => Brushes.White;
    /// <summary>
    /// ThemeBasic uses this as DisabledForeground and DisabledBorder, so disabled text on the White
    /// Window takes this color.
    /// </summary>
    public override Brush DisabledText { get; } = Color.FromArgb(0xFF, 0x60, 0x00, 0x00).ToFrozenSolidColorBrush();
    public override Brush GradientActiveCaption => Brushes.Black;
    public override Brush GradientInactiveCaption => Brushes.White;
    public override Brush Highlight { get; } = Color.FromArgb(0xFF, 0x37, 0x00, 0x6E).ToFrozenSolidColorBrush();
    public override Brush HighlightText => Brushes.White;
    public override Brush HotTrack { get; } = Color.FromArgb(0xFF, 0x00, 0x00, 0x9F).ToFrozenSolidColorBrush();
    public override Brush InactiveBorder { get; } = Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0).ToFrozenSolidColorBrush();
    public override Brush InactiveCaption => Brushes.White;
    public override Brush InactiveCaptionText => Brushes.Black;
    public override Brush Info => Brushes.White;
    public override Brush InfoText => Brushes.Black;
    public override Brush Menu => Brushes.White;
    public override Brush MenuBar => Brushes.White;
    public override Brush MenuHighlight => Brushes.Black;
    public override Brush MenuText => Brushes.Black;
    public override Brush ScrollBar => Brushes.White;
    public override Brush Window => Brushes.White;
    public override Brush WindowFrame => Brushes.Black;
    public override Brush WindowText => Brushes.Black;
}
