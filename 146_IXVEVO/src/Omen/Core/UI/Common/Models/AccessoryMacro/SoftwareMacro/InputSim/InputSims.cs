/*
 * Sends synthetic keyboard input through the Win32 SendInput function: each public method builds
 * an INPUT array with InputBuilder and hands it to one private sender.
 */
using System;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    public class InputSims
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint numberOfInputs, INPUT[] inputs, int sizeOfInputStructure);

        public void SendExtendedKey(VirtualKeyCode virtualKeyCode)
        {
            var inputBuilder = new InputBuilder().AddKeyPress(virtualKeyCode);
            var inputList = inputBuilder.ToArray();
            SendSimulatedInput(inputList);
        }

        public void TextEntry(string text)
        {
            if (text.Length > Int32.MaxValue)
            {
                throw new ArgumentException("The text parameter is too long. It must be less than " + Int32.MaxValue + " characters.", "text");
            }

            var inputBuilder = new InputBuilder().AddCharacters(text);
            var inputList = inputBuilder.ToArray();
            SendSimulatedInput(inputList);
        }

        /// <summary>
        /// Skips the native call for a null or empty array; otherwise passes the element count and
        /// Marshal.SizeOf(INPUT), which SendInput needs to read the array, and ignores the call's
        /// return value.
        /// </summary>
        private void SendSimulatedInput(INPUT[] inputs)
        {
            if (inputs == null) return;
            if (inputs.Length == 0) return;

            SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(INPUT)));
        }
    }
}
