using IXVEVO.Omen.Core.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop; // Must include to use WindowInteropHelper to disable close button
using System.Windows.Controls;
using System.ComponentModel;

namespace IXVEVO.Omen.OmenCommandCenter.Views
{
    [ExcludeFromCodeCoverage]// Cannot unit test open .xaml files
    public partial class AdministratorError : Window
    {
        const int GWL_STYLE = -16; // Style
        /// <summary>
        /// Clearing WS_SYSMENU removes the title-bar system menu, including its close button.
        /// </summary>
        const int WS_SYSMENU = 524288; // WS_SYSMENU takes off close button

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong); // Sets window's attributes

        public AdministratorError()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hWnd = new WindowInteropHelper(this).Handle; // delivers window handle of the WPF-window
            // Must run after the window is loaded, when the native handle exists.
            SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        private void Window_Closing(object sender, CancelEventArgs e) // Since no close button, user has to use close button
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) // Close button calls this function
        {
            this.Close();
        }

        // End task with no attempt to close gracefully
        [ExcludeFromCodeCoverage]
        private void EndTaskButton_Click(object sender, RoutedEventArgs e)
        {
            // Kills every process with the background executable name without asking it to close,
            // so it cannot save any state.
            foreach (Process p in Process.GetProcessesByName(Constants.BACKGROUND_APP_EXE_NAME)) // End background tools if "End task" is clicked
            {
                try
                {
                    p.Kill();
                }
                catch (Win32Exception)
                {
                    // Process could not be ended (for example, it runs elevated); continue with the rest.
                }
                catch (InvalidOperationException)
                {
                    // Process has already exited.
                }
            }

            this.Close();
        }
    }
}
