using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.Structures;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigDeviceInfoHeader
    {
        /// <summary>
        /// Must match the embedding structure, e.g. GetTargetName for
        /// DisplayConfigTargetDeviceName.
        /// </summary>
        public DisplayConfigDeviceInfoType Type;
        /// <summary>
        /// Set to Marshal.SizeOf of the whole request structure that embeds this header, not of the
        /// header alone.
        /// </summary>
        public int Size;

        /// <summary>
        /// Adapter identifier, normally comes from DISPLAY_DEVICE (alternatively DISPLAYCONFIG_PATH_TARGET_INFO).
        /// </summary>
        public LUID AdapterId;

        /// <summary>
        /// ID value of DISPLAY_DEVICE, normally comes from DISPLAY_DEVICE (alternatively source - DISPLAYCONFIG_PATH_SOURCE_INFO, target - DISPLAYCONFIG_PATH_TARGET_INFO).
        /// </summary>
        public uint ID;
    }
}
