/*
 * Translates keyboard and mouse input described by KeyInfo into USB keyboard byte values: a key
 * code from either a scan code or a VirtualKey, a modifier bit mask, and a mouse button bit mask.
 * ExchangeVirtualKeyCodeToUSBKeyboard checks OemKeyRemapList first and, for keys on that list,
 * passes the KeyInfo's ScanCode to ExchangeScanCodeToUSBKeyboard instead of using its own
 * VirtualKey table. The two mask builders read only VKey and return 0 for keys they don't handle,
 * just as both code tables return 0 for keys they lack. The only shared state is the static remap
 * list, which each VirtualKey conversion reads.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data
{
    /// <summary>
    /// Holds no state apart from OemKeyRemapList, and every member is static, so callers use it
    /// without an instance even though the class itself is not declared static.
    /// </summary>
    public class KeyToUSBHelper
    {
        /// <summary>
        /// VirtualKey values whose USB code comes from the scan code rather than from the
        /// VirtualKey switch. None of these keys has a case in that switch, so removing one from
        /// the list makes it convert to 0, while adding a key that does have a case makes that case
        /// unreachable and its result then depends on KeyInfo.ScanCode. The list is public, static
        /// and mutable, so a change made anywhere affects every later call; Contains walks its nine
        /// entries on each conversion.
        /// </summary>
        public static List<VirtualKey> OemKeyRemapList = new List<VirtualKey>()
        {
            VirtualKey.OemSemicolon,
            VirtualKey.OemQuestion,
            VirtualKey.Oemtilde,
            VirtualKey.OemOpenBrackets,
            VirtualKey.OemPipe,
            VirtualKey.OemCloseBrackets,
            VirtualKey.OemQuotes,
            VirtualKey.OEM_8,
            VirtualKey.OemBackslash
        };

        /// <summary>
        /// Maps a keyboard scan code to a USB keyboard code through a fixed table and returns 0 for
        /// any code the table lacks. Only the low seven bits take part in the lookup, so bit 7 and
        /// any higher bits never change the result. Every value returned fits in one byte; the
        /// largest is 0xe7.
        /// </summary>
        public static uint ExchangeScanCodeToUSBKeyboard(uint inputCode)
        {
            uint outputCode = 0;
            // Masking with 0x7F folds inputs together: 0x81 becomes 0x01 and yields 0x29, and
            // 0x11E becomes 0x1E and yields 0x04. Two inputs that differ only above bit 6
            // therefore can't be told apart here.
            switch(inputCode & 0x7F)
            {
                // Yields the same code that VirtualKey.Escape gets in
                // ExchangeVirtualKeyCodeToUSBKeyboard.
                case 0x01:
                    outputCode = 0x29;
                    break;
                // 0x02 through 0x0b give 0x1e through 0x27 in order, the same run of codes the
                // VirtualKey table assigns to Number1 through Number0.
                case 0x02:
                    outputCode = 0x1e;
                    break;
                case 0x03:
                    outputCode = 0x1f;
                    break;
                case 0x04:
                    outputCode = 0x20;
                    break;
                case 0x05:
                    outputCode = 0x21;
                    break;
                case 0x06:
                    outputCode = 0x22;
                    break;
                case 0x07:
                    outputCode = 0x23;
                    break;
                case 0x08:
                    outputCode = 0x24;
                    break;
                case 0x09:
                    outputCode = 0x25;
                    break;
                case 0x0a:
                    outputCode = 0x26;
                    break;
                case 0x0b:
                    outputCode = 0x27;
                    break;
                case 0x0c:
                    outputCode = 0x2d;
                    break;
                case 0x0d:
                    outputCode = 0x2e;
                    break;
                // 0x0e and 0x0f yield 0x2a and 0x2b, the codes VirtualKey.Back and VirtualKey.Tab
                // get.
                case 0x0e:
                    outputCode = 0x2a;
                    break;
                case 0x0f:
                    outputCode = 0x2b;
                    break;
                // The letter rows are not in alphabetical order, so the outputs jump around; each
                // one matches a letter case of the VirtualKey table, e.g. 0x10 gives 0x14 like
                // VirtualKey.Q and 0x1e gives 0x04 like VirtualKey.A.
                case 0x10:
                    outputCode = 0x14;
                    break;
                case 0x11:
                    outputCode = 0x1a;
                    break;
                case 0x12:
                    outputCode = 0x08;
                    break;
                case 0x13:
                    outputCode = 0x15;
                    break;
                case 0x14:
                    outputCode = 0x17;
                    break;
                case 0x15:
                    outputCode = 0x1c;
                    break;
                case 0x16:
                    outputCode = 0x18;
                    break;
                case 0x17:
                    outputCode = 0x0c;
                    break;
                case 0x18:
                    outputCode = 0x12;
                    break;
                case 0x19:
                    outputCode = 0x13;
                    break;
                case 0x1a:
                    outputCode = 0x2f;
                    break;
                case 0x1b:
                    outputCode = 0x30;
                    break;
                // Same code as VirtualKey.Enter.
                case 0x1c:
                    outputCode = 0x28;
                    break;
                // Yields 0xe0, the code the VirtualKey table gives LeftControl, so the modifier
                // codes from both tables line up.
                case 0x1d:
                    outputCode = 0xe0;
                    break;
                case 0x1e:
                    outputCode = 0x04;
                    break;
                case 0x1f:
                    outputCode = 0x16;
                    break;
                case 0x20:
                    outputCode = 0x07;
                    break;
                case 0x21:
                    outputCode = 0x09;
                    break;
                case 0x22:
                    outputCode = 0x0a;
                    break;
                case 0x23:
                    outputCode = 0x0b;
                    break;
                case 0x24:
                    outputCode = 0x0d;
                    break;
                case 0x25:
                    outputCode = 0x0e;
                    break;
                case 0x26:
                    outputCode = 0x0f;
                    break;
                case 0x27:
                    outputCode = 0x33;
                    break;
                case 0x28:
                    outputCode = 0x34;
                    break;
                case 0x29:
                    outputCode = 0x35;
                    break;
                // Yields 0xe1, the LeftShift code of the VirtualKey table.
                case 0x2a:
                    outputCode = 0xe1;
                    break;
                case 0x2b:
                    outputCode = 0x31;
                    break;
                case 0x2c:
                    outputCode = 0x1d;
                    break;
                case 0x2d:
                    outputCode = 0x1b;
                    break;
                case 0x2e:
                    outputCode = 0x06;
                    break;
                case 0x2f:
                    outputCode = 0x19;
                    break;
                case 0x30:
                    outputCode = 0x05;
                    break;
                case 0x31:
                    outputCode = 0x11;
                    break;
                case 0x32:
                    outputCode = 0x10;
                    break;
                case 0x33:
                    outputCode = 0x36;
                    break;
                case 0x34:
                    outputCode = 0x37;
                    break;
                case 0x35:
                    outputCode = 0x38;
                    break;
                // 0x36 yields 0xe5 (RightShift), 0x37 yields 0x46 (Snapshot) and 0x38 yields 0xe2
                // (LeftMenu), matching those VirtualKey cases.
                case 0x36:
                    outputCode = 0xe5;
                    break;
                case 0x37:
                    outputCode = 0x46;
                    break;
                case 0x38:
                    outputCode = 0xe2;
                    break;
                // Same code as VirtualKey.Space.
                case 0x39:
                    outputCode = 0x2c;
                    break;
                // 0x3a has no case, so it falls to the default and returns 0; 0x3b through 0x44
                // give 0x3a through 0x43, the codes VirtualKey F1 through F10 get.
                case 0x3b:
                    outputCode = 0x3a;
                    break;
                case 0x3c:
                    outputCode = 0x3b;
                    break;
                case 0x3d:
                    outputCode = 0x3c;
                    break;
                case 0x3e:
                    outputCode = 0x3d;
                    break;
                case 0x3f:
                    outputCode = 0x3e;
                    break;
                case 0x40:
                    outputCode = 0x3f;
                    break;
                case 0x41:
                    outputCode = 0x40;
                    break;
                case 0x42:
                    outputCode = 0x41;
                    break;
                case 0x43:
                    outputCode = 0x42;
                    break;
                case 0x44:
                    outputCode = 0x43;
                    break;
                // 0x45 yields 0x53 like VirtualKey.NumberKeyLock, and 0x46 yields 0x47 like
                // VirtualKey.Scroll.
                case 0x45:
                    outputCode = 0x53;
                    break;
                case 0x46:
                    outputCode = 0x47;
                    break;
                // From 0x47 to 0x53 most inputs give the navigation codes of the VirtualKey table,
                // not its keypad digit codes 0x59 to 0x62: 0x47 yields 0x4a like Home and 0x48
                // yields 0x52 like Up. The exceptions are 0x4a (0x56, Subtract) and 0x4e (0x57,
                // Add).
                case 0x47:
                    outputCode = 0x4a;
                    break;
                case 0x48:
                    outputCode = 0x52;
                    break;
                case 0x49:
                    outputCode = 0x4b;
                    break;
                case 0x4a:
                    outputCode = 0x56;
                    break;
                case 0x4b:
                    outputCode = 0x50;
                    break;
                // The only case in this run that yields a keypad digit code: 0x5d, the value of
                // VirtualKey.NumberPad5.
                case 0x4c:
                    outputCode = 0x5d;
                    break;
                case 0x4d:
                    outputCode = 0x4f;
                    break;
                case 0x4e:
                    outputCode = 0x57;
                    break;
                case 0x4f:
                    outputCode = 0x4d;
                    break;
                case 0x50:
                    outputCode = 0x51;
                    break;
                case 0x51:
                    outputCode = 0x4e;
                    break;
                case 0x52:
                    outputCode = 0x49;
                    break;
                // 0x54 and 0x55 have no case and return 0.
                case 0x53:
                    outputCode = 0x4c;
                    break;
                // Yields 0x64, a code that no VirtualKey case produces.
                case 0x56:
                    outputCode = 0x64;
                    break;
                // 0x57 and 0x58 give 0x44 and 0x45, the codes of VirtualKey F11 and F12.
                case 0x57:
                    outputCode = 0x44;
                    break;
                case 0x58:
                    outputCode = 0x45;
                    break;
                // 0x59 and 0x5a return 0; 0x5b and 0x5c yield 0xe3 and 0xe7, the LeftWindows and
                // RightWindows codes. Every masked value from 0x5d to 0x7F also returns 0.
                case 0x5b:
                    outputCode = 0xe3;
                    break;
                case 0x5c:
                    outputCode = 0xe7;
                    break;
                default:
                    outputCode = 0x00;
                    break;
            }

            return outputCode;
        }

        /// <summary>
        /// Returns the modifier bit for a left or right Control, Shift, Menu or Windows key,
        /// reading only VKey. Each modifier owns a different single bit, so results for several
        /// keys can be OR-ed into one byte: LeftControl (0x01) with RightShift (0x20) gives 0x21.
        /// Any other key returns 0. A modifier's bit is 1 shifted left by its code from
        /// ExchangeVirtualKeyCodeToUSBKeyboard minus 0xe0; RightMenu has code 0xe6, so 1 &lt;&lt; 6
        /// = 0x40.
        /// </summary>
        public static byte ToMakeModifykeyBytes(KeyInfo keyInfo)
        {
            // Stays 0 when no case matches, because the switch has no default.
            uint outputCode = 0;
            switch (keyInfo.VKey)
            {
                case VirtualKey.LeftControl:
                    outputCode = 0x01;
                    break;
                case VirtualKey.LeftShift:
                    outputCode = 0x02;
                    break;
                case VirtualKey.LeftMenu:
                    outputCode = 0x04;
                    break;
                case VirtualKey.LeftWindows:
                    outputCode = 0x08;
                    break;
                case VirtualKey.RightControl:
                    outputCode = 0x10;
                    break;
                case VirtualKey.RightShift:
                    outputCode = 0x20;
                    break;
                case VirtualKey.RightMenu:
                    outputCode = 0x40;
                    break;
                case VirtualKey.RightWindows:
                    outputCode = 0x80;
                    break;
            }

            // The cast loses no bits, because the largest value assigned is 0x80.
            return (byte)outputCode;
        }

        /// <summary>
        /// Returns a button bit for the left (0x01), right (0x02) or middle (0x04) button, reading
        /// only VKey; every other key, keyboard keys included, returns 0. The bits are distinct, so
        /// left and middle OR together to 0x05.
        /// </summary>
        public static byte ToMakeMouseDataBytes(KeyInfo keyInfo)
        {
            uint outputCode = 0;
            switch (keyInfo.VKey)
            {
                case VirtualKey.LeftButton:
                    outputCode = 0x01;
                    break;
                case VirtualKey.RightButton:
                    outputCode = 0x02;
                    break;
                case VirtualKey.MiddleButton:
                    outputCode = 0x04;
                    break;
            }

            return (byte)outputCode;
        }

        /// <summary>
        /// Converts a KeyInfo to a USB keyboard code. Keys on OemKeyRemapList take their code from
        /// ScanCode; all others go through the VirtualKey switch, which ignores ScanCode. Unknown
        /// keys return 0, and so do mouse buttons, which have no case.
        /// </summary>
        public static uint ExchangeVirtualKeyCodeToUSBKeyboard(KeyInfo keyInfo)
        {
            uint outputCode = 0;

            // Must come before the switch, because none of the listed keys has a case there and
            // each would otherwise come back as 0. Example: a KeyInfo with VKey OemSemicolon and
            // ScanCode 0x27 returns 0x33 from the scan-code table.
            if(OemKeyRemapList.Contains(keyInfo.VKey))
            {
                outputCode = KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(keyInfo.ScanCode);
                return outputCode;
            }

            switch(keyInfo.VKey)
            {
                // A to Z are contiguous: A is 0x04 and each following letter adds one, so Z is
                // 0x04 + 25 = 0x1d.
                case VirtualKey.A:
                    outputCode = 0x04;
                    break;
                case VirtualKey.B:
                    outputCode = 0x05;
                    break;
                case VirtualKey.C:
                    outputCode = 0x06;
                    break;
                case VirtualKey.D:
                    outputCode = 0x07;
                    break;
                case VirtualKey.E:
                    outputCode = 0x08;
                    break;
                case VirtualKey.F:
                    outputCode = 0x09;
                    break;
                case VirtualKey.G:
                    outputCode = 0x0a;
                    break;
                case VirtualKey.H:
                    outputCode = 0x0b;
                    break;
                case VirtualKey.I:
                    outputCode = 0x0c;
                    break;
                case VirtualKey.J:
                    outputCode = 0x0d;
                    break;
                case VirtualKey.K:
                    outputCode = 0x0e;
                    break;
                case VirtualKey.L:
                    outputCode = 0x0f;
                    break;
                case VirtualKey.M:
                    outputCode = 0x10;
                    break;
                case VirtualKey.N:
                    outputCode = 0x11;
                    break;
                case VirtualKey.O:
                    outputCode = 0x12;
                    break;
                case VirtualKey.P:
                    outputCode = 0x13;
                    break;
                case VirtualKey.Q:
                    outputCode = 0x14;
                    break;
                case VirtualKey.R:
                    outputCode = 0x15;
                    break;
                case VirtualKey.S:
                    outputCode = 0x16;
                    break;
                case VirtualKey.T:
                    outputCode = 0x17;
                    break;
                case VirtualKey.U:
                    outputCode = 0x18;
                    break;
                case VirtualKey.V:
                    outputCode = 0x19;
                    break;
                case VirtualKey.W:
                    outputCode = 0x1a;
                    break;
                case VirtualKey.X:
                    outputCode = 0x1b;
                    break;
                case VirtualKey.Y:
                    outputCode = 0x1c;
                    break;
                case VirtualKey.Z:
                    outputCode = 0x1d;
                    break;
                // Number1 to Number9 run from 0x1e to 0x26, and Number0 comes last at 0x27.
                case VirtualKey.Number1:
                    outputCode = 0x1e;
                    break;
                case VirtualKey.Number2:
                    outputCode = 0x1f;
                    break;
                case VirtualKey.Number3:
                    outputCode = 0x20;
                    break;
                case VirtualKey.Number4:
                    outputCode = 0x21;
                    break;
                case VirtualKey.Number5:
                    outputCode = 0x22;
                    break;
                case VirtualKey.Number6:
                    outputCode = 0x23;
                    break;
                case VirtualKey.Number7:
                    outputCode = 0x24;
                    break;
                case VirtualKey.Number8:
                    outputCode = 0x25;
                    break;
                case VirtualKey.Number9:
                    outputCode = 0x26;
                    break;
                case VirtualKey.Number0:
                    outputCode = 0x27;
                    break;
                case VirtualKey.Enter:
                    outputCode = 0x28;
                    break;
                case VirtualKey.Escape:
                    outputCode = 0x29;
                    break;
                case VirtualKey.Back:
                    outputCode = 0x2a;
                    break;
                case VirtualKey.Tab:
                    outputCode = 0x2b;
                    break;
                case VirtualKey.Space:
                    outputCode = 0x2c;
                    break;
                // These four are the only OEM keys this switch maps; the other OEM keys reach a
                // code only through the scan-code path above.
                case VirtualKey.OEM_Minus:
                    outputCode = 0x2d;
                    break;
                case VirtualKey.OEM_Plus:
                    outputCode = 0x2e;
                    break;
                case VirtualKey.OEM_Comma:
                    outputCode = 0x36;
                    break;
                case VirtualKey.OEM_Period:
                    outputCode = 0x37;
                    break;                    
                case VirtualKey.CapitalLock:
                    outputCode = 0x39;
                    break;
                // F1 to F12 are contiguous from 0x3a to 0x45; F13 to F24 form a separate run
                // starting at 0x68.
                case VirtualKey.F1:
                    outputCode = 0x3a;
                    break;
                case VirtualKey.F2:
                    outputCode = 0x3b;
                    break;
                case VirtualKey.F3:
                    outputCode = 0x3c;
                    break;
                case VirtualKey.F4:
                    outputCode = 0x3d;
                    break;
                case VirtualKey.F5:
                    outputCode = 0x3e;
                    break;
                case VirtualKey.F6:
                    outputCode = 0x3f;
                    break;
                case VirtualKey.F7:
                    outputCode = 0x40;
                    break;
                case VirtualKey.F8:
                    outputCode = 0x41;
                    break;
                case VirtualKey.F9:
                    outputCode = 0x42;
                    break;
                case VirtualKey.F10:
                    outputCode = 0x43;
                    break;
                case VirtualKey.F11:
                    outputCode = 0x44;
                    break;
                case VirtualKey.F12:
                    outputCode = 0x45;
                    break;
                case VirtualKey.Snapshot:
                    outputCode = 0x46;
                    break;
                case VirtualKey.Scroll:
                    outputCode = 0x47;
                    break;
                case VirtualKey.Pause:
                    outputCode = 0x48;
                    break;
                case VirtualKey.Insert:
                    outputCode = 0x49;
                    break;
                case VirtualKey.Home:
                    outputCode = 0x4a;
                    break;
                case VirtualKey.PageUp:
                    outputCode = 0x4b;
                    break;
                case VirtualKey.Delete:
                    outputCode = 0x4c;
                    break;
                case VirtualKey.End:
                    outputCode = 0x4d;
                    break;
                case VirtualKey.PageDown:
                    outputCode = 0x4e;
                    break;
                case VirtualKey.Right:
                    outputCode = 0x4f;
                    break;
                case VirtualKey.Left:
                    outputCode = 0x50;
                    break;
                case VirtualKey.Down:
                    outputCode = 0x51;
                    break;
                case VirtualKey.Up:
                    outputCode = 0x52;
                    break;
                // NumberKeyLock, the four keypad operators, the keypad digits and Decimal run from
                // 0x53 to 0x63 in order, with 0x58 skipped and NumberPad0 placed after NumberPad9.
                case VirtualKey.NumberKeyLock:
                    outputCode = 0x53;
                    break;
                case VirtualKey.Divide:
                    outputCode = 0x54;
                    break;
                case VirtualKey.Multiply:
                    outputCode = 0x55;
                    break;
                case VirtualKey.Subtract:
                    outputCode = 0x56;
                    break;
                case VirtualKey.Add:
                    outputCode = 0x57;
                    break;
                case VirtualKey.NumberPad1:
                    outputCode = 0x59;
                    break;
                case VirtualKey.NumberPad2:
                    outputCode = 0x5a;
                    break;
                case VirtualKey.NumberPad3:
                    outputCode = 0x5b;
                    break;
                case VirtualKey.NumberPad4:
                    outputCode = 0x5c;
                    break;
                case VirtualKey.NumberPad5:
                    outputCode = 0x5d;
                    break;
                case VirtualKey.NumberPad6:
                    outputCode = 0x5e;
                    break;
                case VirtualKey.NumberPad7:
                    outputCode = 0x5f;
                    break;
                case VirtualKey.NumberPad8:
                    outputCode = 0x60;
                    break;
                case VirtualKey.NumberPad9:
                    outputCode = 0x61;
                    break;
                case VirtualKey.NumberPad0:
                    outputCode = 0x62;
                    break;
                case VirtualKey.Decimal:
                    outputCode = 0x63;
                    break;
                case VirtualKey.Application:
                    outputCode = 0x65;
                    break;
                case VirtualKey.F13:
                    outputCode = 0x68;
                    break;
                case VirtualKey.F14:
                    outputCode = 0x69;
                    break;
                case VirtualKey.F15:
                    outputCode = 0x6a;
                    break;
                case VirtualKey.F16:
                    outputCode = 0x6b;
                    break;
                case VirtualKey.F17:
                    outputCode = 0x6c;
                    break;
                case VirtualKey.F18:
                    outputCode = 0x6d;
                    break;
                case VirtualKey.F19:
                    outputCode = 0x6e;
                    break;
                case VirtualKey.F20:
                    outputCode = 0x6f;
                    break;
                case VirtualKey.F21:
                    outputCode = 0x70;
                    break;
                case VirtualKey.F22:
                    outputCode = 0x71;
                    break;
                case VirtualKey.F23:
                    outputCode = 0x72;
                    break;
                case VirtualKey.F24:
                    outputCode = 0x73;
                    break;
                // The eight modifiers get 0xe0 to 0xe7 in the same order as the bits of
                // ToMakeModifykeyBytes (left Control, Shift, Menu, Windows, then right), so code
                // minus 0xe0 is that modifier's bit position.
                case VirtualKey.LeftControl:
                    outputCode = 0xe0;
                    break;
                case VirtualKey.LeftShift:
                    outputCode = 0xe1;
                    break;
                case VirtualKey.LeftMenu:
                    outputCode = 0xe2;
                    break;
                case VirtualKey.LeftWindows:
                    outputCode = 0xe3;
                    break;
                case VirtualKey.RightControl:
                    outputCode = 0xe4;
                    break;
                case VirtualKey.RightShift:
                    outputCode = 0xe5;
                    break;
                case VirtualKey.RightMenu:
                    outputCode = 0xe6;
                    break;
                case VirtualKey.RightWindows:
                    outputCode = 0xe7;
                    break;
                // Execute to Stop take 0x74 to 0x78, and the three volume keys take 0x7f to 0x81.
                case VirtualKey.Execute:
                    outputCode = 0x74;
                    break;
                case VirtualKey.Help:
                    outputCode = 0x75;
                    break;
                case VirtualKey.Menu:
                    outputCode = 0x76;
                    break;
                case VirtualKey.Select:
                    outputCode = 0x77;
                    break;
                case VirtualKey.Stop:
                    outputCode = 0x78;
                    break;
                case VirtualKey.VolumeMute:
                    outputCode = 0x7f;
                    break;
                case VirtualKey.VolumeUp:
                    outputCode = 0x80;
                    break;
                case VirtualKey.VolumeDown:
                    outputCode = 0x81;
                    break;
                default:
                    outputCode = 0x00;  // Not find type code sets to 0
                    break;
            }

            return outputCode;
        }        
    }
}
