/*
 * Keeps the on-screen-display settings of each connected Jynx display in step with per-profile
 * storage. Initial starts a session-scoped pipe server, hooks profile, device and display-settings
 * events, creates a storage root per display serial number and, when a monitor accessory is
 * attached, runs the start/plug-in sync. For every Jynx, missing defaults are written first. Then
 * one of two things happens: the display's physical state is read back into storage, or the stored
 * profile is pushed to the display in picture, overlay, settings order with delays between. The
 * registry records the profile id and login status last applied per display, and comparing them
 * with the current ones picks the direction. _profileLocker serializes profile changes with the
 * device-change sync, and block/unblock messages to three pipes bracket pushes when the UI session
 * is running.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.JynxBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Taken by OnProfileChanged and by the pool-thread sync started in DeviceChanged, so those
        /// two flows never interleave writes to the same displays. The sync called from Initial
        /// does not take it.
        /// </summary>
        private readonly object _profileLocker = new object();
        /// <summary>
        /// Every pipe here gets the same block/unblock message from SendBlockMessage, each through
        /// a freshly created client.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>
        {
            "IXVEVO.Omen.Background.JynxSettings",
            "IXVEVO.Omen.Background.JynxOverlay",
            "IXVEVO.Omen.Background.JynxPicture"
        };

        /// <summary>
        /// Overwritten on every send by SyncForeground and SendBlockMessage, so it only ever holds
        /// the most recently created client.
        /// </summary>
        private PipeClientV2 _pipeClient;
        private PipeServerV2 _pipeServer;
        /// <summary>
        /// Shared by every flow below for copying physical display state into storage and for
        /// reading and writing the per-display profile id and login status in the registry.
        /// </summary>
        private MonitorOSDSyncHelper _jynxOSDSyncHelper;
        #region Initial
        public override bool Initial()
        {
            // The server name ends with the process session id, so instances in different sessions
            // listen on different pipes. For example, session 1 gives
            // "IXVEVO.Omen.Background.JynxBg1". Incoming messages go to ReceiveMessage.
            _pipeServer = new PipeServerV2($"IXVEVO.Omen.Background.JynxBg{System.Diagnostics.Process.GetCurrentProcess().SessionId}", ReceiveMessage);
            _pipeServer.StartServer();

            // Must be created before OSDSyncFlowForStartAndPlugIn below, which dereferences it.
            _jynxOSDSyncHelper = new MonitorOSDSyncHelper();

            // Subscrbie OnProfileChanged
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            //Register device changed event
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);

            // Jynx
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedJynx)
            {
                // A storage root is named "Jynx" plus the display's serial number. Every method
                // rebuilds the same key from the handle, so all of them address the same root.
                MonitorStorageHelper.CreateProfileStorage($"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
            {
                // Runs synchronously on the initializing thread and outside _profileLocker, unlike
                // the device-change path.
                OSDSyncFlowForStartAndPlugIn();
            }

            //Register DisplayChanged event
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            //Register sync foreground event
            JynxOverlayControlHelper.RegisterSyncForegroundEvent(SyncForeground);
            return base.Initial();
        }
        #endregion
        #region Device Changed
        /// <summary>
        /// When there is a device change, the function will help to plug the main device and accessory.
        /// </summary>
        /// <param name="obj"></param>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[JYNX_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " +
                $"Attached: {DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor)}", nameof(DeviceChanged));
            // Only display-type changes go further; any other device change is logged and ignored.
            if (obj.Type != DeviceType.Display)
            {
                return;
            }
            //Stop all dynamic crosshair
            JynxOverlayControlHelper.StopAllDynamicCrosshair();

            // Roots for newly connected displays are created before the sync, because the sync
            // writes into them.
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedJynx)
            {
                MonitorStorageHelper.CreateProfileStorage($"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
            {
                // The sync runs on a pool thread so the device-change callback returns at once.
                // The lock makes a concurrent profile change wait until this sync finishes, or
                // makes this sync wait for the profile change.
                Task.Run(() =>
                {
                    lock (_profileLocker)
                    {
                        OSDSyncFlowForStartAndPlugIn();
                    }
                });
            }
        }
        #endregion
        #region Sync Foreground
        private void SyncForeground()
        {
            // Sends nothing when the UI session isn't running. Otherwise it sends the Refresh text
            // to the overlay pipe only.
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                return;
            }
            var revMsg = new PerseusRevMsg
            {
                SendParameter = JynxBackgroundConst.Refresh
            };
            _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.JynxOverlay");
            _pipeClient.SendMsgAsync(revMsg, -1);
        }
        #endregion
        #region ReceiveMessage
        private void ReceiveMessage(object msg)
        {
            // The cast throws InvalidCastException for anything that isn't a PerseusRevMsg.
            // Payloads other than DynamicCrosshairData are ignored.
            var revMsg = (PerseusRevMsg)msg;
            if (revMsg.SendParameter is DynamicCrosshairData dynamicCrosshairData)
            {
                // A reverse lookup finds the handle whose display name matches the payload. First
                // throws InvalidOperationException if no entry matches.
                var displayHandlePair = AccessoryDisplayHelper.Instance.DisplayLookUpTable.Where(pair => pair.Value == dynamicCrosshairData.DisplayName).First();
                var handle = displayHandlePair.Key;

                JynxOverlayControlHelper.JynxSetDynamicCrosshair(dynamicCrosshairData.Enable, handle);
            }
        }
        #endregion

        #region Send Block Message
        /// <summary>
        /// Callers pass bool.TrueString or bool.FalseString ("True"/"False"), and that text is the
        /// message payload.
        /// </summary>
        private void SendBlockMessage(string needBlock)
        {
            var revMsg = new PerseusRevMsg
            {
                SendParameter = needBlock.ToString()
            };

            foreach (var pipeName in _pipeNameList)
            {
                _pipeClient = new PipeClientV2($"{pipeName}"); //use pipeClient
                _pipeClient.SendMsgAsync(revMsg, -1);
            }
        }
        #endregion
        #region Sync-data
        /// <summary>
        /// Write default data to storage while plug in main device and jynx or profile changed
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="pID"></param>
        private void WriteDefaulDataToStorage(IntPtr handle, string pID)
        {
            // Order matters: the settings default is built from the stored picture mode, so the
            // picture step must run before the settings step.
            WritePictureDefaulToStorage(handle, pID);
            WriteOverlayDefaulToStorage(handle, pID);
            WriteSettingsDefaulToStorage(handle, pID);
        }
        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Runs only when PictureMode is missing, so existing values are kept. The default mode
            // is queried from the display through its handle, and EnhanceLevel is reset to NONE
            // only together with that fresh mode.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", MonitorVCPConfiguration.GetDefaultPicture(DisplayProductEnum.Jynx, AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Jynx), handle), rootName, pID);
                //reset the enhance level to normal (960 jynx)
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", HPEnhanceLevel.NONE, rootName, pID);
            }

        }
        private void WriteSettingsDefaulToStorage(IntPtr handle, string pID)
        {
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Reads PictureMode, which WritePictureDefaulToStorage has just ensured exists for
            // this profile.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Settings", "DisplayInfo", rootName))
            {
                var currentPicturMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                MonitorStorageHelper.SetValueByProfileId("Settings", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(DisplayProductEnum.Jynx, currentPicturMode), rootName, pID);
            }
        }
        private void WriteOverlayDefaulToStorage(IntPtr handle, string pID)
        {
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Two defaults are filled independently, each only if missing: the per-profile overlay
            // entry and a global registry copy.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Overlay", "DisplayInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Jynx), rootName, pID);
            }
            if (MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", rootName) is null)
            {
                MonitorStorageHelper.SetGlobalValueToREG("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Jynx), rootName);
            }
        }
        /// <summary>
        /// This function is used to sync OSD to assembly while the monitor is unexpectedly disconnected or assembly is disconnected.
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="profileID"></param>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo($"[Jynx_BACKGROUND] ExcuteOSDSync start", "ExcuteOSDSync");

            // An exception in any step is logged rather than thrown, so the caller's loop over
            // displays continues. A failure in the picture step skips the overlay and settings
            // steps for this display.
            try
            {
                var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                _jynxOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Jynx, rootName, profileID);
                _jynxOSDSyncHelper.SavePhysicalOverlayData(handle, DisplayProductEnum.Jynx, rootName, profileID);
                _jynxOSDSyncHelper.SavePhysicalSettingsData(handle, DisplayProductEnum.Jynx, rootName, profileID);
            }
            catch (Exception ex)
            {
                this.LogError($"[Jynx_BACKGROUND] ExcuteOSDSync {ex}", "ExcuteOSDSync");
            }

            this.LogInfo($"[Jynx_BACKGROUND] ExcuteOSDSync end", "ExcuteOSDSync");
        }
        /// <summary>
        /// In start OMEN and plug device cannot get current profile or unexpected error occur, OSD sync need to sync physical OSD to assembly.
        /// Also write default data to storage basic on main device.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo($"[JYNX_BACKGROUND] OSDSyncFlowForStartAndPlugIn", "OSDSyncFlowForStartAndPlugIn");

            // Read once before the loop, so every display is compared against the same profile id
            // and login status.
            var currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            var currentLogInStatus = ProfileManager.Instance.IsLogin;

            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedJynx)
            {
                var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                //Read profileID from REG
                var profileIDInREG = _jynxOSDSyncHelper.ReadProfileIDFromREG(handle, rootName);
                var loginStatusInREG = _jynxOSDSyncHelper.ReadLoginStatusFromREG(handle, rootName, currentLogInStatus);

                //Write default data to storage
                WriteDefaulDataToStorage(handle, currentProfileID);

                // A mismatch means the display was last set for another profile or login state, so
                // stored values are pushed to it; otherwise its physical state is saved into the
                // current profile. Example: registry "P1"/true with current "P2"/true pushes P2,
                // while "P2"/true reads back. In both cases the registry is then set to the
                // current values, so the next run takes the read-back path.
                if (profileIDInREG != currentProfileID || loginStatusInREG != currentLogInStatus)
                {
                    //Send block message to flow UI
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.TrueString);
                    }

                    // Blocks until all three writes and their delays finish, so the unblock
                    // message and the registry write happen afterwards.
                    Task.Run(async () => await ApplySettingsToDisplay(handle, currentProfileID)).ConfigureAwait(false).GetAwaiter().GetResult();

                    //Send unblock message to flow UI
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.FalseString);
                    }
                }
                else
                {
                    ExcuteOSDSync(handle, currentProfileID);
                }
                // write the current profileID to REG
                _jynxOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLogInStatus);
            }
        }
        #endregion

        #region ApplySettingsToDisplay
        /// <summary>
        /// Pushes in a fixed order, waiting CommandDelayTime (80 ms) after each step. That adds 240
        /// ms per display on top of the writes themselves.
        /// </summary>
        private async Task ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo($"[Jynx_BACKGROUND] ApplySettingsToDisplay", "ApplySettingsToDisplay");

            ResetPicture(handle, pID);
            await Task.Delay(JynxBackgroundConst.CommandDelayTime);
            ResetOverlay(handle, pID);
            await Task.Delay(JynxBackgroundConst.CommandDelayTime);
            ResetSettings(handle, pID);
            await Task.Delay(JynxBackgroundConst.CommandDelayTime);
        }

        #endregion   
        #region On Profile Changed
        /// <summary>
        /// We need to deal with before write OSD and after write OSD, to keep the OSD data is newest.
        /// If not we will not get latest data we write before.
        /// Write data flow:
        /// 1. Before => Write data to storage (From Jynx to Storage)
        /// 2. After => Write data to Jynx (From Storage to Jynx)
        /// </summary>
        private void OnProfileChanged()
        {
            // Both ids may be null here. A null or empty lastProfileID skips the read-back step
            // below.
            var currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            var lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            var currentLoginStatus = ProfileManager.Instance.IsLogin;

            this.LogInfo($"[JYNX_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " +
            $"currentProfileID = {currentProfileID}, lastProfileID = {lastProfileID}", nameof(OnProfileChanged));

            // Returns early without sending any block messages when no monitor is attached.
            lock (_profileLocker)
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
                {
                    return;
                }

                //Send block message to flow UI
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    // A single block/unblock pair brackets the loop over all displays, not each
                    // display.
                    SendBlockMessage(bool.TrueString);
                }

                // Per display: defaults for the new profile are written, then the display's
                // current state is saved under the previous profile, then the new profile is
                // pushed. The read-back must come first, or the values saved under the last
                // profile would already belong to the new one. Each display's push is awaited
                // synchronously, so displays are handled one at a time while the lock is held.
                foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedJynx)
                {
                    //Write default data to storage
                    WriteDefaulDataToStorage(handle, currentProfileID);

                    // 1. Before => Write data to storage (From Jynx to Storage)
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        //Last profile id need to sync physical data to Profile.
                        ExcuteOSDSync(handle, lastProfileID);
                    }

                    // 2. After => Write data to Jynx (From Storage to Jynx)
                    Task.Run(async () =>
                    {
                        var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                        // An unchanged id skips the push, but the registry still receives the
                        // current id and login status. A login change alone is therefore recorded
                        // without rewriting the display.
                        if (currentProfileID == lastProfileID)
                        {
                            this.LogInfo($"currentProfileID is the same as lastProfileID", nameof(OnProfileChanged));
                        }
                        else
                        {
                            await ApplySettingsToDisplay(handle, currentProfileID);
                        }
                        _jynxOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);

                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    this.LogInfo($"ApplySettingsToDisplay end", nameof(OnProfileChanged));
                }

                //Send unblock message to flow UI
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.FalseString);
                }
            }
        }
        #endregion
        #region GetReadValue_Jynx
        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo("----------[Jynx_BACKGROUND] ResetPicture----------", nameof(ResetPicture));
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            PictureModes currentPictureMode;
            HPEnhanceLevel currentEhanceLevel;
            // Either key missing means the display's own current mode is queried and enhance level
            // becomes NONE. For example, a profile with PictureMode stored but no EnhanceLevel
            // still uses the display's mode, not the stored one.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName) || !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName))
            {
                //Key does not exist because of OMEN first install or not first plug in monitor,
                //So read from adapter to avoid the mess new data cause the user confused.
                currentPictureMode = MonitorVCPConfiguration.GetDefaultPicture(DisplayProductEnum.Jynx, AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Jynx), handle);
                currentEhanceLevel = HPEnhanceLevel.NONE;
            }
            else
            {
                currentPictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                currentEhanceLevel = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName);
            }
            // Blocks until the write finishes, passing PictureDelayTime (450) to the helper.
            Task.Run(async () => await MonitorVCPConfiguration.SetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Jynx), currentPictureMode, currentEhanceLevel, handle, JynxBackgroundConst.PictureDelayTime)).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        private void ResetOverlay(IntPtr handle, string pID)
        {
            this.LogInfo("----------[JYNX_BACKGROUND] ResetOverlay----------", nameof(ResetOverlay));
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var overlayData = MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(pID, "Overlay", "DisplayInfo", rootName);
            // When nothing is stored, a clone of the Jynx overlay default is pushed instead.
            // Nothing is written back to storage here.
            if (overlayData is null)
            {
                // The data would be null, IF local storage has been clean 
                overlayData = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Jynx).Clone() as OverlayDataInfo;
            }
            Task.Run(async () => await JynxOverlayControlHelper.SetOverlayDataInfo(overlayData, handle)).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        private void ResetSettings(IntPtr handle, string pID)
        {
            this.LogInfo($"----------[JYNX_BACKGROUND] ResetSettings----------", nameof(ResetSettings));
            var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var settingData = MonitorStorageHelper.GetProfileValueByProfileId<SettingDataInfo>(pID, "Settings", "DisplayInfo", rootName);
            // When no settings are stored, the default is built from the stored picture mode, in
            // the same way as WriteSettingsDefaulToStorage.
            if (settingData is null)
            {
                // The data would be null, IF local storage has been clean 
                var pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                settingData = AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(DisplayProductEnum.Jynx, pictureMode).Clone() as SettingDataInfo;
            }

            Task.Run(async () => await JynxSettingsControlHelper.SetSettingsDataInfo(settingData, handle)).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        #endregion
        #region Display Changed
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Fire-and-forget: the event handler returns at once and the displays are processed
            // one after another on a pool thread.
            Task.Run(async () =>
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
                {
                    return;
                }
                foreach (var displayHandle in AccessoryDisplayHelper.Instance.ConnectedJynx)
                {
                    //Turn off dynamic crosshair, wait it turn off and then turn on to sync crosshair to jynx if it should to be turn on.
                    JynxOverlayControlHelper.JynxSetDynamicCrosshair(false, displayHandle);

                    // Waits CrosshairColorDelayTime (300 ms) after turning the crosshair off,
                    // before it may be turned back on.
                    await Task.Delay(JynxBackgroundConst.CrosshairColorDelayTime);

                    //Make sure crosshair key is exist
                    var rootName = $"Jynx{AccessoryDisplayHelper.Instance.GetSerialNumber(displayHandle)}";

                    // Uses the storage calls that take no profile id, unlike the rest of this
                    // class.
                    if (!MonitorStorageHelper.CheckKeyExist("Overlay", "DisplayInfo", rootName))
                    {
                        MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Jynx), rootName);
                    }

                    var overlayData = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", rootName);
                    // The crosshair is turned back on only when stored overlay data exists with
                    // DynamicCrosshairEnable true. In every other case it stays off after the
                    // display change.
                    if (overlayData is not null && overlayData.DynamicCrosshairEnable == true)
                    {
                        JynxOverlayControlHelper.JynxSetDynamicCrosshair(overlayData.DynamicCrosshairEnable, displayHandle);
                    }
                }
            });
        }
        #endregion
    }
}
