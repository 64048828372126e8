/*
 * Connects the progress window with two named pipes. A server pipe, named by the constructor
 * argument, receives commands that drive the window; a client pipe "AutoOcPipe" sends cancel and
 * remove requests. Start launches two background threads. The server thread reads packets in a
 * loop and hands each one to the UI dispatcher, where ProcessCommand updates the window, shows
 * thermal toasts or relaunches. When that loop ends, the thread waits two seconds and shuts the
 * dispatcher down, ending the app. CheckIfLaunchOCC reads a result file to decide whether to
 * launch and with which argument.
 */
using System;
using IXVEVO.Omen.CommonData;
using System.Threading;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Analytics;
using Microsoft.Toolkit.Uwp.Notifications;
using Windows.UI.Notifications;
using Windows.Foundation;
using IXVEVO.Omen.OmenAutoOcUI.Properties;
using System.IO;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Globalization;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    public class Communicator
    {
        /// <summary>
        /// Delay in milliseconds before the dispatcher is shut down.
        /// </summary>
        private const int DelayShutdown = 2000;
        private string _pipeServerName;    // specifies communication between service AutoOC <=> OCService(Desktop, Logon)
        private PipeClient _clientPipe;     // specifies communication between OCService(Desktop) <=> OCC UWP
        /// <summary>
        /// Cleared by the toast's OK button; lasts only for this process.
        /// </summary>
        private bool enableToastThisRun = true;
        /// <summary>
        /// The flag file is reread on every access; if it is absent, only the per-run flag decides.
        /// </summary>
        private bool EnableToast
        {
            get
            {
                bool enableToast = true;
                var file = Path.Combine(CommonConsts.SystemSaveDir, "Toast.flg");
                if (File.Exists(file))
                {
                    enableToast = Utility.ReadFromBinaryFile<bool>(file);
                }
                return enableToastThisRun && enableToast;
            }
        }

        private void OnToast(string title, string content)
        {
            this.LogInfo($"{this}: enter OnToast()");

            // The button arguments are later matched by substring: "Toast_DoNothingNeverShow"
            // contains "NeverShow", and "Toast_DoNothingOK" contains "OK".
            ToastButton[] buttons = {
                new ToastButton(Resources.Text_Thermal_Warning_Button_OK, "Toast_DoNothingOK"),
                new ToastButton(Resources.Text_Thermal_Warning_Button_DontShow, "Toast_DoNothingNeverShow")
            };

            Utility.SendToast(title, content, toastButtons: buttons,
                toastActivatedCallback: ToastActivatedCallBack);
        }

        private void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            ToastActivatedEventArgs eventArgs = args as ToastActivatedEventArgs;
            var arg = eventArgs.Arguments;

            // NeverShow is tested before OK and persists false to Toast.flg, which silences toasts
            // in later runs too.
            if (arg.Contains(OmenAutoOcUIConsts.ButtonActionNeverShow))
            {
                var file = Path.Combine(CommonConsts.SystemSaveDir, "Toast.flg");
                Utility.WriteToBinaryFile(file, false);
            }
            else if (arg.Contains(OmenAutoOcUIConsts.ButtonActionOK))
            {
                enableToastThisRun = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke; isRunning is the server loop's own
        /// local, passed by ref so a change ends or keeps the loop.
        /// </summary>
        private void ProcessCommand(string pipeName, PipePacket packet, ref bool isRunning)
        {
            var window = Application.Current.MainWindow as AutoOCProgressWindow;

            this.LogInfo($"{this}: enter ProcessCommand(), packet.CommandType = {packet.CommandType}");
            switch (packet.CommandType)
            {
                case PipeCommandType.Init_Undervolting:
                    window.EnhancingTextBlock.Text = string.Format(Resources.Text_Undervolting_Enhancing, "15");
                    break;
                case PipeCommandType.OC_Start:
                    window.Visibility = Visibility.Visible;
                    break;
                case PipeCommandType.OC_Update:
                    // The Progress setter switches the layout at 0 and at 100.
                    window.Progress = packet.Progress;
                    break;
                case PipeCommandType.OC_END:
                    window.Visibility = Visibility.Hidden;
                    // The desktop pipe keeps listening and relaunches with "AutoOC". Any other
                    // pipe ends the server loop and stops the client pipe, which leads to
                    // shutdown.
                    if ("AutoOcGuiPipeDesktop" == pipeName)
                    {
                        isRunning = true;
                        CheckIfLaunchOCC("AutoOC");
                    }
                    else
                    {
                        isRunning = false;
                        _clientPipe?.Stop();
                    }
                    break;
                case PipeCommandType.Toast_Thermal:
                    // Toasts appear only when the per-run flag and the persisted flag both allow
                    // them.
                    if (EnableToast)
                    {
                        OnToast(Resources.Text_Thermal_Warning_Title, Resources.Text_Thermal_Warning_Content);
                    }
                    break;
                case PipeCommandType.OC_Plugged:
                    window.PowerPlug = true;
                    break;
                case PipeCommandType.OC_unplugged:
                    window.PowerPlug = false;
                    break;
            }
            this.LogInfo($"{this}: leave ProcessCommand()");
        }

        /// <summary>
        /// Because Invoke blocks until ProcessCommand returns, any change to isRunning is seen
        /// before the next loop check. A null packet is skipped, and command exceptions are only
        /// logged, so one bad packet does not end the loop. The loop ends on disconnect or on
        /// OC_END from a non-desktop pipe.
        /// </summary>
        private void ServerThread(object data)
        {
            this.LogInfo($"{this}: enter ServerThread()");

            bool isRunning = true; // indicates if the thread is kept running.
            if (data is string pipeName)
            {
                var serverPipe = new PipeServer(pipeName);
                serverPipe.Start();
                while (isRunning && serverPipe.IsConnected())
                {
                    var packet = serverPipe.ReadMessage();

                    if (packet != null)
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            try
                            {
                                ProcessCommand(pipeName, packet, ref isRunning);
                            }
                            catch (Exception ex)
                            {
                                this.LogError("ProcessCommand(): " + ex.Message);
                            }
                        }
                        );
                    }
                }
                serverPipe.Stop();
            }

            this.LogInfo($"{this}: leave ServerThread()");
            Thread.Sleep(DelayShutdown);
            // Ends the whole application once the server loop exits.
            Application.Current.Dispatcher.InvokeShutdown();
        }

        /// <summary>
        /// Runs from the cancel click on the UI thread, so in sign-in mode the sleep holds the
        /// dispatcher for the delay before shutdown. Desktop mode keeps running after a cancel.
        /// </summary>
        private void OnCancel()
        {
            Application.Current.MainWindow.Visibility = Visibility.Hidden;

            PipePacket message = new PipePacket
            {
                CommandType = PipeCommandType.OC_Cancel
            };
            SendMessage(message);
            if ("AutoOcGuiPipeLogon" == _pipeServerName)
            {
                Thread.Sleep(DelayShutdown);
                Application.Current.Dispatcher.InvokeShutdown();
            }
        }

        private void ClientThread(object data)
        {
            _clientPipe?.Start();
        }

        /// <summary>
        /// Does nothing when there is no client pipe.
        /// </summary>
        private void SendMessage(PipePacket packet)
        {
            _clientPipe?.SendMessage(packet);
        }

        /// <summary>
        /// Called from App's monitor timer on a thread-pool thread.
        /// </summary>
        public void SendRemoveAutoOC()
        {
            PipePacket message = new PipePacket
            {
                CommandType = PipeCommandType.OC_Remove
            };
            SendMessage(message);
        }

        #region Constructor
        /// <summary>
        /// Requires Application.Current.MainWindow to already be an AutoOCProgressWindow; otherwise
        /// the cast yields null and the subscription throws.
        /// </summary>
        public Communicator(string name)
        {
            _pipeServerName = name;
            _clientPipe = new PipeClient("AutoOcPipe");

            var window = Application.Current.MainWindow as AutoOCProgressWindow;
            window.CancelButtonClick += OnCancel;
        }
        #endregion

        #region start & shutdown
        public void Start()
        {
            // Background threads do not keep the process alive on their own.
            var serverThread = new Thread(ServerThread) { IsBackground = true };
            serverThread.Start(_pipeServerName);

            var clientThread = new Thread(ClientThread) { IsBackground = true };
            clientThread.Start();
        }
        #endregion

        /// <summary>
        /// Only "AutoOC" is inspected; any other argument, such as "AutoOCCrashed", launches
        /// unchanged. For "AutoOC", a missing file means no launch. Otherwise the first regex match
        /// supplies a number: text "Score":0 captures "0", which parses to 0.0 and switches to
        /// "AutoUV", while "Score":1.5 keeps "AutoOC". With no match, "AutoOC" is kept.
        /// </summary>
        public void CheckIfLaunchOCC(string arg)
        {
            var file = Path.Combine(CommonConsts.SystemSaveDir, "Intelligent.result");
            bool enableOCC = true;
            if (arg == "AutoOC")
            {
                if (!File.Exists(file))
                {
                    enableOCC = false;
                }
                else
                {
                    string text = File.ReadAllText(file);
                    string pattern = "([A-Za-z]*)[\":]{2}([\\d.]*)";
                    var matches = Regex.Matches(text, pattern);

                    if (matches.Count != 0)
                    {
                        // Parsing uses en-US so "." is the decimal separator; an empty number
                        // capture makes double.Parse throw.
                        if (double.Parse(matches[0].Groups[2].Value, new CultureInfo("en-US")) == 0.0)
                        {
                            arg = "AutoUV";
                        }
                    }
                }
            }

            if (enableOCC)
            {
                Utility.LaunchOCC(arg);
            }
        }

        #region analytics 
        /// <summary>
        /// Each HPA_ helper creates a new GUID tracking ID, tags it through HPA_SetDimension first,
        /// and then reports the same view or event to both analytics services under that ID.
        /// </summary>
        private static void HPA_OnToast()
        {
            string trackingID = Guid.NewGuid().ToString();
            HPA_SetDimension(trackingID);
            AnalyticsLocator.AnalyticsService.TrackView(trackingID, "/SystemWarning");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackingID + ", ViewData=/SystemWarning");
        }

        private static void HPA_PrebootPause()
        {
            string trackingID = Guid.NewGuid().ToString();
            HPA_SetDimension(trackingID);
            AnalyticsLocator.AnalyticsService.TrackView(trackingID, "/intelligent_oc_preboot_pause");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackingID + ", ViewData=/intelligent_oc_preboot_pause");
        }
        /// <summary>
        /// Marks loading as completed and sets three custom dimensions; the device string comes
        /// from a WMI lookup on every call.
        /// </summary>
        private static void HPA_SetDimension(string trackID)
        {
            AnalyticsLocator.AnalyticsService.SetOmenLoadingCompleted(true);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Intelligent_OC");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 46, DeviceModel.Instance.GetDeviceByWmi().ToString());
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 82, "d_i_c");
        }

        private static void HPA_PrebootViewHit()
        {
            string trackingID = Guid.NewGuid().ToString();
            HPA_SetDimension(trackingID);
            AnalyticsLocator.AnalyticsService.TrackView(trackingID, "/Intelligent_oc_preboot");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackingID + ", ViewData=/Intelligent_oc_preboot");
        }
        private static void HPA_OnCancel()
        {
            string trackingID = Guid.NewGuid().ToString();
            HPA_SetDimension(trackingID);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackingID, "Intelligent_OC", "CancelPreboot", string.Empty,1, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackingID + ", Category=Intelligent_OC, Action=CancelPreboot");
        }

        private static void HPA_PrebootCompleted()
        {
            string trackingID = Guid.NewGuid().ToString();
            HPA_SetDimension(trackingID);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackingID, "Intelligent_OC", "PrebootCompleted", string.Empty, 1, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackingID + ", Category=Intelligent_OC, Action=PrebootCompleted");
        }
        #endregion
    }
}
