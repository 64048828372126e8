using System;
using System.Windows;
using System.Windows.Interop;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    /// <summary>
    /// While IsLocked is true the window refuses system move commands (title-bar drag, Alt+Space
    /// Move), so the user cannot move it.
    /// </summary>
    public static class WindowLocker
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;

        public static bool GetIsLocked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLockedProperty);
        }

        public static void SetIsLocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLockedProperty, value);
        }

        private static void OnIsLockedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window && HwndSource.FromHwnd(new WindowInteropHelper(window).EnsureHandle()) is HwndSource source)
            {
                source.RemoveHook(LockHook);
                if ((bool)e.NewValue)
                {
                    source.AddHook(LockHook);
                }
            }
        }

        private static IntPtr LockHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND && (wParam.ToInt32() & 0xFFF0) == SC_MOVE)
            {
                handled = true;
            }
            return IntPtr.Zero;
        }

        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.RegisterAttached("IsLocked", typeof(bool), typeof(WindowLocker), new UIPropertyMetadata(false, OnIsLockedPropertyChanged));
    }
}
