/*
 * Runs the MegaDrive monitor's background service. It listens on a named pipe, unique to each
 * session, for dynamic crosshair commands from the OMEN UI and passes them to the overlay helper,
 * keyed by monitor handle. Initial builds the helpers before it subscribes to device, display and
 * foreground-sync events, so every handler can use them. Device and display events stop or restart
 * the crosshair and schedule firmware-update checks. The light-studio callback restores each
 * monitor's stored lighting through VCP writes. Notices to the UI go out through new pipe clients
 * on fixed pipe names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Microsoft.Win32;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Background.MegaDriveBg
{
    public class Entry : BaseEntry
    {
        #region Member

        private PipeClientV2 _pipeClient;

        private PipeServerV2 _pipeServer;

        private LightStudioHelper _lightStudioHelper;

        private MegaDriveOverlayControlHelper _overlayControlHelper;

        private DisplayFirmwareUpdateHelper _displayFirmwareUpdateHelper;

        private readonly object _profileLocker = new object();

        /// <summary>
        /// SendBlockMessage writes to these pipes when it is not limited to lighting, and each
        /// message goes to all five in list order.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>
        {
            "IXVEVO.Omen.Background.MegaDriveSettings", "IXVEVO.Omen.Background.MegaDriveOverlay",
            "IXVEVO.Omen.Background.MegaDrivePicture", "IXVEVO.Omen.Background.MegaDriveLighting",
            "IXVEVO.Omen.Background.MegaDriveAudio"
        };

        #endregion

        #region Override functions

        /// <summary>
        /// Starts the session's pipe server, builds the helpers and subscribes to events. It then
        /// restores the crosshair from the monitors' stored VCP state and returns the base result.
        /// </summary>
        public override bool Initial()
        {
            // Start server
            _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.MegaDriveBg" + Process.GetCurrentProcess().SessionId, ReceiveMessage);
            // Adding the process session id gives each logged-on session its own server pipe name,
            // so session 1 listens on a name ending in MegaDriveBg1.
            _pipeServer.StartServer();

            _lightStudioHelper = new LightStudioHelper("MegaDrive", BackFromOLSBGCallback);
            _overlayControlHelper =
                new MegaDriveOverlayControlHelper(DisplayProductEnum.MegaDrive, "MegaDrive");
            AccessoryDisplayHelper.Instance.HDRPublishRequire = false;

            _displayFirmwareUpdateHelper = new DisplayFirmwareUpdateHelper(DisplayProductEnum.MegaDrive);

            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(async x => await DeviceChanged(x));

            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            // This is registered before the crosshair loop below because the overlay helper calls
            // this callback directly whenever it disables a crosshair.
            _overlayControlHelper.RegisterSyncForegroundEvent(SyncForeground);

            // Item2 of the stored crosshair setting is the enable flag. The loop stops at the
            // first enabled monitor because the overlay helper keeps only one crosshair at a time.
            foreach (var hMonitor in AccessoryDisplayHelper.Instance.ConnectedMegaDrive)
            {
                var colorSetting = MonitorVCPConfiguration.GetCrosshairColor(DisplayProductEnum.MegaDrive,
                    AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.MegaDrive),
                    hMonitor);

                if ((colorSetting != null) && colorSetting.Item2)
                {
                    _overlayControlHelper.MegaDriveSetDynamicCrosshair(true, hMonitor);
                    break;
                }
            }

            // At startup an attached MegaDrive gets a firmware-update check scheduled with
            // COMMAND_DELAY_TIME (100), which is shorter than the 2000 used after a plug-in event.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Display_MegaDrive))
            {
                _displayFirmwareUpdateHelper.FirmwareUpdateTimerTrigger(MegaDriveBackgroundConst.COMMAND_DELAY_TIME);
            }

            return base.Initial();
        }


        #endregion

        #region Event handler

        /// <summary>
        /// Only accessory events matter here. Any of them tears down the running crosshair, and a
        /// MegaDrive that is still attached gets a firmware check scheduled with
        /// PLUG_IN_DELAY_TIME. Nothing here restarts the crosshair.
        /// </summary>
        private async Task DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[MEGADRIVE_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " +
                         $"Attached: {DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Display_MegaDrive)}");
            if (obj.Type != DeviceType.Accessory)
            {
                return;
            }

            _overlayControlHelper.StopAllDynamicCrosshair();

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Display_MegaDrive))
            {
                _displayFirmwareUpdateHelper.FirmwareUpdateTimerTrigger(MegaDriveBackgroundConst.PLUG_IN_DELAY_TIME);
            }

            // The method finishes synchronously, and this await only fits the async signature that
            // the registered lambda expects.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Runs on the thread pool so the system event returns at once. For each connected
        /// MegaDrive it stops the crosshair, waits CROSSHAIR_COLOR_DELAY_TIME (300 ms) and restarts
        /// the crosshair if the stored setting enables it. Monitors with no readable setting stay
        /// off.
        /// </summary>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Display_MegaDrive))
                {
                    return;
                }

                foreach (var hMonitor in AccessoryDisplayHelper.Instance.ConnectedMegaDrive)
                {
                    var colorSetting = MonitorVCPConfiguration.GetCrosshairColor(DisplayProductEnum.MegaDrive,
                        AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.MegaDrive),
                        hMonitor);
                    // The stop comes before the null check, so a monitor with no readable setting
                    // still loses its crosshair. Only one crosshair helper exists, so stopping for
                    // a later monitor also ends the crosshair restarted for an earlier one.
                    _overlayControlHelper.MegaDriveSetDynamicCrosshair(false, hMonitor);
                    if (colorSetting == null)
                    {
                        continue;
                    }

                    var enable = colorSetting.Item2;
                    await Task.Delay(MegaDriveBackgroundConst.CROSSHAIR_COLOR_DELAY_TIME);
                    if (enable)
                    {
                        _overlayControlHelper.MegaDriveSetDynamicCrosshair(true, hMonitor);
                    }
                }
            });
        }

        #endregion

        #region Get message from pipe

        /// <summary>
        /// Get dynamic crosshair setting from OMEN UI.
        /// </summary>
        /// <param name="msg"></param>
        private void ReceiveMessage(object msg)
        {
            // The payload must be a PerseusRevMsg whose SendParameter is DynamicCrosshairData. A
            // null parameter is ignored.
            var rev = (PerseusRevMsg)msg;
            var dcData = (DynamicCrosshairData)rev.SendParameter;
            if (dcData == null)
            {
                return;
            }

            // Maps the display name back to its monitor key by scanning the lookup table. First
            // throws if no entry has that name, and the first match wins when names repeat.
            var monitorPath = AccessoryDisplayHelper.Instance.DisplayLookUpTable
                .Where(pair => pair.Value == dcData.DisplayName).First().Key;
            _overlayControlHelper.MegaDriveSetDynamicCrosshair(dcData.Enable, monitorPath);
        }

        #endregion

        #region Send message to pipe

        /// <summary>
        /// Send message to OMEN UI.
        /// </summary>
        /// <param name="needBlock">Message to send</param>
        private void SendBlockMessage(string needBlock, bool onlyLighting = false)
        {
            // Each call builds a new client for each target and keeps only the last one in
            // _pipeClient, and the sends are not awaited. With onlyLighting set, only the lighting
            // pipe gets the message.
            var sendInfo = new PerseusRevMsg { SendParameter = needBlock.ToString() };
            if (onlyLighting)
            {
                _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.MegaDriveLighting");
                _pipeClient.SendMsgAsync(sendInfo);
                return;
            }
            foreach (var name in _pipeNameList)
            {
                _pipeClient = new PipeClientV2(name);
                _pipeClient.SendMsgAsync(sendInfo);
            }
        }

        /// <summary>
        /// Asks the UI's overlay pipe to refresh, and does nothing when the OMEN UI is not running.
        /// The overlay helper calls this after disabling a crosshair and after an OSD event.
        /// </summary>
        private void SyncForeground()
        {
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                return;
            }

            var sendInfo = new PerseusRevMsg { SendParameter = MegaDriveBackgroundConst.REFRESH };
            _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.MegaDriveOverlay");
            _pipeClient.SendMsgAsync(sendInfo);
        }

        #endregion

        #region OnScreenLighting Background

        /// <summary>
        /// Runs when control returns from light studio. The reset happens only when the MegaDrive
        /// is not a light-studio item: the lighting pipe gets "True" first, then every monitor's
        /// stored lighting is reapplied, then LightingRefresh is sent.
        /// </summary>
        private void BackFromOLSBGCallback()
        {
            if (!_lightStudioHelper.IsLightStudioItem)
            {
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    // block other bg's mono device, in case of previous light studio setting.
                    SendBlockMessage(bool.TrueString, true);
                }

                foreach (var hMonitor in AccessoryDisplayHelper.Instance.ConnectedMegaDrive)
                {
                    ResetLighting(hMonitor); //reset to last lighting for light studio
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(MegaDriveBackgroundConst.LIGHTING_REFRESH, true);
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Reads the single-zone lighting mode and turns it into a LIGHTING_COMMAND value. Static
        /// gives SOLID_ALL_WHILE, and Animation with Wave, Reactive or Breathing gives the matching
        /// white effect. A missing setting returns at once.
        /// </summary>
        private void ResetLighting(IntPtr handle)
        {
            var setting = MonitorVCPConfiguration.GetLightingMode(LightingZone.Single,
                DisplayProductEnum.MegaDrive, handle);
            if (setting == null)
            {
                return;
            }

            var vcpCode = (uint)DisplayDDCVCP.Command.LIGHTING_COMMAND;
            var vcpVal = (uint)0;
            if (setting.Item1 == LightingMode.Static)
            {
                vcpVal = (uint)DisplayDDCVCP.LightingValue.SOLID_ALL_WHILE;
            }
            else if (setting.Item1 == LightingMode.Animation)
            {
                if (setting.Item2 == AnimationEffect.Wave)
                {
                    vcpVal = (uint)DisplayDDCVCP.LightingValue.WAVES_ALL_WHITE;
                }
                else if (setting.Item2 == AnimationEffect.Reactive)
                {
                    vcpVal = (uint)DisplayDDCVCP.LightingValue.TRIGGER_ALL_WHITE;
                }
                else if (setting.Item2 == AnimationEffect.Breathing)
                {
                    vcpVal = (uint)DisplayDDCVCP.LightingValue.BREATHE_ALL_WHITE;
                }
            }

            // Zero marks a mode with no mapping. For example, Animation with Breathing writes
            // BREATHE_ALL_WHITE, while Animation with any other effect leaves zero, skips the
            // write and keeps the monitor's current lighting.
            if (vcpVal > 0)
            {
                MonitorVCPConfiguration.SetVCPValue(handle, vcpCode, vcpVal);
            }
        }

        #endregion
    }
}
