namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    /// <summary>
    /// The DISPLAYCONFIG_TARGET_MODE structure describes a target mode.
    /// </summary>
    public struct DisplayConfigTargetMode
    {
        /// <summary>
        /// Valid only when the enclosing DisplayConfigModeInfo has InfoType set to the target kind.
        /// </summary>
        public DisplayConfigVideoSignalInfo TargetVideoSignalInfo;
    }
}
