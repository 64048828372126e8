using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Union of the mouse, keyboard and hardware event data of an INPUT.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct MOUSEKEYBDHARDWAREINPUT
    {
        [FieldOffset(0)]
        public MOUSEINPUT Mouse;

        [FieldOffset(0)]
        public KEYBDINPUT Keyboard;

        [FieldOffset(0)]
        public HARDWAREINPUT Hardware;
    }
}
