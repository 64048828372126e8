/*
 * Keeps each connected Mew display's hardware state in step with the active profile in a
 * background process. On startup, display plug-in and profile change, it first seeds per-profile
 * storage with defaults. It then either reads the display's current state back into storage or
 * pushes the stored picture, overlay, settings and lighting values to the display, and finally
 * records the profile ID and login status per display. A pipe server accepts dynamic crosshair
 * requests, and pipe clients send "True"/"False" block messages to the peer Mew pipes around each
 * push. Each async hardware call runs on the thread pool and is waited on synchronously, so the
 * steps happen strictly in order.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.MewBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Holds only the most recently created client; every send replaces it with a new
        /// PipeClientV2.
        /// </summary>
        PipeClientV2 _pipeClient;
        PipeServerV2 _pipeServer;
        /// <summary>
        /// Shared by the device-change sync task and OnProfileChanged, so a plug-in sync and a
        /// profile switch cannot interleave their writes to the same displays and storage.
        /// </summary>
        private readonly object _profileLocker = new object();
        private LightStudioHelper _lightStudioHelper;
        private MonitorOSDSyncHelper _mewOSDSyncHelper;
        /// <summary>
        /// Peer pipes that all receive block messages unless only lighting is being reset, in which
        /// case only the MewLighting pipe is sent to.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>()
        {
            "IXVEVO.Omen.Background.MewSettings",
            "IXVEVO.Omen.Background.MewOverlay",
            "IXVEVO.Omen.Background.MewPicture",
            "IXVEVO.Omen.Background.MewLighting",
        };

        /// <summary>
        /// The pipe server is started and the event subscriptions are made before the startup sync,
        /// so requests and events arriving during that sync are already handled.
        /// </summary>
        public override bool Initial()
        {
            _lightStudioHelper = new LightStudioHelper("Mew", BackFromOLSBGCallback);
            // The session ID suffix gives each Windows session its own pipe name, e.g. session 1
            // gives "IXVEVO.Omen.Background.MewBg1".
            _pipeServer = new PipeServerV2($"IXVEVO.Omen.Background.MewBg{Process.GetCurrentProcess().SessionId}", ReceiveMessage);
            _pipeServer.StartServer();
            _mewOSDSyncHelper = new MonitorOSDSyncHelper();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);

            // Storage must exist under the root "Mew" + serial number before any of the sync
            // methods read or write values under that root.
            foreach (var monitor in AccessoryDisplayHelper.Instance.ConnectedMew)
            {
                MonitorStorageHelper.CreateProfileStorage($"Mew{AccessoryDisplayHelper.Instance.GetSerialNumber(monitor)}");
            }

            // The startup sync runs on the calling thread and is not taken under _profileLocker.
            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew))
            {
                OSDSyncFlowForStartAndPlugIn();
            }
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            MewOverlayControlHelper.RegisterSyncForegroundEvent(SyncForeground);
            return base.Initial();
        }

        /// <summary>
        /// Runs on the thread pool. For each display it turns the dynamic crosshair off, waits 300
        /// ms, seeds the overlay config if it is missing, then turns the crosshair back on only
        /// when the stored config enables it. These overlay reads and writes use the calls without
        /// a profile ID, unlike the per-profile storage used elsewhere.
        /// </summary>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew)) return;
                foreach (var d in AccessoryDisplayHelper.Instance.ConnectedMew)
                {
                    MewOverlayControlHelper.MewSetDynamicCrosshair(false, d);
                    await Task.Delay(300);
                    string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(d);
                    if (!MonitorStorageHelper.CheckKeyExist("Overlay", "DisplayInfo", rootName))
                    {
                        MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Mew), rootName);
                    }

                    OverlayDataInfo co = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", rootName);
                    // When the stored flag is false or the config is null, the crosshair stays off
                    // from the first step of the loop.
                    if (co != null && (bool)co.DynamicCrosshairEnable)
                    {
                        MewOverlayControlHelper.MewSetDynamicCrosshair(co.DynamicCrosshairEnable, d);
                    }
                }
            });
        }

        /// <summary>
        /// Device events of any type are logged; only display events go on to resync.
        /// </summary>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[MEW_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " +
                $"Attached: {DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew)}", nameof(DeviceChanged));
            if (obj.Type != Core.Common.MessageHook.Enums.DeviceType.Display) return;
            // Every dynamic crosshair is stopped before storage is recreated and the sync runs for
            // the new set of connected displays.
            MewOverlayControlHelper.StopAllDynamicCrosshair();
            foreach (var monitor in AccessoryDisplayHelper.Instance.ConnectedMew)
            {
                MonitorStorageHelper.CreateProfileStorage($"Mew{AccessoryDisplayHelper.Instance.GetSerialNumber(monitor)}");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew))
            {
                // The sync runs on the thread pool so the event handler returns at once, and it is
                // taken under _profileLocker so it cannot overlap OnProfileChanged.
                Task.Run(() =>
                {
                    lock (_profileLocker)
                    {
                        OSDSyncFlowForStartAndPlugIn();
                    }
                });
            }
        }

        /// <summary>
        /// Sends "Refresh" to the MewOverlay pipe, and only while the UI is running.
        /// </summary>
        private void SyncForeground()
        {
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                return;
            }
            PerseusRevMsg rIPCMessage1 = new PerseusRevMsg
            {
                SendParameter = "Refresh"
            };
            _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.MewOverlay");
            _pipeClient.SendMsgAsync(rIPCMessage1);
        }

        /// <summary>
        /// needBlock is expected to be a bool rendered as text, so the peers receive "True" before
        /// a hardware push and "False" after it. With onlyLighting set, only the MewLighting pipe
        /// gets the message.
        /// </summary>
        private void SendBlockMessage(string needBlock, bool onlyLighting = false)
        {
            PerseusRevMsg rIPCMessage1 = new PerseusRevMsg
            {
                SendParameter = needBlock.ToString()
            };

            if (onlyLighting)
            {
                _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.MewLighting");
                _pipeClient.SendMsgAsync(rIPCMessage1);
                return;
            }

            foreach (var name in _pipeNameList)
            {
                _pipeClient = new PipeClientV2(name);
                _pipeClient.SendMsgAsync(rIPCMessage1);
            }
        }

        /// <summary>
        /// Expects a PerseusRevMsg whose SendParameter is a DynamicCrosshairData; a null payload is
        /// ignored.
        /// </summary>
        private void ReceiveMessage(object msg)
        {
            PerseusRevMsg ipc = (PerseusRevMsg)msg;
            DynamicCrosshairData data = (DynamicCrosshairData)ipc.SendParameter;
            if (data == null)
            {
                return;
            }

            // Maps the display name in the request to its handle through the lookup table. First
            // requires a matching entry and throws when none matches.
            IntPtr instance = AccessoryDisplayHelper.Instance.DisplayLookUpTable.Where((KeyValuePair<IntPtr, string> pair) => 
            {
                return pair.Value == data.DisplayName;
            }).First().Key;

            MewOverlayControlHelper.MewSetDynamicCrosshair(data.Enable, instance);
        }

        /// <summary>
        /// Passed to LightStudioHelper at construction. When IsLightStudioItem is false, it
        /// re-applies the current profile's stored lighting to every connected display, bracketed
        /// by lighting-only block messages while the UI is running.
        /// </summary>
        private void BackFromOLSBGCallback()
        {
            if (!_lightStudioHelper.IsLightStudioItem)
            {
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(true.ToString(), true);
                }
                foreach (var d in AccessoryDisplayHelper.Instance.ConnectedMew)
                {
                    ResetLighting(d, ProfileManager.Instance.CurrentProfile.Id);
                }
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(false.ToString(), true);
                }
            }
        }

        /// <summary>
        /// Reads the display's physical lighting, picture, overlay and settings state into storage
        /// under the given profile, in that order. An exception is logged and skips the remaining
        /// steps without reaching the caller.
        /// </summary>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo("[MEW_BACKGROUND] ExcuteOSDSync start", nameof(ExcuteOSDSync));
            try
            {
                string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                _mewOSDSyncHelper.SavePhysicalLightingData(handle, DisplayProductEnum.Mew, rootName, profileID);
                _mewOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Mew, rootName, profileID);
                _mewOSDSyncHelper.SavePhysicalOverlayData(handle, DisplayProductEnum.Mew, rootName, profileID);
                _mewOSDSyncHelper.SavePhysicalSettingsData(handle, DisplayProductEnum.Mew, rootName, profileID);
            }
            catch (Exception e)
            {
                this.LogError($"[MEW_BACKGROUND] ExcuteOSDSync {e}", nameof(ExcuteOSDSync));
            }
            this.LogInfo("[MEW_BACKGROUND] ExcuteOSDSync end", nameof(ExcuteOSDSync));
        }

        /// <summary>
        /// For each display, it compares the profile ID and login status last written to the
        /// registry with the current ones. Example: registry "A", current "B" means B's stored
        /// values are pushed to the display between block and unblock messages. Registry "B" with
        /// the same login status means the display's state is read back into B instead. Either way,
        /// the current ID and status are written afterwards.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo("[MEW_BACKGROUND] OSDSyncFlowForStartAndPlugIn", nameof(OSDSyncFlowForStartAndPlugIn));
            string currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;
            foreach (var item in AccessoryDisplayHelper.Instance.ConnectedMew)
            {
                var serial = AccessoryDisplayHelper.Instance.GetSerialNumber(item);
                var rootName = "Mew" + serial;
                string regProfileID = _mewOSDSyncHelper.ReadProfileIDFromREG(item, rootName);
                // currentLoginStatus is passed along with the display and root name when the
                // stored login status is read.
                bool regLoginStatus = _mewOSDSyncHelper.ReadLoginStatusFromREG(item, rootName, currentLoginStatus);
                // Defaults are seeded before either branch, so the Reset methods and the read-back
                // find keys for the current profile.
                WriteDefaulDataToStorage(item, currentProfileID);
                if (regProfileID != currentProfileID || regLoginStatus != currentLoginStatus)
                {
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(true.ToString());
                    }
                    var task = Task.Run(async () =>
                    {
                        await ApplySettingsToDisplay(item, currentProfileID);
                    });
                    // Blocks until every reset step has finished, so the unblock message is sent
                    // only after the hardware has been rewritten.
                    task.ConfigureAwait(false).GetAwaiter().GetResult();
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(false.ToString());
                    }
                }
                else
                {
                    ExcuteOSDSync(item, currentProfileID);
                }
                _mewOSDSyncHelper.WriteProfileIDToREG(item, rootName, currentProfileID, currentLoginStatus);
            }
        }

        /// <summary>
        /// Pushes stored values in the order lighting, picture, overlay, settings, with an 80 ms
        /// pause after each step. Each Reset call already blocks until its own hardware calls
        /// finish.
        /// </summary>
        private async Task ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo("[MEW_BACKGROUND] ApplySettingsToDisplay", nameof(ApplySettingsToDisplay));

            // Lighting is reset unless LightStudio is both installed and IsLightStudioItem is
            // true; in that case the pushes start with picture.
            if (!_lightStudioHelper.IsLightStudioInstalled || !_lightStudioHelper.IsLightStudioItem)
            {
                ResetLighting(handle, pID);
                await Task.Delay(80);
            }
            ResetPicture(handle, pID);
            await Task.Delay(80);
            ResetOverlay(handle, pID);
            await Task.Delay(80);
            ResetSettings(handle, pID);
            await Task.Delay(80);
        }

        /// <summary>
        /// Saves each display's current hardware state into the previous profile, then applies the
        /// new profile's values. Both IDs are read null-safely, and the whole flow runs under
        /// _profileLocker with one block/unblock pair around all displays.
        /// </summary>
        private void OnProfileChanged()
        {
            string currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            string lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;
            this.LogInfo($"[MEW_BACKGROUND] {nameof(currentLoginStatus)} = {currentLoginStatus}, " +
                $"{nameof(currentProfileID)} = {currentProfileID}, {nameof(lastProfileID)} = {lastProfileID}", nameof(OnProfileChanged));
            lock (_profileLocker)
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew))
                {
                    return;
                }
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(true.ToString());
                }
                foreach (var item in AccessoryDisplayHelper.Instance.ConnectedMew)
                {
                    WriteDefaulDataToStorage(item, currentProfileID);
                    // With no previous profile ID, there is nowhere to save the display's state,
                    // so the read-back is skipped.
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        ExcuteOSDSync(item, lastProfileID);
                    }
                    var task = Task.Run(async () =>
                    {
                        string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(item);
                        // Re-selecting the same profile pushes nothing, but the registry record is
                        // still rewritten with the current login status.
                        if (currentProfileID == lastProfileID)
                        {
                            this.LogInfo($"currentProfileID is the same as lastProfileID", nameof(OnProfileChanged));
                        }
                        else
                        {
                            await ApplySettingsToDisplay(item, currentProfileID);
                        }
                        _mewOSDSyncHelper.WriteProfileIDToREG(item, rootName, currentProfileID, currentLoginStatus);
                    });
                    // Each display is handled fully before the next one, and every display
                    // finishes before the unblock message is sent.
                    task.ConfigureAwait(false).GetAwaiter().GetResult();
                    this.LogInfo($"ApplySettingsToDisplay end", nameof(OnProfileChanged));
                }
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(false.ToString());
                }
            }
        }

        /// <summary>
        /// Uses the stored picture mode and enhance level only when both keys exist for the
        /// profile. Otherwise it falls back to the display's default picture mode from
        /// MonitorVCPConfiguration and HPEnhanceLevel.NONE.
        /// </summary>
        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo("----------[MEW_BACKGROUND] ResetPicture----------", nameof(ResetPicture));
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            PictureModes pictureMode;
            HPEnhanceLevel enhanceLevel;
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName)
                || !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName))
            {
                pictureMode = MonitorVCPConfiguration.GetDefaultPicture(DisplayProductEnum.Mew, AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Mew), handle);
                enhanceLevel = HPEnhanceLevel.NONE;
            }
            else
            {
                pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                enhanceLevel = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName);
            }

            var task = Task.Run(async () =>
            {
                await MonitorVCPConfiguration.SetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Mew), pictureMode, enhanceLevel, handle, 450);
            });
            task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Applies the profile's stored overlay config, falling back to a clone of the Mew default
        /// when none is stored.
        /// </summary>
        private void ResetOverlay(IntPtr handle, string pID)
        {
            this.LogInfo("----------[MEW_BACKGROUND] ResetOverlay----------", nameof(ResetOverlay));
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            OverlayDataInfo overlayDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(pID, "Overlay", "DisplayInfo", rootName);
            if (overlayDataInfo == null)
            {
                overlayDataInfo = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Mew).Clone() as OverlayDataInfo;
            }
            var task = Task.Run(async () =>
            {
                await MewOverlayControlHelper.SetOverlayDataInfo(overlayDataInfo,handle);
            });
            task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The fallback default depends on the profile's stored picture mode, which
        /// WritePictureDefaulToStorage seeds before the flows reach this step.
        /// </summary>
        private void ResetSettings(IntPtr handle, string pID)
        {
            this.LogInfo("----------[MEW_BACKGROUND] ResetSettings----------", nameof(ResetSettings));
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            SettingDataInfo settingsDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<SettingDataInfo>(pID, "Settings", "DisplayInfo", rootName);
            if (settingsDataInfo == null)
            {
                PictureModes pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                settingsDataInfo = AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(DisplayProductEnum.Mew, pictureMode).Clone() as SettingDataInfo;
            }
            var task = Task.Run(async () =>
            {
                await MewSettingsControlHelper.SetSettingsDataInfo(settingsDataInfo, handle);
            });
            task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Only the Ambient and Bottom zones are written; every other LightingZone value is
        /// skipped. Each handled zone gets its stored lighting info, then its brightness, with an
        /// 80 ms value passed to each hardware call. The apply-all-zones flag is then sent once
        /// against Ambient, defaulting to false when it is not stored.
        /// </summary>
        private void ResetLighting(IntPtr handle, string pID)
        {
            this.LogInfo("----------[MEW_BACKGROUND] ResetLighting----------", nameof(ResetLighting));
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            LightingZone[] lightingZones = (LightingZone[])Enum.GetValues(typeof(LightingZone));
            for (int i = 0; i < lightingZones.Length; i++)
            {
                LightingZone zone = lightingZones[i];
                if (zone == LightingZone.Ambient || zone == LightingZone.Bottom)
                {
                    // The sub-key and brightness property are chosen by zone, e.g. Bottom reads
                    // "LightingInfoBottom" and "BrightnessBottom".
                    string subKey = "LightingInfoAmbient";
                    string propertyName = "BrightnessAmbient";
                    if (zone == LightingZone.Bottom)
                    {
                        subKey = "LightingInfoBottom";
                        propertyName = "BrightnessBottom";
                    }
                    var accessoryMonitorLightingInfo = MonitorStorageHelper.GetProfileValueByProfileId<AccessoryMonitorLightingInfo>(pID, "Lighting", subKey, rootName);
                    BrightnessLevel brightness = MonitorStorageHelper.GetProfileValueByProfileId<BrightnessLevel>(pID, "Lighting", propertyName, rootName);
                    // A missing brightness key or missing lighting info replaces both values with
                    // the static-mode default and BrightnessLevel.High, so the zone never receives
                    // a mix of stored and default values.
                    if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", propertyName, rootName)
                        || accessoryMonitorLightingInfo == null)
                    {
                        accessoryMonitorLightingInfo = AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(DisplayProductEnum.Mew)[LightingMode.Static].Clone() as AccessoryMonitorLightingInfo;
                        brightness = BrightnessLevel.High;
                    }

                    var task1 = Task.Run(async () =>
                    {
                        await MonitorVCPConfiguration.SetMonitorLightingInfo(accessoryMonitorLightingInfo, zone, DisplayProductEnum.Mew, handle, 80);
                    });
                    task1.ConfigureAwait(false).GetAwaiter().GetResult();

                    var task2 = Task.Run(async () =>
                    {
                        // The brightness enum is sent as its underlying numeric value.
                        await MonitorVCPConfiguration.SetLEDBrightnessLevel((uint)brightness, zone, handle, 80);
                    });
                    task2.ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }

            bool applyAllZones = false;
            if (MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", "ApplyAllZones", rootName))
            {
                applyAllZones = MonitorStorageHelper.GetProfileValueByProfileId<bool>(pID, "Lighting", "ApplyAllZones", rootName);
            }
            var task3 = Task.Run(async () =>
            {
                await MonitorVCPConfiguration.LightingApplyAllZone(LightingZone.Ambient, applyAllZones, handle, 80);
            });
            task3.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Picture defaults are written first because the settings default is built from the
        /// profile's stored picture mode.
        /// </summary>
        private void WriteDefaulDataToStorage(IntPtr handle, string pID)
        {
            WritePictureDefaulToStorage(handle, pID);
            WriteSettingsDefaulToStorage(handle, pID);
            WriteOverlayDefaulToStorage(handle, pID);
            WritelightingDefaulToStorage(handle, pID);
        }

        /// <summary>
        /// Both picture keys are written only when PictureMode is missing; an existing PictureMode
        /// without EnhanceLevel is left as it is.
        /// </summary>
        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", MonitorVCPConfiguration.GetDefaultPicture(DisplayProductEnum.Mew, AccessoryMonitorDefaultConfigHelper.GetPictureCode(DisplayProductEnum.Mew), handle), rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", HPEnhanceLevel.NONE, rootName, pID);
            }
        }

        private void WriteSettingsDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            // Reads the picture mode just seeded above when the profile had none.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Settings", "DisplayInfo", rootName))
            {
                PictureModes pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                MonitorStorageHelper.SetValueByProfileId("Settings", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(DisplayProductEnum.Mew, pictureMode), rootName, pID);
            }
        }

        private void WriteOverlayDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Overlay", "DisplayInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Mew), rootName, pID);
            }

            // Besides the per-profile entry, a global overlay copy is kept in the registry and
            // seeded with the default when absent.
            OverlayDataInfo overlayData = MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", rootName);
            if (overlayData == null)
            {
                MonitorStorageHelper.SetGlobalValueToREG("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Mew), rootName);
            }
        }

        /// <summary>
        /// All lighting defaults are written only when the profile has no BrightnessAmbient key:
        /// static default info and High brightness for both zones, plus ApplyAllZones false. The
        /// default static color is also stored per zone under "LastStaticColor" followed by the
        /// zone name, e.g. "LastStaticColorAmbient".
        /// </summary>
        private void WritelightingDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", "BrightnessAmbient", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Lighting", "LightingInfoAmbient",
                    AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(DisplayProductEnum.Mew)[LightingMode.Static], rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "BrightnessAmbient", BrightnessLevel.High, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "LightingInfoBottom",
                    AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(DisplayProductEnum.Mew)[LightingMode.Static], rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "BrightnessBottom", BrightnessLevel.High, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "ApplyAllZones", false, rootName, pID);
                LightingZone[] lightingZones = (LightingZone[])Enum.GetValues(typeof(LightingZone));
                foreach (LightingZone zone in lightingZones)
                {
                    if (zone == LightingZone.Ambient || zone == LightingZone.Bottom)
                    {
                        AccessoryMonitorLightingInfo defaultMonitorLightingInfo = AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(DisplayProductEnum.Mew)[LightingMode.Static];
                        // The color is recorded only when the default entry's mode is Static, and
                        // its Data is read as a ColorDataInfo.
                        if (defaultMonitorLightingInfo.Mode == LightingMode.Static)
                        {
                            string mewLastStaticColor = "LastStaticColor";
                            ColorDataInfo colorDataInfo = defaultMonitorLightingInfo.Data as ColorDataInfo;
                            MonitorStorageHelper.SetRegistryValue($"{mewLastStaticColor}{zone}", colorDataInfo.GetColor().ToString(), rootName);
                        }
                    }
                }
            }
        }
    }
}
