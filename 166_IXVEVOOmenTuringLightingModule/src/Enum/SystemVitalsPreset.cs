namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// Specify the preset value of system vitals mode.
    /// </summary>
    public enum SystemVitalsPreset
    {
        /// <summary>
        /// Represents the gradient1 color theme.
        /// </summary>
        Gradient1 = 0,
        /// <summary>
        /// Represents the gradient2 color theme.
        /// </summary>
        Gradient2,
    }
}
