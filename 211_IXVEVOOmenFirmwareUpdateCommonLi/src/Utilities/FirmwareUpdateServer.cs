/*
 * Listens on a named pipe for requests to show the firmware update page, then brings the main
 * window forward and navigates to that page. The constructor creates and starts the pipe server
 * only when the EULA has been accepted, and Dispose releases it if it exists.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using Prism.Events;
using System;
using System.Windows;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    public sealed class FirmwareUpdateServer : IDisposable
    {
        private readonly PipeServerV2 _pipeServer;

        public FirmwareUpdateServer()
        {
            if (CommonHelper.IsEulaAccept())
            {
                CommonHelper.SetAllowNotificationReg();
                _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.FirmwareUpdateBg", OnMessageReceived, null, false, 3);

                _pipeServer.StartServer();
            }
        }

        public void Dispose()
        {
            _pipeServer?.Dispose();
        }

        /// <summary>
        /// Restores a minimized or hidden window, then sets Topmost on and off so the window rises
        /// above others without staying pinned there.
        /// </summary>
        private void BringToForeground()
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow == null)
            {
                return;
            }
            if (mainWindow.WindowState == WindowState.Minimized || mainWindow.Visibility == Visibility.Hidden)
            {
                mainWindow.WindowState = WindowState.Normal;
            }

            mainWindow.Show();
            mainWindow.Activate();
            mainWindow.Topmost = true;
            mainWindow.Topmost = false;
            mainWindow.Focus();
        }

        private void OnMessageReceived(object message)
        {
            // Only a PerseusRevMsg whose SendParameter text parses as true, such as "True",
            // triggers navigation; "1" or "false" does nothing.
            if (message is PerseusRevMsg revMsg 
                && bool.TryParse(revMsg.SendParameter.ToString(), out bool forceNav)
                && forceNav)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Waits, with a 60-second limit, for the firmware menu to be ready before
                    // showing the window and publishing navigation to FirmwareUpdateControl.
                    CommonHelper.WaitForEvent(FirmwareUpdateCommonLib._firmwareMenuReady, TimeSpan.FromSeconds(60));
                    BringToForeground();
                    OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(
                    new FeatureInitiatedNavigationEventArgs("FirmwareUpdateControl", ""));
                }));
            }
        }
    }
}
