using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Keyboard event.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct KEYBDINPUT
    {
        /// <summary>
        /// A virtual-key code. The code must be a value in the range 1 to 254.
        /// https://docs.microsoft.com/en-us/windows/win32/inputdev/virtual-key-codes
        /// If the <see cref="KeyboardFlag.Unicode" /> flag is specified in dwFlags, wVk must be 0.
        /// </summary>
        public ushort KeyCode;

        /// <summary>
        /// A hardware scan code for the key.
        /// If <see cref="KeyboardFlag.Unicode" /> is specified in dwFlags, wScan specifies a Unicode character which is to be sent to the foreground application.
        /// </summary>
        public ushort Scan;

        /// <summary>
        /// Specifies various aspects of a keystroke. This member can be certain combinations of the following values.
        /// </summary>
        public uint Flags;

        /// <summary>
        /// The time stamp for the event, in milliseconds. If this parameter is zero, the system will provide its own time stamp.
        /// </summary>
        public uint Time;

        /// <summary>
        /// An additional value associated with the keystroke. Use the GetMessageExtraInfo function to obtain this information.
        /// </summary>
        public nint ExtraInfo;
    }
}
