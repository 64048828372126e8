using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
    internal static class WindowExtensions
    {
        /// <summary>
        /// Restores, shows and raises the window, in that order.
        /// </summary>
        internal static void BringToForeground(this Window window)
        {
            // Restore from a minimized state
            if (window.WindowState == WindowState.Minimized || window.Visibility == Visibility.Hidden)
            {
                // A hidden window is also reset to Normal so it does not reappear minimized.
                window.WindowState = WindowState.Normal;
            }

            // Show it
            window.Show();

            // Bring it to the top anyhow
            BringToTop(window);
        }

        internal static void BringToTop(this Window window)
        {
            // Ensure that the window is at the top visually, and sets it focused
            window.Topmost = true;
            // Toggling Topmost on then off lifts the window above others without leaving it pinned
            // on top.
            window.Topmost = false;
        }
    }
}
