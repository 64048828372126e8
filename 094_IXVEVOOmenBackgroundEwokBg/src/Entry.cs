/*
 * Keeps each connected Ewok monitor's settings in step with the current profile. Initial creates
 * per-monitor storage, subscribes to profile changes and device events, and runs
 * OSDSyncFlowForStartAndPlugIn when an Ewok is attached. For each monitor, that flow and
 * OnProfileChanged seed missing default keys, compare the recorded profile ID and login status
 * with the current ones, and then either push stored settings through ApplySettingsToDisplay or
 * call the OSD sync helper. Afterwards they record the current ID. A static lock keeps
 * device-event flows and profile switches apart, and the UI pipes get block messages around each
 * apply.
 */
using IXVEVO.Omen.Background.EwokBg;
using IXVEVO.Omen.Background.JawaBg;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode;

namespace IXVEVO.Omen.Background.EwokBg
{
    /// <summary>
    /// Storage for each monitor lives under a root named "Ewok" plus its serial number, so serial
    /// ABC123 gives EwokABC123. Every method rebuilds this name from the handle rather than caching
    /// it.
    /// </summary>
    public class Entry : BaseEntry
    {
        #region variables

        /// <summary>
        /// Holds only the client that SendBlockMessage created last, because each send builds a new
        /// client for every pipe.
        /// </summary>
        private PipeClientV2 _pipeClient = null;
        /// <summary>
        /// Reads and writes the per-monitor profile ID and login status, and performs the
        /// SavePhysical calls used by ExcuteOSDSync.
        /// </summary>
        private MonitorOSDSyncHelper _ewokOSDSyncHelper;
        /// <summary>
        /// Every block message is sent to each of these three pipes in turn.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>
        {
            "IXVEVO.Omen.Background.EwokDisplay",
            "IXVEVO.Omen.Background.EwokLighting",
            "IXVEVO.Omen.Background.EwokPicture"
        };

        #endregion variables

        #region functions

        #region override

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <returns></returns>
        public override bool Initial()
        {
            // Created before the handlers are registered, because OnProfileChanged and the
            // device-event flow use it as soon as they can fire.
            _ewokOSDSyncHelper = new MonitorOSDSyncHelper();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            // Creates the storage root for each monitor already connected at start, before any
            // default keys are written under it.
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedEwok)
            {
                var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                MonitorStorageHelper.CreateProfileStorage(rootName);
            }

            // On this path the flow runs on the calling thread and does not take _profileLocker,
            // unlike the device-event path.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Display_Ewok))
            {
                // 开机启动和插入时触发
                OSDSyncFlowForStartAndPlugIn();
            }

            // Base initialisation runs only after the startup sync has finished, since the flow
            // blocks until each monitor is done.
            return base.Initial();
        }

        #endregion override

        #region Device Event

