/*
 * Installs a low-level keyboard hook for every thread (thread id 0) and watches for four key-down
 * chords: Ctrl+Alt+F9, Shift+F2, Shift+F6 and Shift+F7. Each match raises NewKeyboardMessage with
 * a string code ("3", "0", "1" or "2"). Dispose removes the hook.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    public class KeyboardHook : IDisposable
    {
        const Int32 WH_KEYBOARD_LL = 13;

        private IntPtr hHook;
        /// <summary>
        /// Holds the delegate passed to native code so the garbage collector cannot reclaim it
        /// while the hook is installed.
        /// </summary>
        private LowLevelKeyboardProcDelegate hookProc;

        [DllImport("user32.dll")]
        static extern IntPtr SetWindowsHookEx(Int32 idHook, LowLevelKeyboardProcDelegate lpfn, IntPtr hMod, Int32 dwThreadId);

        [DllImport("user32.dll")]
        private static extern Boolean UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("user32.dll")]
        private static extern Int32 CallNextHookEx(Int32 hHook, Int32 nCode, Int32 wParam, ref KBDLLHOOKSTRUCT lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetModuleHandle(String lpModuleName);

        [DllImport("USER32.dll")]
        public static extern Int16 GetKeyState(Int32 nVirtKey);

        public bool WinKeyDisable { get; set; }

        /// <summary>
        /// Field order and sizes mirror the native structure, because the marshaller maps it by
        /// layout; only vkCode is read here.
        /// </summary>
        private struct KBDLLHOOKSTRUCT
        {
            public Int32 vkCode;
            Int32 scanCode;
            public Int32 flags;
            Int32 time;
            Int32 dwExtraInfo;
        }

        public enum KeyboardMessage : int
        {
            KeyDown = 0x0100,
            KeyUp = 0x0101,
            SysKeyDown = 0x0104,
            SysKeyUp = 0x0105
        };

        private delegate Int32 LowLevelKeyboardProcDelegate(Int32 nCode, Int32 wParam, ref KBDLLHOOKSTRUCT lParam);

        public event EventHandler<string> NewKeyboardMessage;

        public KeyboardHook()
        {
            hookProc = LowLevelKeyboardProc;
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                hHook = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, GetModuleHandle(curModule.ModuleName), 0);
            }
            // A failed install is only logged; the object is still created and no events will
            // fire.
            if (hHook == IntPtr.Zero)
            {
                this.LogError("KeyboardHook : Fail to initialize hook.");
            }
        }

        private Int32 LowLevelKeyboardProc(Int32 nCode, Int32 wParam, ref KBDLLHOOKSTRUCT lParam)
        {            
            // The high bit of GetKeyState means "down" and makes the Int16 negative, so >>8 stays
            // nonzero (-128 >> 8 = -1), while the toggle bit alone gives 1 >> 8 = 0.
            if ((GetKeyState(0xA2) | GetKeyState(0xA3)) >> 8 != 0)//if LCtrl/RCtrl still pressed
            {
                if ((GetKeyState(0xA4) | GetKeyState(0xA5)) >> 8 != 0 && //LAlt/RAlt is pressed
                    lParam.vkCode == 0x78 && wParam == (Int32)KeyboardMessage.KeyDown) //F9 is pressed
                {
                    NewKeyboardMessage?.Invoke(null, "3");
                }
            }
            else if ((GetKeyState(160) | GetKeyState(161)) >> 8 != 0) //if LShift/RShift still pressed
            {

                if (lParam.vkCode == 0x71 && wParam == (Int32)KeyboardMessage.KeyDown) //F2 is pressed
                {
                    NewKeyboardMessage?.Invoke(null, "0");
                }
                else if (lParam.vkCode == 0x75 && wParam == (Int32)KeyboardMessage.KeyDown) //F6 is pressed
                {
                    NewKeyboardMessage?.Invoke(null, "1");
                }
                else if (lParam.vkCode == 0x76 && wParam == (Int32)KeyboardMessage.KeyDown) //F7 is pressed
                {
                    NewKeyboardMessage?.Invoke(null, "2");
                }
            }

            // The result of the next hook is always returned, so matched keys still reach other
            // applications.
            return CallNextHookEx(0, nCode, wParam, ref lParam);
        }

        public void Dispose()
        {
            UnhookWindowsHookEx(hHook);
        }
    }
}
