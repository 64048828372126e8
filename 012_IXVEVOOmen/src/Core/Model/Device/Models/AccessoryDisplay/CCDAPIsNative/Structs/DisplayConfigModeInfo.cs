/*
 * One entry of the mode array filled by QueryDisplayConfig, identified by its adapter and ID.
 */
using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.Structures;
using WindowsDisplayAPI.Native.DisplayConfig;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    /// <summary>
    /// The DISPLAYCONFIG_MODE_INFO structure describes a source mode or a target mode.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DisplayConfigModeInfo
    {
        [FieldOffset(0)]
        public DisplayConfigModeInfoType InfoType;

        [FieldOffset(4)]
        public uint ID;

        [FieldOffset(8)]
        public LUID AdapterId;

        [FieldOffset(16)]
        public DisplayConfigTargetMode TargetMode;

        /// <summary>
        /// Shares offset 16 with TargetMode, so the two form a union; InfoType tells which view
        /// holds valid data, and only that one should be read.
        /// </summary>
        [FieldOffset(16)]
        public DisplayConfigSourceMode SourceMode;
    }
}
