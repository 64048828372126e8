using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OMENOverlayLib.Utilities
{
    /// <summary>
    /// Watches the foreground window: after Register, every switch of the foreground window raises
    /// ActiveWindowChanged with the new window's title and handle, until UnRegister. The hook is
    /// out of context, so the event arrives on the thread that called Register (it needs a message loop).
    /// </summary>
    public class ActiveWindow
    {
        public delegate void ActiveWindowChangedHandler(object sender, string windowHeader, IntPtr hwnd);
        public event ActiveWindowChangedHandler ActiveWindowChanged;

        private delegate void WinEventDelegate(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime);

        private const uint EVENT_SYSTEM_FOREGROUND = 0x0003;
        private const uint WINEVENT_OUTOFCONTEXT = 0x0000;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventDelegate lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        [DllImport("user32.dll")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        // Kept in a field so the delegate handed to the system is not collected.
        private readonly WinEventDelegate _procDelegate;
        private IntPtr _hook = IntPtr.Zero;

        public ActiveWindow()
        {
            _procDelegate = WinEventProc;
        }

        public void Register()
        {
            if (_hook == IntPtr.Zero)
            {
                _hook = SetWinEventHook(EVENT_SYSTEM_FOREGROUND, EVENT_SYSTEM_FOREGROUND, IntPtr.Zero, _procDelegate, 0, 0, WINEVENT_OUTOFCONTEXT);
            }
        }

        public void UnRegister()
        {
            if (_hook != IntPtr.Zero)
            {
                UnhookWinEvent(_hook);
                _hook = IntPtr.Zero;
            }
        }

        private void WinEventProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            StringBuilder title = new StringBuilder(GetWindowTextLength(hwnd) + 1);
            GetWindowText(hwnd, title, title.Capacity);
            ActiveWindowChanged?.Invoke(this, title.ToString(), hwnd);
        }
    }
}
