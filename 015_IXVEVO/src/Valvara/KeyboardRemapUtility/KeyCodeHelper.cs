using System;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.KeyboardRemapUtility
{
    /// <summary>
    /// Wraps user32 calls that translate virtual keys and scan codes through a keyboard layout.
    /// </summary>
    public static class KeyCodeHelper
    {
        #region WIN32 api

        /// <summary>
        /// These are the uMapType values passed to MapVirtualKeyExW.
        /// </summary>
        public static uint MAPVK_VK_TO_VSC = 0x00;
        public static uint MAPVK_VSC_TO_VK = 0x01;
        public static uint MAPVK_VK_TO_CHAR = 0x02;
        public static uint MAPVK_VSC_TO_VK_EX = 0x03;

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, IntPtr proccess);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling=true)]
        public static extern System.IntPtr GetKeyboardLayout(uint flags);

        [DllImport("user32.dll", ExactSpelling = true)]
        public static extern bool UnloadKeyboardLayout(System.IntPtr dwhkl);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
        public static extern uint MapVirtualKeyExW(uint uCode, uint uMapType, System.IntPtr dwhkl);

        #endregion WIN32 api

        /// <summary>
        /// get the character of the key code in the cuttent keyboard layout
        /// </summary>
        /// <param name="virtualKeyCode">Virtual key code</param>
        /// <returns>the character of the key code in the cuttent keyboard layout</returns>
        public static string GetSymbol(int virtualKeyCode)
        {
            // "NA" is returned when the key has no character in the layout or when a call throws.
            string symbol = "NA";
            // Passing IntPtr.Zero for the process id asks only for the thread id. The layout is
            // then that of the foreground window's thread, so the symbol follows the app the user
            // is typing into, not this process. For dead keys MAPVK_VK_TO_CHAR sets the top bit,
            // and the char cast keeps only the low 16 bits.
            try
            {
                // use current keyboard layout
                IntPtr layout = GetKeyboardLayout(GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero));

                // get the key code with the current layout
                uint keyCode = MapVirtualKeyExW((uint)virtualKeyCode, KeyCodeHelper.MAPVK_VK_TO_CHAR, layout);

                // convert key code to string
                if (keyCode != 0)
                    symbol = ((char)keyCode).ToString();
            }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP KeyCodeHelper GetSymbol " + ex.ToString());
            }
            return symbol;
        }

        /// <summary>
        /// Get virtual key code from a virtual scan code
        /// </summary>
        /// <param name="vScanCode">virtual Scan Code</param>
        /// <returns>The virtual key code integer equivalent of the virtual scan code</returns>
        public static int GetVirtualKeyCode(int vScanCode)
        {
            // set default return -1
            int vkCode = -1;
            // Unlike GetSymbol, GetKeyboardLayout(0) reads the calling thread's layout.
            // MapVirtualKeyExW returns 0 for an unmapped scan code, so 0 means no mapping. -1
            // means a call threw.
            try
            {
                // use current keyboard layout
                IntPtr layout = GetKeyboardLayout(0);

                // Mapping virtual Scan Code to literal virtual key code
                vkCode = Convert.ToInt32(MapVirtualKeyExW((uint)vScanCode, KeyCodeHelper.MAPVK_VSC_TO_VK, layout));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP GetVirtualKeyCode VSC " + ex.ToString());
            }

            return vkCode;
        }
    }

}
