using System.Windows.Media;
using IXVEVO.Omen.Xaml.Media;
using Brushes = System.Windows.Media.Brushes;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources
{
    /// <summary>
    /// A theme definition with runtime theme values.
    /// </summary>
    internal sealed class HighContrastDarkRuntimeThemeSource : AbstractThemeSource
    {
        /// <inheritdoc cref="AbstractThemeSource.ActiveBorder" />
        public override Brush ActiveBorder { get; } = Color.FromArgb(255, 255, 255, 0).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.ActiveCaption" />
        public override Brush ActiveCaption { get; } = Color.FromArgb(255, 55, 0, 110).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.ActiveCaptionText" />
        public override Brush ActiveCaptionText => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.AppWorkspace" />
        public override Brush AppWorkspace => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.Control" />
        public override Brush Control => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.ControlDark" />
        public override Brush ControlDark { get; } = Color.FromArgb(255, 128, 128, 128).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.ControlDarkDark" />
        public override Brush ControlDarkDark => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.ControlLight" />
        public override Brush ControlLight => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.ControlLightLight" />
        public override Brush ControlLightLight { get; } = Color.FromArgb(255, 192, 192, 192).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.ControlText" />
        public override Brush ControlText => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.Desktop" />
        public override Brush Desktop => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.DisabledText" />
        public override Brush DisabledText { get; } = Color.FromArgb(255, 63, 242, 63).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.GradientActiveCaption" />
        public override Brush GradientActiveCaption { get; } = Color.FromArgb(255, 128, 0, 128).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.GradientInactiveCaption" />
        public override Brush GradientInactiveCaption { get; } = Color.FromArgb(255, 0, 128, 0).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.Highlight" />
        public override Brush Highlight { get; } = Color.FromArgb(255, 26, 235, 255).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.HighlightText" />
        public override Brush HighlightText => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.HotTrack" />
        public override Brush HotTrack { get; } = Color.FromArgb(255, 255, 255, 0).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.InactiveBorder" />
        public override Brush InactiveBorder { get; } = Color.FromArgb(255, 0, 128, 0).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.InactiveCaption" />
        public override Brush InactiveCaption { get; } = Color.FromArgb(255, 0, 0, 47).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.InactiveCaptionText" />
        public override Brush InactiveCaptionText => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.Info" />
        public override Brush Info => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.InfoText" />
        public override Brush InfoText => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.Menu" />
        public override Brush Menu => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.MenuBar" />
        public override Brush MenuBar => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.MenuHighlight" />
        public override Brush MenuHighlight { get; } = Color.FromArgb(255, 128, 0, 128).ToFrozenSolidColorBrush();

        /// <inheritdoc cref="AbstractThemeSource.MenuText" />
        public override Brush MenuText => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.ScrollBar" />
        public override Brush ScrollBar => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.Window" />
        public override Brush Window => Brushes.Black;

        /// <inheritdoc cref="AbstractThemeSource.WindowFrame" />
        public override Brush WindowFrame => Brushes.White;

        /// <inheritdoc cref="AbstractThemeSource.WindowText" />
        public override Brush WindowText => Brushes.White;
    }
}
