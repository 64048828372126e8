/*
 * Width and height pair, in pixels, used for the active and total sizes of a video signal.
 */
using System.Runtime.InteropServices;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfig2DRegion
    {
        public uint CX;
        public uint CY;
    }
}
