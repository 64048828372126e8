/*
 * Full-screen backdrop window sized to the primary screen's working area in device-independent
 * units, and resized whenever display settings change. Clicking anywhere on it notifies a
 * per-session named pipe server in the background and marks the click as handled.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using log4net;
using OMENOverlayLib.Views;
using OMENOverlay.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;
using System.Diagnostics;

namespace OMENOverlay.Views
{
    /// <summary>
    /// Interaction logic for OverlayBG.xaml
    /// </summary>
    public partial class OverlayBG : Window
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public OverlayBG()
        {
            InitializeComponent();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Working-area sizes are in physical pixels, and M11 and M22 of the device-to-DIP
            // matrix scale them. For example, 1920 pixels at 150% scaling gives M11 = 1/1.5 and a
            // width of 1280.
            this.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width * DeviceToDip().M11;
            this.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height * DeviceToDip().M22;
            _log.Info($"Window_Loaded: {this.Width} , {this.Height}");
        }

        private System.Windows.Media.Matrix DeviceToDip()
        {
            var source = PresentationSource.FromVisual(this);
            // Before the window is attached to a presentation source there is no composition
            // target, so the identity matrix is used and pixels map one to one.
            return source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice : System.Windows.Media.Matrix.Identity;
        }

        public void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            this.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width * DeviceToDip().M11;
            this.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height * DeviceToDip().M22;
        }

        const uint WS_EX_NOACTIVATE = 0x08000000;
        private void OnSourceInitialized(object sender, EventArgs e)
        {
            var WindowHandle = new WindowInteropHelper(this).Handle;
            var windowLongValue = WindowHelper.GetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE);
            WindowHelper.SetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE, windowLongValue | WS_EX_NOACTIVATE);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                // The session ID in the pipe name keeps each user session talking to its own
                // server.
                IXVEVO.Omen.Core.Common.PipeUtility.PipeClient pipeClientV3 = new IXVEVO.Omen.Core.Common.PipeUtility.PipeClientV3($"IXVEVO.Omen.Overlay.UI{Process.GetCurrentProcess().SessionId.ToString()}", null);
                if (pipeClientV3.IsServerExist())
                {
                    // send a msg to close selector window
                    PerseusRevMsg msg_IsSelector = new PerseusRevMsg() { FuncType = 4, SendParameter = $"click on selector BG window" };
                    await pipeClientV3.SendMsgAsync(msg_IsSelector);
                    await Task.Delay(50);
                }
            });

            // Handled is set at once without waiting for the task, so the mouse-down stops routing
            // while the pipe message is still being sent.
            e.Handled= true;
        }
    }
}
