namespace IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp
{
    /// <summary>
    /// Smart Access Graphics (AMD Smart Mux) answers. The AMD display library that reports the mux
    /// is not part of this build, so no device reports Smart Mux support.
    /// </summary>
    public static class SAGHelper
    {
        private static ADLSmartMuxEnableState _smartAccessGraphicsMode = ADLSmartMuxEnableState.ADL_MUXCONTROL_DISABLED;

        /// <summary>
        /// The last mode set in this process; hybrid (disabled) until one is set.
        /// </summary>
        public static ADLSmartMuxEnableState SmartAccessGraphicsMode => _smartAccessGraphicsMode;

        /// <summary>
        /// Without the display library the mux is reported on the APU.
        /// </summary>
        public static ADLSmartMuxControlState SmartAccessGraphicsMuxPosition => ADLSmartMuxControlState.APU;

        public static void SetSmartAccessGraphicsMode(ADLSmartMuxEnableState mode)
        {
            _smartAccessGraphicsMode = mode;
        }

        public static bool IsSmartAccessGraphicsSupport(string deviceType)
        {
            return false;
        }
    }
}
