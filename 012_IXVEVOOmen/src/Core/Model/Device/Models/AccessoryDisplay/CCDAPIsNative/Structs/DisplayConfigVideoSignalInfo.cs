using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;
using WindowsDisplayAPI.Native.DisplayConfig;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    /// <summary>
    /// Defines the video signal properties of a target mode.
    /// </summary>
    public struct DisplayConfigVideoSignalInfo
    {
        /// <summary>
        /// Pixel clock in Hz, about TotalSize.CX × TotalSize.CY × vertical rate, e.g. 2200 × 1125 ×
        /// 60 = 148,500,000 for 1920×1080 at 60 Hz.
        /// </summary>
        public long PixelRate;
        public DisplayConfigRational hSyncFreq;
        public DisplayConfigRational vSyncFreq;

        /// <summary>
        /// Active size
        /// </summary>
        public DisplayConfig2DRegion ActiveSize;

        /// <summary>
        /// Total horizontal and vertical display area, with the size (in pixels) in each dimension; includes the blanked part of a scan line that is typically not recognized as being part of the visible frame.
        /// </summary>
        public DisplayConfig2DRegion TotalSize;
        public D3DmdtVideoSignalStandard VideoStandard;
        public DisplayConfigScanLineOrdering ScanLineOrdering;
    }
}
