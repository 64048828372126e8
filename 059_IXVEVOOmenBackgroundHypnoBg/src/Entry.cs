/*
 * Keeps the picture, overlay and settings of each connected Hypno display in step with the active
 * profile, from a background entry. Initial starts a per-session named pipe server, seeds
 * per-serial-number storage, and subscribes to profile, device, display-settings and foreground
 * events. On each start, plug-in or profile switch, defaults are written to storage for the
 * current profile. Then either the stored values are pushed to the display through
 * ApplySettingsToDisplay, or the display's own state is read back into storage through
 * ExcuteOSDSync. The profile-change handler and the device-change flow both take _profileLocker,
 * so those two runs cannot overlap. While values are being pushed, a block message goes to three
 * sibling pipes and is lifted afterward, and the applied profile ID and login status are written
 * to the registry for the next comparison.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using static IXVEVO.Omen.Core.Common.PipeUtility.PipeServer;

namespace IXVEVO.Omen.Background.HypnoBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// for checker the profile change handler should be excute complete first.
        /// </summary>
        private static readonly object _profileLocker = new object();
        /// <summary>
        /// Pipes that get the "True"/"False" block messages from SendBlockMessage; a new client is
        /// created for each name on every send.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string> { "IXVEVO.Omen.Background.HypnoSettings", "IXVEVO.Omen.Background.HypnoOverlay", "IXVEVO.Omen.Background.HypnoPicture" };
        /// <summary>
        /// Holds only the most recently created client; SendBlockMessage and SyncForeground replace
        /// it on each send.
        /// </summary>
        private PipeClientV2 _pipeClient;
        private PipeServerV2 _pipeServer;
        /// <summary>
        /// Reads the physical display state into profile storage, and reads and writes the last
        /// applied profile ID and login status in the registry.
        /// </summary>
        private MonitorOSDSyncHelper _hypnoOSDSyncHelper;

        public override bool Initial()
        {
            // The session ID is appended to the pipe name, so each Windows session gets its own
            // server, e.g. session 1 listens on the name ending "HypnoBg1".
            _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.HypnoBg" + Process.GetCurrentProcess().SessionId, ReceiveMessage);
            _pipeServer.StartServer();
            _hypnoOSDSyncHelper = new MonitorOSDSyncHelper();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            // Storage is rooted at "Hypno" + serial number, the same root name that every other
            // method derives from a handle.
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedHypno)
            {
                MonitorStorageHelper.CreateProfileStorage("Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle));
            }
            // The startup sync runs only when a Hypno is attached, and this call does not take
            // _profileLocker.
            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Hypno))
            {
                OSDSyncFlowForStartAndPlugIn();
            }
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            HypnoOverlayControlHelper.RegisterSyncForegroundEvent(SyncForeground);

            return base.Initial();
        }

        /// <summary>
        /// Runs its work on a thread-pool task so the event returns at once; for each Hypno the
        /// dynamic crosshair is switched off, then switched back on 300 ms later only if the stored
        /// overlay has it enabled.
        /// </summary>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            this.LogInfo($"----------[HYPNO_BACKGROUND] {nameof(DisplaySettingsChanged)}----------");
            Task.Run(async () =>
            {
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Hypno))
                {
                    foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedHypno)
                    {
                        HypnoOverlayControlHelper.SetDynamicCrosshair(false, handle);
                        await Task.Delay(300);
                        var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                        // A missing overlay key gets the Hypno default written first, so the read
                        // below finds a value.
                        if (!MonitorStorageHelper.CheckKeyExist("Overlay", "DisplayInfo", rootName))
                        {
                            MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno), rootName);
                        }
                        var overlayData = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", rootName);
                        if (overlayData != null && overlayData.DynamicCrosshairEnable)
                        {
                            HypnoOverlayControlHelper.SetDynamicCrosshair(overlayData.DynamicCrosshairEnable, handle);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Only display-type device changes act. Crosshairs are stopped, storage is ensured for
        /// every connected Hypno, and the plug-in sync is queued on the thread pool under
        /// _profileLocker, so it waits for any running OnProfileChanged.
        /// </summary>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[HYPNO_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " +
                $"Attached: {DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Hypno)}");
            if (obj.Type == Core.Common.MessageHook.Enums.DeviceType.Display)
            {
                HypnoOverlayControlHelper.StopAllDynamicCrosshair();
                foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedHypno)
                {
                    MonitorStorageHelper.CreateProfileStorage("Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle));
                }
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Hypno))
                {
                    Task.Run(() => { lock (_profileLocker) { OSDSyncFlowForStartAndPlugIn(); } });
                }
            }
        }

        /// <summary>
        /// needBlock is Boolean.TrueString or Boolean.FalseString. The same message is sent to
        /// every name in _pipeNameList, and the sends are not awaited.
        /// </summary>
        private void SendBlockMessage(string needBlock)
        {
            var revCmd = new PerseusRevMsg()
            {
                SendParameter = needBlock.ToString()
            };
            foreach (var item in _pipeNameList)
            {
                _pipeClient = new PipeClientV2(item);
                _pipeClient.SendMsgAsync(revCmd);
            }
        }

        /// <summary>
        /// Does nothing unless the UI is running; otherwise it asks the overlay pipe to refresh.
        /// </summary>
        private void SyncForeground()
        {
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                return;
            }

            var revCmd = new PerseusRevMsg()
            {
                SendParameter = HypnoBackgroundConst.Refresh
            };
            _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.HypnoOverlay");
            _pipeClient.SendMsgAsync(revCmd);

        }

        /// <summary>
        /// Expects a PerseusRevMsg whose SendParameter holds DynamicCrosshairData, and maps the
        /// display name back to a handle through DisplayLookUpTable. First() needs a matching
        /// entry; with none it throws InvalidOperationException.
        /// </summary>
        private void ReceiveMessage(object msg)
        {
            var revCmd = (PerseusRevMsg)msg;
            var crosshairData = (Core.Model.DataStructure.AccessoryMonitor.DynamicCrosshairData)(object)revCmd.SendParameter;
            var handle = AccessoryDisplayHelper.Instance.DisplayLookUpTable.Where(pair => pair.Value == crosshairData.DisplayName).First().Key;
            HypnoOverlayControlHelper.SetDynamicCrosshair(crosshairData.Enable, handle);
        }

        /// <summary>
        /// Profile IDs and login state are captured before taking the lock, so a later change
        /// during the wait does not alter this run. Without an attached Hypno it returns before
        /// sending any block message.
        /// </summary>
        private void OnProfileChanged()
        {
            string currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            string lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;

            this.LogInfo($"[Hypno_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " +
                $"currentProfileID = {currentProfileID}, lastProfileID = {lastProfileID}");
            lock (_profileLocker)
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Hypno))
                {
                    return;
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    //Block set screen mode for app call back.
                    SendBlockMessage(Boolean.TrueString);
                }
                // The finally lifts the block even when applying to a display throws.
                try
                {
                foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedHypno)
                {
                    // Defaults are written for the new profile before anything is applied, so the
                    // Reset* methods find stored values.
                    WriteDefaulDataToStorage(handle, currentProfileID);

                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        // do an initial OSD Saving.
                        // should be done before application setting to physical display.
                        ExcuteOSDSync(handle, lastProfileID);
                    }

                    // The task is waited on synchronously, so handles are processed one after
                    // another while the lock is held. Equal IDs skip the push, but the registry is
                    // still updated.
                    Task.Run(async () =>
                    {
                        var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

                        if (currentProfileID == lastProfileID)
                        {
                            this.LogInfo($"currentProfileID is the same as lastProfileID");
                        }
                        else
                        {
                            await ApplySettingsToDisplay(handle, currentProfileID);
                        }

                        // Records what was applied, so OSDSyncFlowForStartAndPlugIn can compare
                        // against it on the next start or plug-in.
                        _hypnoOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    this.LogInfo("ApplySettingsToDisplay end");
                }//foreach handle end
                }
                finally
                {
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(Boolean.FalseString);
                }
                }
            }
        }

        /// <summary>
        /// Falls back to defaults when either stored key is missing. For example, if PictureMode
        /// exists but EnhanceLevel does not, both become defaults: the device's default picture and
        /// LOW.
        /// </summary>
        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo($"----------[HYPNO_BACKGROUND] ResetPicture----------");
            var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            var mode = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.GetPictureCode(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno);
            bool reset = MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName) == false ||
                         MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName) == false;

            var pictureMode = reset ? Core.Common.Monitor.MonitorVCPConfiguration.GetDefaultPicture(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, mode, handle) : MonitorStorageHelper.GetProfileValueByProfileId<Core.Model.DataStructure.AccessoryMonitor.Enums.PictureModes>(pID, "Picture", "PictureMode", rootName);
            var enhanceLevel = reset ? Core.Model.DataStructure.AccessoryMonitor.Enums.HPEnhanceLevel.LOW : MonitorStorageHelper.GetProfileValueByProfileId<Core.Model.DataStructure.AccessoryMonitor.Enums.HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName);
            Task.Run(async () =>
            {
                // Blocks until the picture data is sent, with NormalDelayTime (80) passed as the
                // pause.
                await Core.Common.Monitor.MonitorVCPConfiguration.SetPictureData(mode, pictureMode, enhanceLevel, handle, HypnoBackgroundConst.NormalDelayTime);
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Uses the profile's stored settings, or a default built for the stored picture mode when
        /// none exist, and blocks until they are sent.
        /// </summary>
        private void ResetSettings(IntPtr handle, string pID)
        {
            this.LogInfo($"----------[HYPNO_BACKGROUND] ResetSettings----------");
            var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            SettingDataInfo info = MonitorStorageHelper.GetProfileValueByProfileId<SettingDataInfo>(pID, "Settings", "DisplayInfo", rootName);
            if (info == null)
            {
                var picture = MonitorStorageHelper.GetProfileValueByProfileId<Core.Model.DataStructure.AccessoryMonitor.Enums.PictureModes>(pID, "Picture", "PictureMode", rootName);
                info = AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, picture).Clone() as SettingDataInfo;
            }
            Task.Run(async () =>
            {
                await HypnoSettingsControlHelper.SetSettingsDataInfo(info, handle);
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Uses the profile's stored overlay, or the Hypno overlay default when none exists, and
        /// blocks until it is sent.
        /// </summary>
        private void ResetOverlay(IntPtr handle, string pID)
        {
            this.LogInfo($"----------[HYPNO_BACKGROUND] ResetOverlay----------");
            var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            var info = MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(pID, "Overlay", "DisplayInfo", rootName);
            if (info == null)
            {
                info = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno).Clone() as OverlayDataInfo;
            }
            Task.Run(async () =>
            {
                await HypnoOverlayControlHelper.SetOverlayDataInfo(info, handle);
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Order matters: picture goes before settings, because the settings default is built from
        /// the stored picture mode.
        /// </summary>
        private void WriteDefaulDataToStorage(IntPtr handle, string pID)
        {
            WritePictureDefaulToStorage(handle, pID);
            WriteOverlayDefaulToStorage(handle, pID);
            WriteSettingsDefaulToStorage(handle, pID);
        }

        /// <summary>
        /// Writes both PictureMode and EnhanceLevel, but only when PictureMode is missing; a
        /// missing EnhanceLevel alone is left as is.
        /// </summary>
        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            var serialNumber = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", serialNumber) == false)
            {
                var mode = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.GetPictureCode(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno);
                var picture = Core.Common.Monitor.MonitorVCPConfiguration.GetDefaultPicture(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, mode, handle);
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", picture, serialNumber, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", Core.Model.DataStructure.AccessoryMonitor.Enums.HPEnhanceLevel.LOW, serialNumber, pID);
            }
        }

        private void WriteSettingsDefaulToStorage(IntPtr handle, string pID)
        {
            var serialNumber = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Settings", "DisplayInfo", serialNumber) == false)
            {
                // Reads the picture mode that WritePictureDefaulToStorage has just ensured.
                var picture = MonitorStorageHelper.GetProfileValueByProfileId<Core.Model.DataStructure.AccessoryMonitor.Enums.PictureModes>(pID, "Picture", "PictureMode", serialNumber);
                SettingDataInfo info = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, picture);
                MonitorStorageHelper.SetValueByProfileId("Settings", "DisplayInfo", info, serialNumber, pID);
            }
        }

        private void WriteOverlayDefaulToStorage(IntPtr handle, string pID)
        {
            var serialNumber = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Overlay", "DisplayInfo", serialNumber) == false)
            {
                OverlayDataInfo info = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno);
                MonitorStorageHelper.SetValueByProfileId("Overlay", "DisplayInfo", info, serialNumber, pID);
            }
            // Besides the per-profile value, a global registry copy of the overlay is seeded when
            // absent, independent of the profile check above.
            var overlayInfo = MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", serialNumber);
            if (overlayInfo == null)
            {
                OverlayDataInfo info = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno);
                MonitorStorageHelper.SetGlobalValueToREG("Overlay", "DisplayInfo", info, serialNumber);
            }
        }

        /// <summary>
        /// Saves the display's current picture, overlay and settings under profileID. Any exception
        /// is logged and not rethrown, so the caller's loop carries on.
        /// </summary>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo("[HYPNO_BACKGROUND] ExcuteOSDSync start");
            try
            {
                var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                _hypnoOSDSyncHelper.SavePhysicalPictureData(handle, Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, rootName, profileID);
                _hypnoOSDSyncHelper.SavePhysicalOverlayData(handle, Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, rootName, profileID);
                _hypnoOSDSyncHelper.SavePhysicalSettingsData(handle, Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Hypno, rootName, profileID);
            }
            catch (Exception e)
            {
                this.LogError("[HYPNO_BACKGROUND] ExcuteOSDSync " + e.ToString());
            }
            this.LogInfo("[HYPNO_BACKGROUND] ExcuteOSDSync end");
        }

        /// <summary>
        /// For each Hypno, compares the profile ID and login status last stored in the registry
        /// with the current ones. If they differ, stored values are pushed to the display; if they
        /// match, the display's current state is saved into storage instead.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo($"[HYPNO_BACKGROUND] OSDSyncFlowForStartAndPlugIn");
            // CurrentProfile may be absent here, as in OnProfileChanged; with no current profile
            // there is nothing to sync, so the flow returns.
            string currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            if (currentProfileID == null)
            {
                return;
            }
            bool isCurrentLogin = ProfileManager.Instance.IsLogin;
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedHypno)
            {
                var rootName = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                string lastProfileID = _hypnoOSDSyncHelper.ReadProfileIDFromREG(handle, rootName);
                bool lastLoginStatus = _hypnoOSDSyncHelper.ReadLoginStatusFromREG(handle, rootName, isCurrentLogin);

                WriteDefaulDataToStorage(handle, currentProfileID);

                // For example, registry "A" with current "B" pushes the stored settings; the same
                // ID with login changing from true to false also pushes.
                if (lastProfileID != currentProfileID || lastLoginStatus != isCurrentLogin)
                {
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        //Block set screen mode for app call back.
                        SendBlockMessage(Boolean.TrueString);
                    }
                    try
                    {
                    Task.Run(async () =>
                    {
                        await ApplySettingsToDisplay(handle, currentProfileID);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    finally
                    {
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(Boolean.FalseString);
                    }
                    }
                }
                else
                {
                    ExcuteOSDSync(handle, currentProfileID);
                }

                // at the end. save it to REG.
                _hypnoOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, isCurrentLogin);
            }
        }

        /// <summary>
        /// Applies picture, then overlay, then settings, each blocking until sent. A
        /// CommandDelayTime (100 ms) pause after each adds at least 300 ms per display.
        /// </summary>
        private async Task ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo($"[HYPNO_BACKGROUND] {nameof(ApplySettingsToDisplay)}");
            ResetPicture(handle, pID);
            await Task.Delay(HypnoBackgroundConst.CommandDelayTime);
            ResetOverlay(handle, pID);
            await Task.Delay(HypnoBackgroundConst.CommandDelayTime);
            ResetSettings(handle, pID);
            await Task.Delay(HypnoBackgroundConst.CommandDelayTime);
        }
    }

    /// <summary>
    /// Shared timing and message constants for the Hypno background.
    /// </summary>
    public class HypnoBackgroundConst
    {
        public const string DeviceDoNotAvailable = "Device Do Not Available";
        /// <summary>
        /// Message sent to the overlay pipe by SyncForeground.
        /// </summary>
        public const string Refresh = "Refresh";
        /// <summary>
        /// Pause in milliseconds between the three applies in ApplySettingsToDisplay.
        /// </summary>
        public const int CommandDelayTime = 100;
        /// <summary>
        /// Pause in milliseconds passed to SetPictureData in ResetPicture.
        /// </summary>
        public const int NormalDelayTime = 80;
        public const int PlugInDelayTime = 1500;
        public const int CrosshairColorDelayTime = 300;
    }
}
