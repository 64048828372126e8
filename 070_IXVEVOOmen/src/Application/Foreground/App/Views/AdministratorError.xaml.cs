/*
 * Error window with two ways out: close it, or kill every process with the background app's
 * executable name and then close. On load it clears the system-menu window style, which removes
 * the title bar's window menu and close button. The window then offers its own buttons to leave.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Utilities;
using Window = System.Windows.Window;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    /// <summary>
    /// Interaction logic for AdministratorError.xaml
    /// </summary>
    public partial class AdministratorError : Window
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(nint hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(nint hWnd, int nIndex, int dwNewLong);

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        public AdministratorError()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // Reads the current style bits and clears only WS_SYSMENU (0x80000) with a mask, so
            // all other styles stay as they were.
            var value = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_SYSMENU);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// End Task button that force kill the background app.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndTaskButton_Click(object sender, RoutedEventArgs e)
        {
            // Matches by process name without the extension. If none match, the array is empty and
            // the loop does nothing.
            Process[] processes = Process.GetProcessesByName(Constants.BACKGROUND_APP_EXE_NAME);
            if (processes != null)
            {
                foreach (Process p in processes)
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // Process could not be ended (for example, it runs elevated); continue with the rest.
                    }
                    catch (System.InvalidOperationException)
                    {
                        // Process has already exited.
                    }
                }
            }
            // The window closes whether or not every process could be killed.
            Close();
        }
    }
}
