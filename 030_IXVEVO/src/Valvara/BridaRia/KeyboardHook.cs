/*
 * Installs a desktop-wide low-level keyboard hook and turns Ctrl+Alt plus one of seven mapped
 * virtual-key codes into a GearSwitchHotkeys event. RegisterKeyboardHook hands the stored delegate
 * to user32. Every key message then reaches LowLevelKeyboardProc, which reads the live Ctrl and
 * Alt state, raises NewKeyboardMessage on a match and forwards the message to the next hook.
 * Dispose removes the hook.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.BridaRia.Structs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.BridaRia
{
    public class KeyboardHook : IDisposable
    {
        public enum KeyboardMessage
        {
            KeyDown = 0x0100,
            KeyUp = 0x0101,
            SysKeyDown = 0x0104,
            SysKeyUp = 0x0105,    
        }

        private delegate int LowLevelKeyboardProcDelegate(int nCode, int wParam, ref KBDLLHOOKSTRUCT lParam);
        
        /// <summary>
        /// Raised with a null sender and the hotkey's enum name as text, e.g. "CtrlAlt3"; listeners
        /// parse the name back.
        /// </summary>
        public event EventHandler<string> NewKeyboardMessage;
        /// <summary>
        /// Keys are vkCode values reported by the hook; any other key is ignored even with Ctrl and
        /// Alt held.
        /// </summary>
        private readonly Dictionary<int, GearSwitchHotkeys> _gearSwitchHotkeyMapping
           = new Dictionary<int, GearSwitchHotkeys>
           {
                { 0x31, GearSwitchHotkeys.CtrlAlt1 },
                { 0x32, GearSwitchHotkeys.CtrlAlt2 },
                { 0x33, GearSwitchHotkeys.CtrlAlt3 },
                { 0x34, GearSwitchHotkeys.CtrlAlt4 },
                { 0x35, GearSwitchHotkeys.CtrlAlt5 },
                { 0x36, GearSwitchHotkeys.CtrlAlt6 },
                { 0x37, GearSwitchHotkeys.CtrlAlt7 },
           };

        private IntPtr _hHook = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the delegate stays reachable while user32 holds a pointer to it; a
        /// temporary delegate could be collected between callbacks.
        /// </summary>
        LowLevelKeyboardProcDelegate hookProc = null;
        private const int WH_KEYBOARD_LL = 13;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProcDelegate lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("user32.dll")]
        private static extern int CallNextHookEx(int hHook, int nCode, int wParam, ref KBDLLHOOKSTRUCT lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("USER32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        public KeyboardHook()
        {
            hookProc = LowLevelKeyboardProc;
        }

        /// <summary>
        /// Thread id 0 hooks every thread on the desktop; callbacks arrive on the thread that calls
        /// this, so that thread needs a message loop.
        /// </summary>
        public bool RegisterKeyboardHook()
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                _hHook = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, GetModuleHandle(curModule.ModuleName), 0);
            }

            if (_hHook == IntPtr.Zero)
            {
                this.LogError($"{nameof(KeyboardHook)} : Fail to {nameof(RegisterKeyboardHook)}.");
                return false;
            }

            return true;
            
        }

        int LowLevelKeyboardProc(int nCode, int wParam, ref KBDLLHOOKSTRUCT lParam)
        {
            // The high bit of GetKeyState's short is set while a key is down: a pressed key's -128
            // (0xFF80) shifts to -1 and counts, a merely toggled key's 1 shifts to 0.
            bool ctrlDown = (GetKeyState((int)KeyInterceptor.VirtualKeyStates.VK_LCONTROL) | GetKeyState((int)KeyInterceptor.VirtualKeyStates.VK_RCONTROL)) >> 8 != 0;
            bool altDown = (GetKeyState((int)KeyInterceptor.VirtualKeyStates.VK_LMENU) | GetKeyState((int)KeyInterceptor.VirtualKeyStates.VK_RMENU)) >> 8 != 0;
            // Only plain KeyDown counts, so releasing the key never raises a second event.
            bool isKeyDown = wParam == (int)KeyboardMessage.KeyDown;

            if (ctrlDown && altDown && isKeyDown && _gearSwitchHotkeyMapping.TryGetValue(lParam._vkCode, out GearSwitchHotkeys hotkey))
            {
                NewKeyboardMessage?.Invoke(null, $"{hotkey}");
            }

            // Keys are observed, never swallowed; other hooks and the focused window still get
            // every press.
            return CallNextHookEx(0, nCode, wParam, ref lParam);
        }

        public void Dispose()
        {
            if (_hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hHook);
                _hHook = IntPtr.Zero;
            }
        }
    }
}
