/*
 * Code-behind for the standalone mask window that the module creates for second-display launches.
 * The constructor subscribes to the mask toggle event and arranges for the window to close when
 * the application's main window closes. On load, if the launch flag is set and the HPSEU
 * connection check returns true, the window moves to the working area of the screen whose device
 * name matches the second-display name. It is then maximized, shown and locked. A false toggle
 * unlocks, hides, closes and unsubscribes the window, and a true toggle shows it.
 */
using IXVEVO.Omen.Core.Common.HpseuSetting;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;


namespace IXVEVO.Omen.MiniShellMaskModule.Views
{
    public partial class MiniShellMaskWindow
    {

        /// <summary>
        /// Win32 MoveWindow takes position and size in screen pixels; passing true for repaint
        /// redraws the window after the move.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint);

        public MiniShellMaskWindow()
        {
            InitializeComponent();
            Core.Common.Events.OmenPubSubEventBase<Core.UI.Common.ToggleMiniShellMaskEvent, bool>.Instance.Subscribe(OnToggleMiniShellMaskEvent);
            System.Windows.Application.Current.MainWindow.Closed += MainWindow_Closed;
        }

        /// <summary>
        /// Closing here keeps the mask window from staying open after the main window has gone.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            Close();
        }

        private void OnToggleMiniShellMaskEvent(bool show)
        {
            if (!show)
            {
                // The lock is cleared before closing, and the 100 ms sleep blocks the calling
                // thread before Hide and Close run.
                Core.UI.Common.AttachedProperties.WindowLocker.SetIsLocked(this, false);
                System.Threading.Thread.Sleep(100);
                Hide();
                Close();

                Core.Common.Events.OmenPubSubEventBase<Core.UI.Common.ToggleMiniShellMaskEvent, bool>.Instance.Unsubscribe(OnToggleMiniShellMaskEvent);
            }
            else
            {
                Show();
            }
        }

        private void MiniShellMaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((bool)System.Windows.Application.Current.Properties["omencommandcenter:LaunchOnDrax2ndDisplay"] && HpseuSettingHelper.IsConnectedToHpseu(2000))
            {
                // get the handle fo the window we want to move
                IntPtr hwnd = new WindowInteropHelper(this).Handle;

                // Device names are compared without regard to case, and FirstOrDefault yields null
                // when no screen matches.
                Screen screenTwo = Screen.AllScreens.Where(s => s.DeviceName.Equals( HpseuSettingHelper.DraxSecondDisplayDeviceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // When no screen matches, this handler neither shows nor hides the window; Hide in
                // the else branch runs only when the outer condition is false.
                if (screenTwo != null)
                {
                    // set the start position to manual
                    this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

                    // move the window
                    MoveWindow(hwnd, screenTwo.WorkingArea.X, screenTwo.WorkingArea.Y, screenTwo.WorkingArea.Width, screenTwo.WorkingArea.Height, true);

                    // maximize it on this screen
                    WindowState = System.Windows.WindowState.Maximized;
                    Show();

                    // lock window so user can't move it.
                    Core.UI.Common.AttachedProperties.WindowLocker.SetIsLocked(this, true);
                }
            }
            else
            {
                Hide();
            }
        }
    }
}