        /// <summary>
        /// Device Changed
        /// </summary>
        /// <param name="obj"></param>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, "
                + $"Attached: {DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Display_Ewok)}");

            // Only accessory changes matter; other device types return before any storage or
            // monitor work.
            if (obj.Type != Core.Common.MessageHook.Enums.DeviceType.Accessory)
            {
                return;
            }

            // A newly plugged monitor gets its storage root here, before the flow below reads from
            // or writes to it.
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedEwok)
            {
                var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                MonitorStorageHelper.CreateProfileStorage(rootName);
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Display_Ewok))
            {
                // 拔插时触发
                Task.Run(() =>
                {
                    // Run off the device-event thread, because the flow waits on monitor writes
                    // with delays. It takes _profileLocker, so it cannot overlap a profile switch.
                    lock (_profileLocker)
                    {
                        OSDSyncFlowForStartAndPlugIn();
                    }
                });
            }
        }

        #endregion Device Event

        #region Func

        /// <summary>
        /// Send message for block apply data (Simple Version)
        /// </summary>
        /// <param name="needBlock"></param>
        private void SendBlockMessage(string needBlock)
        {
            // Callers interpolate a bool, so needBlock arrives as "True" or "False".
            PerseusRevMsg msg = new PerseusRevMsg { SendParameter = needBlock.ToString() };
            foreach (var pipeName in _pipeNameList)
            {
                // A new client is made per pipe, and the send is not awaited, so the loop does not
                // wait for any pipe to take the message.
                _pipeClient = new PipeClientV2(pipeName);
                _pipeClient.SendMsgAsync(msg);
            }
        }

        /// <summary>
        /// 将默认设置数据写入硬盘
        /// </summary>
        private void WriteDefaulDataToStorage(nint handle, string pID)
        {
            // Each writer checks its own marker key and fills only a section that is missing, so
            // values already stored for this profile are kept.
            WritePictureDefaulToStorage(handle, pID);
            WriteDisplayDefaulToStorage(handle, pID);
            WritelightingDefaulToStorage(handle, pID);
        }

        /// <summary>
        ///  将默认Picture写入硬盘
        /// </summary>
        private void WritePictureDefaulToStorage(nint handle, string pID)
        {
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            // Picture defaults are written only when PictureMode is absent, and EnhanceLevel is
            // then set to MEDIUM alongside it.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", EwokPictureControlHelper.GetDefaultData(), rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM, rootName, pID);
            }
        }

        /// <summary>
        ///  将默认Display写入硬盘
        /// </summary>
        private void WriteDisplayDefaulToStorage(nint handle, string pID)
        {
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // DisplayInfo is stored as the shared DefaultDisplayInfo object when the key is
            // missing.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Display", "DisplayInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Display", "DisplayInfo", EwokDisplayControlHelper.DefaultDisplayInfo, rootName, pID);
            }
        }

        /// <summary>
        ///  将默认Lighting写入硬盘
        /// </summary>
        private void WritelightingDefaulToStorage(nint handle, string pID)
        {
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            // The whole lighting section is seeded only when BrightnessAmbient is missing, and
            // then all four lighting keys are written together.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", "BrightnessAmbient", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Lighting", "LightingInfoAmbient", EwokLightingControlHelper.DefaultLightingInfo, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "BrightnessAmbient", BrightnessLevel.Percent100, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "LightingInfoBottom", EwokLightingControlHelper.DefaultLightingInfo, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "BrightnessBottom", BrightnessLevel.Percent100, rootName, pID);

                // 静态颜色需要额外写数据到注册表才能生效
                var lightingZones = Enum.GetValues(typeof(LightingZone));
                foreach (LightingZone zone in lightingZones)
                {
                    // Only MonitorRight and MonitorBottom are handled; every other LightingZone
                    // value is skipped.
                    if (zone == LightingZone.MonitorRight || zone == LightingZone.MonitorBottom)
                    {
                        var model = EwokLightingControlHelper.DefaultLightingInfo;
                        if (model.Mode == LightingMode.Static)
                        {
                            // One registry value per zone, such as LastStaticColorMonitorRight,
                            // holds the default colour's string form under this monitor's root.
                            var registryKeyStatic = $"LastStaticColor{zone}";
                            var dataInfo = model.Data as ColorDataInfo;
                            MonitorStorageHelper.SetRegistryValue(registryKeyStatic, dataInfo.GetColor().ToString(), rootName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 应用OSD SYNC数据
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="profileID"></param>
        private void ExcuteOSDSync(nint handle, string profileID)
        {
            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] {nameof(ExcuteOSDSync)} start");
            // An exception in any of the three saves is logged and swallowed, so one monitor
            // cannot stop the caller's loop. A failure does skip the saves that come after it.
            try
            {
                var constRootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                // Picture, display and lighting are saved in that order under the given profile
                // ID; OnProfileChanged passes the profile being left.
                _ewokOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Ewok, constRootName, profileID);
                _ewokOSDSyncHelper.SavePhysicalDisplayData(handle, DisplayProductEnum.Ewok, constRootName, profileID);
                _ewokOSDSyncHelper.SavePhysicalLightingData(handle, DisplayProductEnum.Ewok, constRootName, profileID);
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, $"[EWOK_BACKGROUND] {nameof(ExcuteOSDSync)} {e}");
            }
            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] {nameof(ExcuteOSDSync)} end");
        }

        /// <summary>
        /// 开机启动和拔插时执行的函数
        /// 当登录状态或profileID和环境量不同时
        /// 应用设置
        /// 否则只执行OSDSync
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] {nameof(OSDSyncFlowForStartAndPlugIn)}");

            string currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;

            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedEwok)
            {
                var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                // These are the ID and login status recorded for this monitor when a flow last
                // finished.
                string oldProfileID = _ewokOSDSyncHelper.ReadProfileIDFromREG(handle, rootName);
                bool oldLoginStatus = _ewokOSDSyncHelper.ReadLoginStatusFromREG(handle, rootName, currentLoginStatus);

                // Defaults are seeded before the comparison, so the current profile has every
                // section in place before anything is applied.
                WriteDefaulDataToStorage(handle, currentProfileID);
                // Example: the last run recorded profile A while logged out; if the profile is now
                // B, or the login state changed, the stored settings are pushed to the monitor. If
                // both match, the monitor's own state is synced instead.
                if (oldProfileID != currentProfileID || oldLoginStatus != currentLoginStatus)
                {
                    // Send block msg to UI if UI is opening
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        // Asks the UI pipes to hold off while the monitor is rewritten; the
                        // matching False is sent once the apply has completed.
                        SendBlockMessage($"{true}");
                    }

                    // Runs the async apply on a pool thread and blocks until it ends, so monitors
                    // are handled one at a time and any lock the caller holds covers the whole
                    // write.
                    Task.Run(async () =>
                    {
                        await ApplySettingsToDisplay(handle, currentProfileID);
                    })
                    .ConfigureAwait(false).GetAwaiter().GetResult();

                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage($"{false}");
                    }
                }
                else
                {
                    ExcuteOSDSync(handle, currentProfileID);
                }
                // Recorded in both branches, so the next plug-in or start compares against this
                // run.
                _ewokOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
            }
        }
        /// <summary>
        /// Writes lighting, then picture, then display, with a 30 ms pause after each group of
        /// monitor writes.
        /// </summary>
        private async Task ApplySettingsToDisplay(nint handle, string pID)
        {
            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] {nameof(ApplySettingsToDisplay)}");
            ResetLighting(handle, pID);
            await Task.Delay(30);
            ResetPicture(handle, pID);
            await Task.Delay(30);
            ResetDisplay(handle, pID);
            await Task.Delay(30);
        }

        private void OnProfileChanged()
        {
            // Null-conditional reads allow a missing current or last profile. An empty or null
            // lastProfileID skips the sync-back step below.
            string currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            string lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;

            LoggingExtensions.LogInfo(this, $"[EWOK_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " +
                $"currentProfileID = {currentProfileID}, lastProfileID = {lastProfileID}");

            // Held across every monitor, so a device-event flow cannot interleave with this
            // switch.
            lock (_profileLocker)
            {
                // This check sits inside the lock, so attachment is tested only after any running
                // plug-in flow has finished.
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Display_Ewok))
                {
                    return;
                }
                // Send block msg to UI if UI is opening
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    // One block message covers the whole loop rather than each monitor.
                    SendBlockMessage($"{true}");
                }
                foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedEwok)
                {
                    var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

                    WriteDefaulDataToStorage(handle, currentProfileID);
                    // The monitor's current state is synced into the profile being left before the
                    // new profile is applied.
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        ExcuteOSDSync(handle, lastProfileID);
                    }

                    Task.Run(async () =>
                    {
                        // An unchanged ID sends nothing to the monitor, but the registry record is
                        // still rewritten below with the current login status.
                        if (currentProfileID == lastProfileID)
                        {
                            LoggingExtensions.LogInfo(this, "currentProfileID is the same as lastProfileID", nameof(OnProfileChanged));
                        }
                        else
                        {
                            await ApplySettingsToDisplay(handle, currentProfileID);
                        }
                        _ewokOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
                    })
                    .ConfigureAwait(false).GetAwaiter().GetResult();

                    LoggingExtensions.LogInfo(this, $"{nameof(ApplySettingsToDisplay)} end", nameof(OnProfileChanged));
                }

                // Send block msg to UI if UI is opening
                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage($"{false}");
                }
            }
        }

        #region Picture & Display

        /// <summary>
        /// OmenProfile 切换后 Update Picture
        /// </summary>
        private void ResetPicture(nint handle, string pID)
        {
            LoggingExtensions.LogInfo(this, "----------[EWOK_BACKGROUND] ResetPicture----------", nameof(ResetPicture));
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            PictureModes pictureMode;
            HPEnhanceLevel hPEnhanceLevel;
            // If either key is missing, both values fall back to the defaults, which match what
            // WritePictureDefaulToStorage seeds.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName) ||
                !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName))
            {
                pictureMode = EwokPictureControlHelper.GetDefaultData();
                hPEnhanceLevel = HPEnhanceLevel.MEDIUM;
            }
            else
            {
                pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName);
                hPEnhanceLevel = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName);
            }

            EwokPictureControlHelper.SetPictureData(pictureMode, hPEnhanceLevel, handle);
        }

        /// <summary>
        /// OmenProfile 切换后 Update Display
        /// </summary>
        private void ResetDisplay(nint handle, string pID)
        {
            LoggingExtensions.LogInfo(this, "----------[EWOK_BACKGROUND] ResetDisplay----------", nameof(ResetDisplay));
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            var data = MonitorStorageHelper.GetProfileValueByProfileId<DisplayDataInfo>(pID, "Display", "DisplayInfo", rootName);
            // When the read gives null, a clone of DefaultDisplayInfo is used, so the shared
            // default object is not handed on.
            if (data == null)
            {
                data = EwokDisplayControlHelper.DefaultDisplayInfo.Clone() as DisplayDataInfo;
            }
            // Blocks until every VCP write and delay in SetDisplayDataInfo has finished.
            Task.Run(async () => await EwokDisplayControlHelper.SetDisplayDataInfo(data, handle))
                .ConfigureAwait(false).GetAwaiter().GetResult();
        }

        #endregion Picture & Display

        #region Lighting

        /// <summary>
        /// OmenProfile 切换后 Update Lighting
        /// 
        /// </summary>
        private void ResetLighting(nint handle, string pID)
        {
            LoggingExtensions.LogInfo(this, "----------[EWOK_BACKGROUND] ResetLighting----------", nameof(ResetLighting));
            var rootName = "Ewok" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // All-zone sync is switched off before the per-zone settings are written.
            EwokLightingControlHelper.SyncAllZonesSettings(OnOffSwitch.Off, handle);

            var lightingZones = Enum.GetValues(typeof(LightingZone));
            foreach (LightingZone zone in lightingZones)
            {
                if (zone == LightingZone.MonitorRight || zone == LightingZone.MonitorBottom)
                {
                    string infoKey;
                    string brightKey;
                    // MonitorRight maps to the Ambient keys and MonitorBottom to the Bottom keys,
                    // the same pairing the default writer uses.
                    if (zone == LightingZone.MonitorRight)
                    {
                        infoKey = "LightingInfoAmbient";
                        brightKey = "BrightnessAmbient";
                    }
                    else
                    {
                        infoKey = "LightingInfoBottom";
                        brightKey = "BrightnessBottom";
                    }
                    var model = MonitorStorageHelper.GetProfileValueByProfileId<AccessoryMonitorLightingInfo>(pID, "Lighting", infoKey, rootName);
                    var bright = MonitorStorageHelper.GetProfileValueByProfileId<BrightnessLevel>(pID, "Lighting", brightKey, rootName);
                    // The default model and 100% brightness are used together when the brightness
                    // key is missing or the model reads as null. A zone therefore never mixes
                    // stored and default values.
                    if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", brightKey, rootName) || model == null)
                    {
                        model = EwokLightingControlHelper.DefaultLightingInfo;
                        bright = BrightnessLevel.Percent100;
                    }
                    // For each zone, mode and colour are written before brightness.
                    EwokLightingControlHelper.SetMonitorLightingInfo(model, zone, handle);
                    EwokLightingControlHelper.SetBrightnessLevel(bright, zone, handle);
                }
            }
        }

        #endregion

        #endregion Func
        /// <summary>
        /// Static, so it is shared by every Entry instance. It is taken by OnProfileChanged and by
        /// the device-event flow.
        /// </summary>
        private static readonly object _profileLocker = new object();

        #endregion functions
    }
}
