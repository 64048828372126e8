using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IXVEVO.Omen.Core.Common.MessageHook
{
    /// <summary>
    /// Low-level mouse hook that republishes mouse input as the Mouse*EventObject events
    /// (Payload.Object is a System.Windows.Forms.MouseEventArgs). An event is only built while
    /// its subscriber count, kept by OmenHwndSourceHook, is above zero.
    /// </summary>
    public class BackgroundMouseHook : IDisposable
    {
        public static int MouseDownEventCount;
        public static int MouseUpEventCount;
        public static int MouseClickEventCount;
        public static int MouseDoubleClickEventCount;
        public static int MouseWheelEventCount;
        public static int MouseMoveEventCount;

        private const int WH_MOUSE_LL = 14;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MBUTTONUP = 0x0208;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_XBUTTONDOWN = 0x020B;
        private const int WM_XBUTTONUP = 0x020C;

        [StructLayout(LayoutKind.Sequential)]
        private struct MSLLHOOKSTRUCT
        {
            public int x;
            public int y;
            public int mouseData;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, ref MSLLHOOKSTRUCT lParam);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("User32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, ref MSLLHOOKSTRUCT lParam);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        private readonly LowLevelMouseProc _hookProc;
        private IntPtr _hookHandle = IntPtr.Zero;
        private MouseButtons _pressedButton = MouseButtons.None;
        private MouseButtons _lastClickButton = MouseButtons.None;
        private int _lastClickTime;

        public BackgroundMouseHook()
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
                _hookHandle = SetWindowsHookEx(WH_MOUSE_LL, _hookProc, GetModuleHandle(module.ModuleName), 0);
            }
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, ref MSLLHOOKSTRUCT lParam)
        {
            if (nCode >= 0)
            {
                HandleMessage((int)wParam, wParam, lParam);
            }
            return CallNextHookEx(_hookHandle, nCode, wParam, ref lParam);
        }

        private void HandleMessage(int message, IntPtr wParam, MSLLHOOKSTRUCT data)
        {
            switch (message)
            {
                case WM_MOUSEMOVE:
                    if (MouseMoveEventCount > 0)
                    {
                        Publish<MouseMoveEventObject>(message, wParam, MouseButtons.None, 0, data);
                    }
                    break;
                case WM_MOUSEWHEEL:
                    if (MouseWheelEventCount > 0)
                    {
                        Publish<MouseWheelEventObject>(message, wParam, MouseButtons.None, 0, data, (short)(data.mouseData >> 16));
                    }
                    break;
                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                case WM_XBUTTONDOWN:
                    _pressedButton = GetButton(message, data.mouseData);
                    if (MouseDownEventCount > 0)
                    {
                        Publish<MouseDownEventObject>(message, wParam, _pressedButton, 1, data);
                    }
                    break;
                case WM_LBUTTONUP:
                case WM_RBUTTONUP:
                case WM_MBUTTONUP:
                case WM_XBUTTONUP:
                    MouseButtons button = GetButton(message, data.mouseData);
                    if (MouseUpEventCount > 0)
                    {
                        Publish<MouseUpEventObject>(message, wParam, button, 1, data);
                    }
                    if (button == _pressedButton)
                    {
                        HandleClick(message, wParam, button, data);
                    }
                    _pressedButton = MouseButtons.None;
                    break;
            }
        }

        /// <summary>
        /// A press and release of one button is a click; a second click of the same button within
        /// the system double-click time is a double click.
        /// </summary>
        private void HandleClick(int message, IntPtr wParam, MouseButtons button, MSLLHOOKSTRUCT data)
        {
            bool isDoubleClick = button == _lastClickButton
                && unchecked(data.time - _lastClickTime) <= SystemInformation.DoubleClickTime;
            if (isDoubleClick)
            {
                _lastClickButton = MouseButtons.None;
                if (MouseDoubleClickEventCount > 0)
                {
                    Publish<MouseDoubleClickEventObject>(message, wParam, button, 2, data);
                }
            }
            else
            {
                _lastClickButton = button;
                _lastClickTime = data.time;
                if (MouseClickEventCount > 0)
                {
                    Publish<MouseClickEventObject>(message, wParam, button, 1, data);
                }
            }
        }

        private static MouseButtons GetButton(int message, int mouseData)
        {
            switch (message)
            {
                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                    return MouseButtons.Left;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                    return MouseButtons.Right;
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    return MouseButtons.Middle;
                default:
                    return (mouseData >> 16) == 1 ? MouseButtons.XButton1 : MouseButtons.XButton2;
            }
        }

        private static void Publish<T>(int message, IntPtr wParam, MouseButtons button, int clicks, MSLLHOOKSTRUCT data, int delta = 0)
            where T : MessageEventObject, new()
        {
            T eventObject = new T
            {
                Payload = new MsgPayload
                {
                    Msg = message,
                    Flags = wParam,
                    Object = new MouseEventExtArgs(button, clicks, data.x, data.y, delta, data.time)
                }
            };
            new PublishEvent(eventObject).Publish<T>();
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
