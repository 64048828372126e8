namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU
{
    /// <summary>
    /// Defines AMD graphic device support state
    /// </summary>
    public enum ADLSmartMuxSupportState
    {
        /// <summary>
        /// Smart Mux Control not supported
        /// </summary>
        ADL_MUXCONTROL_NOT_SUPPORTED = 0,

        /// <summary>
        /// Smart Mux Control supported
        /// </summary>
        ADL_MUXCONTROL_SUPPORTED = 1
    }

    /// <summary>
    /// Defines AMD graphic device enable state
    /// </summary>
    public enum ADLSmartMuxEnableState
    {
        /// <summary>
        /// Smart Mux Control enabled
        /// </summary>
        ADL_MUXCONTROL_ENABLED = 0,

        /// <summary>
        /// Smart Mux Control disabled
        /// </summary>
        ADL_MUXCONTROL_DISABLED = 1
    }

    /// <summary>
    /// Defines AMD graphic device control state
    /// </summary>
    public enum ADLSmartMuxControlState
    {
        /// <summary>
        /// Integrated APU graphics
        /// </summary>
        APU = 0,

        /// <summary>
        /// Discrete GPU
        /// </summary>
        dGPU = 1
    }
}
