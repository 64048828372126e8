/*
 * Shows a topmost loading window with an animated loader and waits for a pipe message telling it
 * to close. The constructor starts a named pipe server and a one-second timer. ReceiveMsg runs on
 * a worker thread and only sets a static closing flag on the UI thread. The timer tick sees that
 * flag, stops itself, disposes the pipe server and closes the window. The close button takes the
 * same three steps at once. The window can be dragged by its top 48 pixels.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    public partial class OverlayInit : Window
    {
        PipeServer pipeServer;

        DispatcherTimer _timerClose = new DispatcherTimer();
        /// <summary>
        /// Static, so it is shared by every OverlayInit instance. Nothing in this class sets it
        /// back to false.
        /// </summary>
        private static bool _bClosing;

        [ExcludeFromCodeCoverage]
        public OverlayInit()
        {
            InitializeComponent();

            Topmost = true;

            _timerClose.Tick += new EventHandler(CloseTimer_Tick);
            // The timer ticks every second, so a terminate message closes the window within about
            // one second.
            _timerClose.Interval = new TimeSpan(0, 0, 1);
            _timerClose.Start();

            // The pipe name ends with the Windows session id. For example, session 1 gives
            // "IXVEVO.Omen.Overlay.UI.Init1", so each session gets its own pipe.
            pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.UI.Init" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, false, null, 3);
            pipeServer.StartServer();
        }

        [ExcludeFromCodeCoverage]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Initial pos
            Left = 50;

            // Position at the top
            Top = 100;

            Activate();
        }

        [ExcludeFromCodeCoverage]
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The timer is stopped before closing so that a later tick cannot dispose and close a
            // second time.
            _timerClose.Stop(); // Disarm Timer

            if (pipeServer != null)
            {
                pipeServer.Dispose();
            }

            Close();
        }

        [ExcludeFromCodeCoverage]
        internal void CloseTimer_Tick(object sender, EventArgs e)
        {
            this.LogInfo("OverlayInit: CloseTimer_Tick");

            if (_bClosing)
            {
                this.LogInfo("OverlayInit: CloseTimer_Tick _bClosing");
                _timerClose.Stop(); // Disarm Timer

                if (pipeServer != null)
                {
                    pipeServer.Dispose();
                }

                Close();
            }
        }

        [ExcludeFromCodeCoverage]
        private void ReceiveMsg(object obj)
        {
            // Use Invoke since ReceiveMsg is from worker thread

            PerseusRevMsg msg = (PerseusRevMsg)obj;
            // Only function type 999 with the parameter text "Terminate" triggers shutdown. Every
            // other message is ignored.
            if (msg.FuncType == 999) //DwmThread terminates & notify all other threads & Agents to quit
            {
                if (msg.SendParameter.ToString() == "Terminate")
                {
                    // Invoke blocks the worker thread until the UI thread has set the flag. The
                    // flag is then read on the UI thread by the timer tick.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.LogInfo("OverlayInit: ReceiveMsg as 999/Terminate");
                        _bClosing = true;
                    }));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            var point = e.GetPosition(this);

            // Move pop-up overlay init window
            // if mouse pressed within window border
            // and mouse pts within title bar height
            if (e.LeftButton == MouseButtonState.Pressed &&
                point.Y >= 0 && point.Y < 48)
            {
                DragMove();
            }
        }

        [ExcludeFromCodeCoverage]
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The loader GIF is attached only after the first render, once the loader element
            // exists in the visual tree.
            XamlAnimatedGifHelper.SetAnimatedGifUrl(loader, "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OCC-loader.gif");
        }

    }
}
