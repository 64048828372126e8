/*
 * Buffer for the source-name query of DisplayConfigGetDeviceInfo.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DisplayConfigSourceDeviceName
    {
        private const int Cchdevicename = 32;
        public DisplayConfigDeviceInfoHeader Header;

        /// <summary>
        /// Held inline as 32 UTF-16 characters, so the size written to Header.Size matches the
        /// native struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Cchdevicename)]
        public string ViewGdiDeviceName;
    }
}
