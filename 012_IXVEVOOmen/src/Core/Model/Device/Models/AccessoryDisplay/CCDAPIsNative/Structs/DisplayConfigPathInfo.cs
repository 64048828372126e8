/*
 * One display path linking a source to a target; Flags holds DisplayConfigPathInfoFlags bits, such
 * as Active, as a raw uint.
 */
using System.Runtime.InteropServices;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigPathInfo
    {
        public DisplayConfigPathSourceInfo SourceInfo;
        public DisplayConfigPathTargetInfo TargetInfo;
        public uint Flags;
    }
}
