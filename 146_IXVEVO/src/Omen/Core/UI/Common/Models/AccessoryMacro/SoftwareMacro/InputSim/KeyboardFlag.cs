using System;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Keyboard event flags.
    /// </summary>
    [Flags]
    internal enum KeyboardFlag : uint
    {
        /// <summary>
        /// Flag indicates that the key is an extended key.
        /// </summary>
        ExtendedKey = 0x0001,

        /// <summary>
        /// Flag indicates that event is a key up event.
        /// Otherwise it's key down event.
        /// </summary>
        KeyUp = 0x0002,

        /// <summary>
        /// Flag specifies that <see cref="KEYBDINPUT.Scan"/> member holds a Unicode character, and that the virtual-key code must be 0.
        /// </summary>
        Unicode = 0x0004,

        /// <summary>
        /// Flag specified that <see cref="KEYBDINPUT.Scan"/> member should be used to identify the key, and that the virtual-key code must be 0.
        /// </summary>
        ScanCode = 0x0008,
    }
}
