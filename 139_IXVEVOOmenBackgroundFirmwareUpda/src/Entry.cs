/*
 * Checks for connected-device firmware updates in the background and lets the user defer the
 * reminder for seven days. Initial opens a per-user registry key that holds a deferral flag and
 * time, then either runs a check at once or starts a loop that waits until the stored time. A
 * check runs off-thread: it refreshes device state through the shared firmware library and, if a
 * device is outdated, shows a reminder toast with two buttons. "Update now" launches the UI app if
 * needed and sends it a message over a named pipe. "Maybe later" stores the new time and starts
 * the wait loop. All of these paths write through the shared _regPath handle.
 */
using IXVEVO.Omen.Background.FirmwareUpdateBg.Properties;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Prism.Events;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Background.FirmwareUpdateBg
{
    /// <summary>
    /// Entry class, derived from core BaseEntry
    /// </summary>
    public class Entry : BaseEntry
    {
        #region Fields

        private readonly string PipeName = "IXVEVO.Omen.Background.FirmwareUpdateBg";
        /// <summary>
        /// Pause between pipe send attempts and the amount added to the retry budget per failure;
        /// with the 30-second timeout this allows 15 failed attempts.
        /// </summary>
        private readonly int WaitOMCCLaunchTime = 2000;
        private readonly TimeSpan OMCCFirstLaunch = new TimeSpan(0, 0, 10);
        /// <summary>
        /// Serves both as the total retry budget in SendBlockMessage and as the polling interval in
        /// RunDurarionThread.
        /// </summary>
        private readonly TimeSpan OMCCTimeout = new TimeSpan(0, 0, 30);

        private PipeClientV2 _pipeClient;

        /// <summary>
        /// Button arguments; ToastActivatedCallBack tells the buttons apart with Contains on the
        /// activation string.
        /// </summary>
        private static readonly string ToastArgUpdateFirmware = "Toast_DoNothingUpdateFirmware";
        private static readonly string ToastArgMaybeLater = "Toast_DoNothingMaybeLater";
        private const string LaunchOCCCommand = @"shell:appsfolder\AD2F1837.OMENCommandCenter_v10z8vjag6ke6!AD2F1837.OMENCommandCenter";
        private const string KeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\FirmwareUpdate";
        /// <summary>
        /// Holds the deferral deadline as a DateTime.ToBinary QWord, which Initial casts back to
        /// long.
        /// </summary>
        private const string keyNextUpdateTime = "NextUpdateTime ";
        /// <summary>
        /// True while a "Maybe later" deferral is pending.
        /// </summary>
        private const string keyIsDuration = "IsDuration";
        private const int MaybeLaterTime = 7;// 7 days;
        private RegistryKey _regPath = null;
        private FirmwareUpdateCommonLib.FirmwareUpdateCommonLib _firmwareUpdateCommonLib;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Builds the firmware library, then starts either an immediate check or a wait loop if a
        /// deferral is recorded and still in the future; base.Initial is returned on every path.
        /// </summary>
        public override bool Initial()
        {
            // Taking this early return leaves the library unbuilt and runs no check.
            if (!CommonHelper.IsAllowNotification()  && !CommonHelper.IsEulaAccept())
            {
                return base.Initial();
            }
            FirmwareUpdateControlModel firmwareUpdateControlModel = new FirmwareUpdateControlModel();
            IEventAggregator eventAggregator = Mediator.EventAggregator;
            _firmwareUpdateCommonLib = new FirmwareUpdateCommonLib.FirmwareUpdateCommonLib(firmwareUpdateControlModel, eventAggregator);

            bool bCheckNow = true;
            try
            {
                _regPath = Registry.CurrentUser.CreateSubKey(KeyPath, true);
                // A missing flag reads as false, so a first run checks immediately.
                object temp = _regPath.GetValue(keyIsDuration, false);
                if (temp != null && Convert.ToBoolean(temp))
                {
                    object tempTime = _regPath.GetValue(keyNextUpdateTime);
                    if (tempTime != null)
                    {
                        DateTime nextday = DateTime.FromBinary((long)tempTime);
                        // A deadline stored seven days ago has passed, so the check runs now
                        // instead of waiting.
                        if (DateTime.Now < nextday)
                        {
                            bCheckNow = false;
                            RunDurarionThread(nextday);
                        }
                    }
                }
            }
            catch
            {
                // Any registry failure leaves bCheckNow true, so the check still runs.
                this.LogInfo("----------[FIRMWARE_UPDATE_BACKGROUND] Read Registry Failed----------");
            }
            if (bCheckNow)
            {
                CheckFirmwareUpdate();
            }

            return base.Initial();
        }

        private void CheckFirmwareUpdate()
        {
            // Runs on the thread pool so Initial returns without waiting for the network or device
            // queries.
            Task.Run(async () =>
            {
                if (!Networking.IsInternetAvailable)
                {
                    // This early exit also skips clearing the deferral flag.
                    return;
                }
                bool bNeedUpdate = false;
                // Device state must be refreshed before the list below is read.
                await _firmwareUpdateCommonLib.UpdateDeviceState();
                DeviceInformation _deviceInfo = new DeviceInformation();
                // Only the first outdated device is named in the toast; the loop stops there.
                foreach (var deviceInformation in _firmwareUpdateCommonLib.FirmwareModel.AllDeviceInformationList.DeviceInfoList)
                {
                    if (!deviceInformation.IsLatestVersion)
                    {
                        bNeedUpdate = true;
                        _deviceInfo = deviceInformation;
                        break;
                    }
                }
                if (bNeedUpdate)
                {
                    this.LogInfo("Firmware update module FIRMWARE_UPDATE_BACKGROUND found Latest Version");
                    string iconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\OCC_Logo.png";
                    ToastButton[] toastButtons = { new ToastButton(Resources.Text_Toast_UpdateNow, ToastArgUpdateFirmware), new ToastButton(Resources.Text_Toast_MaybeLater, ToastArgMaybeLater) };
                    string message = string.Format(Resources.Text_Toast_DeviceUpdateRecommand, _deviceInfo.ExternalName);
                    Utility.SendToast(Resources.Text_Toast_OmenCommandCenter, message, null, iconPath, ToastTag.RecommendToUpdateDeviceFirmware, true, toastButtons, ToastScenario.Reminder, ToastActivatedCallBack, ToastDismissedCallBack);
                }
                // The flag is cleared whether or not a toast was shown.
                _regPath.SetValue(keyIsDuration, false);
            });
        }

        /// <summary>
        /// Toast Callback
        /// </summary>
        private void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            var action = (args as ToastActivatedEventArgs).Arguments;
            // The matching and follow-up work run off the toast callback.
            Task.Run(() =>
            {
                if (action.Contains(ToastArgUpdateFirmware))
                {
                    this.LogInfo("Firmware update module FIRMWARE_UPDATE_BACKGROUND Update Now button is clicked");
                    ToastUpdateFirmware();
                }
                else if (action.Contains(ToastArgMaybeLater))
                {
                    this.LogInfo("Firmware update module [FIRMWARE_UPDATE_BACKGROUND] Maybe Later button is clicked");
                    ToastMaybeLater();
                }
                return;
            });
        }

        private void ToastDismissedCallBack(ToastNotification sender, ToastDismissedEventArgs args)
        {
            ToastNotificationManager.CreateToastNotifier().Hide(sender);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. Each attempt is followed by a 2-second
        /// pause, even a successful one, and only failures count toward the 30-second budget. After
        /// 15 failures, 15 × 2000 = 30000, so the loop stops.
        /// </summary>
        private async void SendBlockMessage(string needUpdate)
        {
            var messagePayload = new PerseusRevMsg
            {
                SendParameter = needUpdate
            };
            _pipeClient = new PipeClientV2(PipeName, null);
            int elapsed = 0;
            while (elapsed < OMCCTimeout.TotalMilliseconds)
            {
                bool _bSuccess = await _pipeClient.SendMsgAsync(messagePayload);
                await Task.Delay(WaitOMCCLaunchTime);
                if (_bSuccess)
                {
                    break;
                }
                else
                {
                    elapsed += WaitOMCCLaunchTime;
                }
            }
        }

        /// <summary>
        /// Polls every 30 seconds, so the check can start up to that long after the deadline. It
        /// then runs the check and clears the flag.
        /// </summary>
        private void RunDurarionThread(DateTime nextDay)
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    if (DateTime.Now >= nextDay)
                    {
                        CheckFirmwareUpdate();
                        _regPath.SetValue(keyIsDuration, false);
                        break;
                    }
                    else
                    {
                        await Task.Delay(OMCCTimeout);
                    }
                }
            });
        }

        private async void ToastUpdateFirmware()
        {
            _regPath.SetValue(keyIsDuration, false);
            // A freshly launched UI app gets 10 seconds to start before the first send.
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                Utility.CallUwpProtocol(LaunchOCCCommand);
                await Task.Delay((int)OMCCFirstLaunch.TotalMilliseconds);
            }
            // Not awaited, so this method returns while the retries continue.
            SendBlockMessage(bool.TrueString);
        }

        private void ToastMaybeLater()
        {
            DateTime dTime = DateTime.Now;
            // The deferral deadline is seven days from now.
            DateTime maybeLaterDay = dTime.AddDays(7);

            _regPath.SetValue(keyIsDuration, true);
            // Stored with ToBinary so that a later Initial can rebuild the deadline with
            // FromBinary and resume waiting after a restart.
            _regPath.SetValue(keyNextUpdateTime, maybeLaterDay.ToBinary(), RegistryValueKind.QWord);

            RunDurarionThread(maybeLaterDay);
        }

        #endregion Methods
    }
}
