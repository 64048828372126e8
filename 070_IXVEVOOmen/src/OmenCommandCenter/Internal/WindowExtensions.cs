using System.Windows;

namespace IXVEVO.Omen.OmenCommandCenter.Internal {
    internal static class WindowExtensions {
        internal static void BringToForeground(this Window window) {
            // A minimized or hidden window is restored to Normal first; a maximized visible window
            // keeps its state.
            if (window.WindowState == WindowState.Minimized || window.Visibility == Visibility.Hidden) {
                window.WindowState = WindowState.Normal;
            }

            // According to some sources these steps gurantee that an app will be brought to foreground.
            window.Show();
            BringToTop(window);
        }

        /// <summary>
        /// Setting Topmost on and then off raises the window above others without leaving it pinned
        /// on top.
        /// </summary>
        internal static void BringToTop(this Window window) {
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
