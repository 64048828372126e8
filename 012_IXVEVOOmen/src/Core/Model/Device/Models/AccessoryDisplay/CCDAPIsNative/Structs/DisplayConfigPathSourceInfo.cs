/*
 * Source end of a display path; ModeInfoIdx indexes the mode array filled by the same
 * QueryDisplayConfig call and means nothing against another query.
 */
using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.Structures;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigPathSourceInfo
    {
        public LUID AdapterId;
        public uint ID;
        public uint ModeInfoIdx;
        public DisplayConfigSourceStatus StatusFlags;
    }
}
