namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// Turing lighting animation type.
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// Represents the Breathing mode.
        /// </summary>
        Breathing = 0,
        /// <summary>
        /// Represents the Color Cycle mode.
        /// </summary>
        ColorCycle,
        /// <summary>
        /// Represents the Audio Pulse mode.
        /// </summary>
        AudioPulse,
        /// <summary>
        /// Represents the system vitals mode.
        /// </summary>
        SystemVitals,
        /// <summary>
        /// These follow SystemVitals, so Blinking is 4 and Wave is 5. The numbers are what JSON
        /// stores, so the order matters.
        /// </summary>
        Blinking,
        Wave
    }
}
