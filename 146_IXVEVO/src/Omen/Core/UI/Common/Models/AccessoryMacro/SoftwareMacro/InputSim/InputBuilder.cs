using System.Collections.Generic;
using WindowsInput.Native;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Collects keyboard INPUT events for SendInput.
    /// </summary>
    internal class InputBuilder
    {
        private readonly List<INPUT> _inputList = new List<INPUT>();

        public INPUT[] ToArray()
        {
            return _inputList.ToArray();
        }

        public InputBuilder AddKeyPress(VirtualKeyCode keyCode)
        {
            AddKey((ushort)keyCode, 0, IsExtendedKey(keyCode) ? (uint)KeyboardFlag.ExtendedKey : 0);
            AddKey((ushort)keyCode, 0, (IsExtendedKey(keyCode) ? (uint)KeyboardFlag.ExtendedKey : 0) | (uint)KeyboardFlag.KeyUp);
            return this;
        }

        public InputBuilder AddCharacters(string characters)
        {
            foreach (char character in characters)
            {
                AddKey(0, character, (uint)KeyboardFlag.Unicode);
                AddKey(0, character, (uint)KeyboardFlag.Unicode | (uint)KeyboardFlag.KeyUp);
            }
            return this;
        }

        private void AddKey(ushort keyCode, ushort scan, uint flags)
        {
            var input = new INPUT { Type = (uint)InputType.Keyboard };
            input.Data.Keyboard = new KEYBDINPUT { KeyCode = keyCode, Scan = scan, Flags = flags, Time = 0, ExtraInfo = 0 };
            _inputList.Add(input);
        }

        private static bool IsExtendedKey(VirtualKeyCode keyCode)
        {
            switch (keyCode)
            {
                case VirtualKeyCode.MENU:
                case VirtualKeyCode.RMENU:
                case VirtualKeyCode.CONTROL:
                case VirtualKeyCode.RCONTROL:
                case VirtualKeyCode.INSERT:
                case VirtualKeyCode.DELETE:
                case VirtualKeyCode.HOME:
                case VirtualKeyCode.END:
                case VirtualKeyCode.PRIOR:
                case VirtualKeyCode.NEXT:
                case VirtualKeyCode.RIGHT:
                case VirtualKeyCode.UP:
                case VirtualKeyCode.LEFT:
                case VirtualKeyCode.DOWN:
                case VirtualKeyCode.NUMLOCK:
                case VirtualKeyCode.CANCEL:
                case VirtualKeyCode.SNAPSHOT:
                case VirtualKeyCode.DIVIDE:
                    return true;
                default:
                    return false;
            }
        }
    }
}
