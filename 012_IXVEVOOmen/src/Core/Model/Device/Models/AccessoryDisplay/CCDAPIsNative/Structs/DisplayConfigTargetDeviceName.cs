/*
 * Buffer for the target-name query of DisplayConfigGetDeviceInfo, which returns the monitor's
 * friendly name, device path, EDID codes and connector instance.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;
using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.DisplayConfig;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DisplayConfigTargetDeviceName
    {
        public DisplayConfigDeviceInfoHeader Header;
        /// <summary>
        /// Tells which of the name and EDID fields below are valid.
        /// </summary>
        public Enums.DisplayConfigTargetDeviceNameFlags Flags;
        public DisplayConfigVideoOutputTechnology OutputTechnology;
        public ushort EdidManufactureId;
        public ushort EdidProductCodeId;
        public uint ConnectorInstance;

        /// <summary>
        /// Inline fixed-length UTF-16 buffers of 64 and 128 characters keep this struct's layout
        /// the same as the native one.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string MonitorFriendlyDeviceName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string MonitorDevicePath;
    }
}
