/*
 * Shows a topmost loading window that closes itself when a terminate message arrives over a named
 * pipe. ReceiveMsg, on a worker thread, sets a static flag through the UI dispatcher. A one-second
 * timer polls that flag, then stops, disposes the pipe server and closes the window. Unlike
 * OverlayInit, it has no close button and no drag handling, and it opens at a different position.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;


namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views
{
    public partial class OverlayInitV2 : Window
    {
        PipeServer pipeServer;
        DispatcherTimer _timerClose = new DispatcherTimer();
        /// <summary>
        /// Static and shared by every OverlayInitV2 instance. It is separate from OverlayInit's
        /// flag and is never reset here.
        /// </summary>
        private static bool _bClosing;

        public OverlayInitV2 ()
        {
            InitializeComponent();
            Topmost = true;

            _timerClose.Tick += new EventHandler(CloseTimer_Tick);
            _timerClose.Interval = new TimeSpan(0, 0, 1);
            _timerClose.Start();

            // Uses the same pipe name as OverlayInit: the same prefix plus the session id.
            pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.UI.Init" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, false, null, 3);
            pipeServer.StartServer();
        }

        private void Window_Loaded (object sender, RoutedEventArgs e)
        {
            // Initial pos
            Left = 40;

            // Position at the top
            Top = 180;

            Activate();
        }

        internal void CloseTimer_Tick (object sender, EventArgs e)
        {
            this.LogInfo("OverlayInitV2: CloseTimer_Tick");

            // The flag is polled once per second. Shutdown happens on the first tick after the
            // flag is set.
            if (_bClosing)
            {
                this.LogInfo("OverlayInitV2: CloseTimer_Tick _bClosing");
                _timerClose.Stop(); // Disarm Timer

                if (pipeServer != null)
                {
                    pipeServer.Dispose();
                }

                Close();
            }
        }

        private void ReceiveMsg (object obj)
        {
            // Use Invoke since ReceiveMsg is from worker thread
            PerseusRevMsg msg = (PerseusRevMsg)obj;
            if (msg.FuncType == 999) //DwmThread terminates & notify all other threads & Agents to quit
            {
                if (msg.SendParameter.ToString() == "Terminate")
                {
                    // Marshals onto the UI thread so the flag is written there. The log text
                    // reuses the OverlayInit prefix.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.LogInfo("OverlayInit: ReceiveMsg as 999/Terminate");
                        _bClosing = true;
                    }));
                }
            }
        }

        private void Window_ContentRendered (object sender, EventArgs e)
        {
            XamlAnimatedGifHelper.SetAnimatedGifUrl(loader, "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OCC-loader.gif");
        }
    }
}
