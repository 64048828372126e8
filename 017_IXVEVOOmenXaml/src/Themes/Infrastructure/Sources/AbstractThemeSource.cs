using IXVEVO.Omen.Xaml.Themes.Interfaces;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources
{
    /// <summary>
    /// Provides the base class for theme definitions that supply system color brushes.
    /// </summary>
    public abstract class AbstractThemeSource
    {
        /// <summary>
        /// Creates a new instance of the <see cref="AbstractThemeSource"/> class.
        /// </summary>
        protected AbstractThemeSource()
        {
        }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ActiveBorderBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ActiveBorderBrushKey resource.</returns>
        public abstract Brush ActiveBorder { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ActiveCaptionBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ActiveCaptionBrushKey resource.</returns>
        public abstract Brush ActiveCaption { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ActiveCaptionTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ActiveCaptionTextBrushKey resource.</returns>
        public abstract Brush ActiveCaptionText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the AppWorkspaceBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the AppWorkspaceBrushKey resource.</returns>
        public abstract Brush AppWorkspace { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlBrushKey resource.</returns>
        public abstract Brush Control { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlDarkBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlDarkBrushKey resource.</returns>
        public abstract Brush ControlDark { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlDarkDarkBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlDarkDarkBrushKey resource.</returns>
        public abstract Brush ControlDarkDark { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlLightBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlLightBrushKey resource.</returns>
        public abstract Brush ControlLight { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlLightLightBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlLightLightBrushKey resource.</returns>
        public abstract Brush ControlLightLight { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ControlTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ControlTextBrushKey resource.</returns>
        public abstract Brush ControlText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the DesktopBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the DesktopBrushKey resource.</returns>
        public abstract Brush Desktop { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the DisabledTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the DisabledTextBrushKey resource.</returns>
        public abstract Brush DisabledText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the GradientActiveCaptionBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the GradientActiveCaptionBrushKey resource.</returns>
        public abstract Brush GradientActiveCaption { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the GradientInactiveCaptionBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the GradientInactiveCaptionBrushKey resource.</returns>
        public abstract Brush GradientInactiveCaption { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the HighlightBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the HighlightBrushKey resource.</returns>
        public abstract Brush Highlight { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the HighlightTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the HighlightTextBrushKey resource.</returns>
        public abstract Brush HighlightText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the HotTrackBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the HotTrackBrushKey resource.</returns>
        public abstract Brush HotTrack { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the InactiveBorderBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the InactiveBorderBrushKey resource.</returns>
        public abstract Brush InactiveBorder { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the InactiveCaptionBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the InactiveCaptionBrushKey resource.</returns>
        public abstract Brush InactiveCaption { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the InactiveCaptionTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the InactiveCaptionTextBrushKey resource.</returns>
        public abstract Brush InactiveCaptionText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the InfoBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the InfoBrushKey resource.</returns>
        public abstract Brush Info { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the InfoTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the InfoTextBrushKey resource.</returns>
        public abstract Brush InfoText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the MenuBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the MenuBrushKey resource.</returns>
        public abstract Brush Menu { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the MenuBarBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the MenuBarBrushKey resource.</returns>
        public abstract Brush MenuBar { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the MenuHighlightBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the MenuHighlightBrushKey resource.</returns>
        public abstract Brush MenuHighlight { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the MenuTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the MenuTextBrushKey resource.</returns>
        public abstract Brush MenuText { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the ScrollBarBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the ScrollBarBrushKey resource.</returns>
        public abstract Brush ScrollBar { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the WindowBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the WindowBrushKey resource.</returns>
        public abstract Brush Window { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the WindowFrameBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the WindowFrameBrushKey resource.</returns>
        public abstract Brush WindowFrame { get; }

        /// <summary>Gets a <see cref="Brush" /> that represents the color that will be provided by the WindowTextBrushKey resource. This field is read-only.</summary>
        /// <returns>A <see cref="Brush" /> that represents the color that will be provided by the WindowTextBrushKey resource.</returns>
        public abstract Brush WindowText { get; }
    }
}
