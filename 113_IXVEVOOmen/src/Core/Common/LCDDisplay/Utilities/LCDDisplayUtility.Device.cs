namespace IXVEVO.Omen.Core.Common.LCDDisplay.Utilities
{
    public partial class LCDDisplayUtility
    {
        /// <summary>
        /// The panel is 480 x 480 pixels (the size the LCD helper renders every frame at).
        /// </summary>
        public static double DeviceWidth { get; } = 480;
        public static double DeviceHeight { get; } = 480;

        /// <summary>
        /// Scale of the configured-mode preview tiles: 480 * 0.375 = 180 pixels.
        /// </summary>
        public static double ConfiguredPreviewMagnificationRatio { get; } = 0.375;
    }
}
