using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.MessageHook
{
    /// <summary>
    /// Low-level keyboard hook that republishes key presses as KeyDownEventObject and
    /// KeyUpEventObject (Payload.Object is a KeyboardHookEventArgs). Keys are never swallowed.
    /// </summary>
    public class KeyboardHook : IDisposable
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        [StructLayout(LayoutKind.Sequential)]
        private struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("User32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        // Kept in a field so the delegate is not collected while the hook is set.
        private readonly LowLevelKeyboardProc _hookProc;
        private IntPtr _hookHandle = IntPtr.Zero;

        public KeyboardHook()
        {
            _hookProc = HookCallback;
        }

        public void StartHook()
        {
            if (_hookHandle != IntPtr.Zero)
            {
                return;
            }
            using (Process process = Process.GetCurrentProcess())
            using (ProcessModule module = process.MainModule)
            {
                _hookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, _hookProc, GetModuleHandle(module.ModuleName), 0);
            }
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam)
        {
            if (nCode >= 0)
            {
                int message = (int)wParam;
                MsgPayload payload = new MsgPayload
                {
                    Msg = message,
                    Flags = wParam,
                    Object = new KeyboardHookEventArgs(lParam.vkCode) { ScanCode = (uint)lParam.scanCode, Time = lParam.time }
                };
                if (message == WM_KEYDOWN || message == WM_SYSKEYDOWN)
                {
                    new PublishEvent(new KeyDownEventObject { Payload = payload }).Publish<KeyDownEventObject>();
                }
                else if (message == WM_KEYUP || message == WM_SYSKEYUP)
                {
                    new PublishEvent(new KeyUpEventObject { Payload = payload }).Publish<KeyUpEventObject>();
                }
            }
            return CallNextHookEx(_hookHandle, nCode, wParam, ref lParam);
        }

        public void Dispose()
        {
            if (_hookHandle != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hookHandle);
                _hookHandle = IntPtr.Zero;
            }
        }
    }
}
