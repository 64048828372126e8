/*
 * Raises a window to the front, restoring it first when it is minimized or hidden.
 */
using System.Windows;

namespace IXVEVO.Omen.Onboarding.Extensions
{
    internal static class WindowExtensions
    {
        internal static void BringToForeground(this Window window)
        {
            if (window.WindowState == WindowState.Minimized || window.Visibility == Visibility.Hidden)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Show();
            // Setting Topmost true and then false lifts the window above the others once without
            // leaving it pinned on top.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
