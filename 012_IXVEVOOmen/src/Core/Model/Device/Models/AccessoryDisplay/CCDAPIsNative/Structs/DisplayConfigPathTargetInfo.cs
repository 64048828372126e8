/*
 * Target end of a display path, describing the monitor side: output technology, rotation, scaling,
 * refresh rate, availability and status.
 */
using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.Structures;
using WindowsDisplayAPI.Native.DisplayConfig;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigPathTargetInfo
    {
        public LUID AdapterId;
        public uint ID;
        public uint ModeInfoIdx;
        public DisplayConfigVideoOutputTechnology OutputTechnology;
        public DisplayConfigRotation Rotation;
        public DisplayConfigScaling Scaling;
        public DisplayConfigRational RefreshRate;
        public DisplayConfigScanLineOrdering ScanLineOrdering;
        /// <summary>
        /// By default a bool in a struct marshals as a four-byte Win32 BOOL, which matches the
        /// native layout; a one-byte type here would shift StatusFlags.
        /// </summary>
        public bool TargetAvailable;
        public Enums.DisplayConfigTargetStatus StatusFlags;
    }
}
