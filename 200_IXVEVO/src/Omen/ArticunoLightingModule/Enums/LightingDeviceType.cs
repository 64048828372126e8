namespace IXVEVO.Omen.ArticunoLightingModule.Enums
{
    /// <summary>
    /// Lighting Device Type
    /// </summary>
    public enum LightingDeviceType
    {
        /// <summary>
        /// No device type
        /// </summary>
        None,
        /// <summary>
        /// Fan 
        /// </summary>
        Fan,
        /// <summary>
        /// LCS_Cap
        /// </summary>
        LCS_Cap,
        /// <summary>
        /// LED_Strip
        /// </summary>
        Strip,
        /// <summary>
        /// Legacy Fan
        /// </summary>
        Legacy_Fan
    }
}
