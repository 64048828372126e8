/*
 * Translates recorded keyboard input into the codes the MCU macro format stores.
 * ExchangeScanCodeToUSBKeyboard turns a scan code into one key byte, and ToMakeModifykeyBytes
 * turns a virtual key into a modifier bit; both are stateless lookups that answer 0 when there is
 * no mapping. KeyCollectionToBytesForMCU calls both for every key event and uses a non-zero
 * modifier result to choose whether the event edits the modifier byte or the list of held key
 * codes. A key therefore counts as a modifier by its VKey, not by its scan code.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data
{
    public class KeyToUSBHelper
    {
        
        /// <summary>
        /// Only the low 7 bits of inputCode pick a case, so codes that differ only above bit 6 map
        /// alike: 0xDB and 0x15B both reduce to 0x5B and give 0xE3. Any value without a case
        /// returns 0.
        /// </summary>
        public static uint ExchangeScanCodeToUSBKeyboard(uint inputCode)
        {
            // 0 is also what KeyCollectionToBytesForMCU writes into an empty key slot, and its
            // duplicate check treats an unmapped key as already held whenever such an empty slot
            // exists.
            uint output = 0x00;
            switch (inputCode & 127)//MAKECODE_MASK
            {
                // Number row: each case returns the USBKeyboard constant of the same name, so
                // supporting another key means adding a matching pair to KeyScanCode and
                // USBKeyboard plus a case here.
                case KeyScanCode.Escape:
                    output = USBKeyboard.Escape;
                    break;
                case KeyScanCode.n1:
                    output = USBKeyboard.n1;
                    break;
                case KeyScanCode.n2:
                    output = USBKeyboard.n2;
                    break;
                case KeyScanCode.n3:
                    output = USBKeyboard.n3;
                    break;
                case KeyScanCode.n4:
                    output = USBKeyboard.n4;
                    break;
                case KeyScanCode.n5:
                    output = USBKeyboard.n5;
                    break;
                case KeyScanCode.n6:
                    output = USBKeyboard.n6;
                    break;
                case KeyScanCode.n7:
                    output = USBKeyboard.n7;
                    break;
                case KeyScanCode.n8:
                    output = USBKeyboard.n8;
                    break;
                case KeyScanCode.n9:
                    output = USBKeyboard.n9;
                    break;
                case KeyScanCode.n0:
                    output = USBKeyboard.n0;
                    break;
                case KeyScanCode.Minus:
                    output = USBKeyboard.Minus;
                    break;
                case KeyScanCode.Equal:
                    output = USBKeyboard.Equal;
                    break;
                case KeyScanCode.Back:
                    output = USBKeyboard.Back;
                    break;

                // Letter and punctuation rows follow the same one-to-one naming pattern as the
                // number row.
                case KeyScanCode.Tab:
                    output = USBKeyboard.Tab;
                    break;
                case KeyScanCode.Q:
                    output = USBKeyboard.Q;
                    break;
                case KeyScanCode.W:
                    output = USBKeyboard.W;
                    break;
                case KeyScanCode.E:
                    output = USBKeyboard.E;
                    break;
                case KeyScanCode.R:
                    output = USBKeyboard.R;
                    break;
                case KeyScanCode.T:
                    output = USBKeyboard.T;
                    break;
                case KeyScanCode.Y:
                    output = USBKeyboard.Y;
                    break;
                case KeyScanCode.U:
                    output = USBKeyboard.U;
                    break;
                case KeyScanCode.I:
                    output = USBKeyboard.I;
                    break;
                case KeyScanCode.O:
                    output = USBKeyboard.O;
                    break;
                case KeyScanCode.P:
                    output = USBKeyboard.P;
                    break;
                case KeyScanCode.LeftBracket:
                    output = USBKeyboard.LeftBracket;
                    break;
                case KeyScanCode.RightBracket:
                    output = USBKeyboard.RightBracket;
                    break;
                case KeyScanCode.Enter:
                    output = USBKeyboard.Enter;
                    break;
                // Modifier keys also get a key code here. When the event's VKey is a modifier,
                // KeyCollectionToBytesForMCU sets a bit in the modifier byte instead and never
                // stores this code.
                case KeyScanCode.LeftControl:
                    output = USBKeyboard.LeftControl;
                    break;
                case KeyScanCode.A:
                    output = USBKeyboard.A;
                    break;
                case KeyScanCode.S:
                    output = USBKeyboard.S;
                    break;
                case KeyScanCode.D:
                    output = USBKeyboard.D;
                    break;
                case KeyScanCode.F:
                    output = USBKeyboard.F;
                    break;
                case KeyScanCode.G:
                    output = USBKeyboard.G;
                    break;
                case KeyScanCode.H:
                    output = USBKeyboard.H;
                    break;
                case KeyScanCode.J:
                    output = USBKeyboard.J;
                    break;
                case KeyScanCode.K:
                    output = USBKeyboard.K;
                    break;
                case KeyScanCode.L:
                    output = USBKeyboard.L;
                    break;
                case KeyScanCode.SemiColon:
                    output = USBKeyboard.SemiColon;
                    break;
                case KeyScanCode.Singlequote:
                    output = USBKeyboard.Singlequote;
                    break;
                case KeyScanCode.Backquote:
                    output = USBKeyboard.Backquote;
                    break;
                case KeyScanCode.LeftShift:
                    output = USBKeyboard.LeftShift;
                    break;
                case KeyScanCode.Backslash:
                    output = USBKeyboard.Backslash;
                    break;
                case KeyScanCode.Z:
                    output = USBKeyboard.Z;
                    break;
                case KeyScanCode.X:
                    output = USBKeyboard.X;
                    break;
                case KeyScanCode.C:
                    output = USBKeyboard.C;
                    break;
                case KeyScanCode.V:
                    output = USBKeyboard.V;
                    break;
                case KeyScanCode.B:
                    output = USBKeyboard.B;
                    break;
                case KeyScanCode.N:
                    output = USBKeyboard.N;
                    break;
                case KeyScanCode.M:
                    output = USBKeyboard.M;
                    break;
                case KeyScanCode.Comma:
                    output = USBKeyboard.Comma;
                    break;
                case KeyScanCode.Dot:
                    output = USBKeyboard.Dot;
                    break;
                case KeyScanCode.Slash:
                    output = USBKeyboard.Slash;
                    break;
                case KeyScanCode.RightShift:
                    output = USBKeyboard.RightShift;
                    break;
                case KeyScanCode.PrintScreenSysRq:
                    output = USBKeyboard.PrintScreenSysRq;
                    break;
                case KeyScanCode.LeftAlt:
                    output = USBKeyboard.LeftAlt;
                    break;
                case KeyScanCode.Space:
                    output = USBKeyboard.Space;
                    break;
                // CapsLock is listed but yields 0, the same as an unmapped key, so at most it
                // produces an empty key byte in a frame.
                case KeyScanCode.CapsLock:
                    output = 0x00;
                    break;
                case KeyScanCode.F1:
                    output = USBKeyboard.F1;
                    break;
                case KeyScanCode.F2:
                    output = USBKeyboard.F2;
                    break;
                case KeyScanCode.F3:
                    output = USBKeyboard.F3;
                    break;
                case KeyScanCode.F4:
                    output = USBKeyboard.F4;
                    break;
                case KeyScanCode.F5:
                    output = USBKeyboard.F5;
                    break;
                case KeyScanCode.F6:
                    output = USBKeyboard.F6;
                    break;
                case KeyScanCode.F7:
                    output = USBKeyboard.F7;
                    break;
                case KeyScanCode.F8:
                    output = USBKeyboard.F8;
                    break;
                case KeyScanCode.F9:
                    output = USBKeyboard.F9;
                    break;
                case KeyScanCode.F10:
                    output = USBKeyboard.F10;
                    break;
                // NumLock and ScrollLock keep named USBKeyboard constants, while most of the
                // keypad cases after them use literals.
                case KeyScanCode.NumLock:
                    output = USBKeyboard.NumLock;
                    break;
                case KeyScanCode.ScrollLock:
                    output = USBKeyboard.ScrollLock;
                    break;
                // Keypad digits other than P5, and Decimal, return literal codes instead of
                // USBKeyboard constants. Subtract, Add and P5 still use named constants.
                case KeyScanCode.P7:
                    output = 0x4A;
                    break;
                case KeyScanCode.P8:
                    output = 0x52;
                    break;
                case KeyScanCode.P9:
                    output = 0x4B;
                    break;
                case KeyScanCode.Subtract:
                    output = USBKeyboard.Subtract;
                    break;
                case KeyScanCode.P4:
                    output = 0x50;
                    break;
                case KeyScanCode.P5:
                    output = USBKeyboard.P5;
                    break;
                case KeyScanCode.P6:
                    output = 0x4F;
                    break;
                case KeyScanCode.Add:
                    output = USBKeyboard.Add;
                    break;
                case KeyScanCode.P1:
                    output = 0x4D;
                    break;
                case KeyScanCode.P2:
                    output = 0x51;
                    break;
                case KeyScanCode.P3:
                    output = 0x4E;
                    break;
                // These literals are not tied to USBKeyboard, so changing a USBKeyboard constant
                // leaves them as they are.
                case KeyScanCode.P0:
                    output = 0x49;
                    break;
                case KeyScanCode.Decimal:
                    output = 0x4C;
                    break;
                // Case order does not affect the result, because C# requires every case value in a
                // switch to be distinct.
                case KeyScanCode.F11:
                    output = USBKeyboard.F11;
                    break;
                case KeyScanCode.F12:
                    output = USBKeyboard.F12;
                    break;
                // Two raw case values, 0x5B and 0x5C, are matched without a KeyScanCode name and
                // return literal codes. Any input whose low 7 bits equal one of them lands here.
                case 0x5B:
                    output = 0xE3;
                    break;
                case 0x5C:
                    output = 0xE7;
                    break;
                default:
                    output = 0x00;
                    break;

            }

            return output;
        }
       

        /// <summary>
        /// Reads only keyInfo.VKey, never ScanCode, so keyInfo must not be null. It returns the
        /// USBKeyboard.Modify bit for the eight left and right Control, Shift, Menu and Windows
        /// keys: Menu maps to Alt and Windows maps to GUI. KeyDown ORs this bit into a running mask
        /// and KeyUp XORs it out, so each key needs its own distinct bit for the mask to track
        /// several held modifiers.
        /// </summary>
        public static byte ToMakeModifykeyBytes(KeyInfo keyInfo)
        {
            // Held as uint and narrowed at return, so only the low 8 bits of a Modify constant
            // survive the cast.
            uint modifykeyByte = 0x00;
            switch (keyInfo.VKey)
            {
                case VirtualKey.LeftControl:
                    modifykeyByte = USBKeyboard.Modify.LeftControl;
                    break;
                case VirtualKey.LeftShift:
                    modifykeyByte = USBKeyboard.Modify.LeftShift;
                    break;
                case VirtualKey.LeftMenu:
                    modifykeyByte = USBKeyboard.Modify.LeftAlt;
                    break;
                case VirtualKey.LeftWindows:
                    modifykeyByte = USBKeyboard.Modify.LeftGUI;
                    break;
                case VirtualKey.RightControl:
                    modifykeyByte = USBKeyboard.Modify.RightControl;
                    break;
                case VirtualKey.RightShift:
                    modifykeyByte = USBKeyboard.Modify.RightShift;
                    break;
                case VirtualKey.RightMenu:
                    modifykeyByte = USBKeyboard.Modify.RightAlt;
                    break;
                case VirtualKey.RightWindows:
                    modifykeyByte = USBKeyboard.Modify.RightGUI;
                    break;
                // Non-modifier keys leave 0, which the caller reads as "not a modifier".
                default:
                    break;
            }

            return (byte)modifykeyByte;
        }
        
    }
}
