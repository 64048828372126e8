namespace IXVEVO.Omen.Core.Common.MessageHook.Struct
{
    /// <summary>
    /// Values match the Windows DBT_DEVTYP codes; 1 and 4 are not defined here.
    /// </summary>
    public enum WM_DeviceType
    {
        /// <summary>
        /// oem-defined device type
        /// </summary>
        DBT_DEVTYP_OEM = 0,

        /// <summary>
        /// Logical volume; see DEV_BROADCAST_VOLUME.
        /// </summary>
        DBT_DEVTYP_VOLUME = 0x00000002,  // file system volume

        /// <summary>
        /// Serial or parallel port; see DEV_BROADCAST_PORT.
        /// </summary>
        DBT_DEVTYP_PORT = 0x00000003,  // serial, parallel

        /// <summary>
        /// Device interface class; see DEV_BROADCAST_DEVICEINTERFACE
        /// </summary>
        DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,  // device interface class

        /// <summary>
        /// File system handle; see DEV_BROADCAST_HANDLE.
        /// </summary>
        DBT_DEVTYP_HANDLE = 0x00000006   // file system handle
    }
}
