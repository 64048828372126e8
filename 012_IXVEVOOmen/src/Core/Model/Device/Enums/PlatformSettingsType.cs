namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Types for PlatformSettings
    /// </summary>
    public enum PlatformSettingsType
    {
        /// <summary>
        /// None is zero, so a default-initialized value means no platform settings type.
        /// </summary>
        None,

        NotebookV0,

        NotebookV1,

        Desktop
    }
}
