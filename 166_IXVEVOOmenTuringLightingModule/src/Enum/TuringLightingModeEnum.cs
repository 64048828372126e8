namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// Enumerates the lighting mode of turing lighting.
    /// </summary>
    public enum TuringLightingModeEnum
    {
        /// <summary>
        /// The current mode is set to static mode.
        /// </summary>
        Static = 0,
        /// <summary>
        /// The current mode is set to animation mode.
        /// </summary>
        Animation,
        /// <summary>
        /// The current mode is set to off mode.
        /// </summary>
        Off,
    }
}
