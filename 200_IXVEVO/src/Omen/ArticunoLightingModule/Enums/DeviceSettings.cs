namespace IXVEVO.Omen.ArticunoLightingModule.Enums
{
    /// <summary>
    /// Device Settings
    /// </summary>
    public enum DeviceSettings
    {
        /// <summary>
        /// Lighting effects
        /// </summary>
        LightingEffects,
        /// <summary>
        /// Device Setup.
        /// </summary>
        DeviceSetup
    }
}
