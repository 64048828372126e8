/*
 * Keeps each connected Jawa monitor's settings in line with the active profile. Initial subscribes
 * to profile and device changes, creates profile storage for each monitor under the product name
 * plus its serial number, and runs the startup sync when a monitor is attached. For each monitor,
 * the sync compares the profile ID and login status last recorded for it with the current ones. On
 * a mismatch it pushes the stored settings to the hardware; otherwise it saves the monitor's
 * physical values into the profile. On a profile change, the physical values are saved into the
 * last profile before the new one is applied.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.JawaBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Static lock shared by every instance. OnProfileChanged and the plug-in sync started by
        /// DeviceChanged both hold it, so their storage and hardware writes for the same monitors
        /// cannot interleave. The startup call in Initial does not take it.
        /// </summary>
        private static readonly object _profileLocker = new object();
        /// <summary>
        /// Every SendBlockMessage call sends the same block or unblock text to all three of these
        /// channels.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>() { "IXVEVO.Omen.Background.JawaDisplay", "IXVEVO.Omen.Background.JawaLighting", "IXVEVO.Omen.Background.JawaPicture"};
        /// <summary>
        /// Reassigned once per channel inside SendBlockMessage, so after a call it holds only the
        /// client for the last channel in _pipeNameList.
        /// </summary>
        private PipeClientV2 _pipeClient;
        private IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay.MonitorOSDSyncHelper _jawaOSDSyncHelper;
        public override bool Initial()
        {
            _jawaOSDSyncHelper = new MonitorOSDSyncHelper();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            IXVEVO.Omen.Core.Common.OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            foreach (IntPtr curHandle in AccessoryDisplayHelper.Instance.ConnectedJawa)
            {
                // The root name is the enum name followed by the serial number; for example,
                // serial "ABC123" gives "JawaABC123". The default writers, the Reset methods and
                // the sync all rebuild this key the same way.
                MonitorStorageHelper.CreateProfileStorage(DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(curHandle));
            }
            
            // The startup sync runs synchronously on the calling thread before base.Initial,
            // without _profileLocker.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
            {
                OSDSyncFlowForStartAndPlugIn();
            }

            return base.Initial();
        }

        /// <summary>
        /// Returns early for any device type other than Display. For displays, it creates storage
        /// for every currently connected Jawa, which covers one that was just plugged in, and then
        /// starts the sync on the thread pool so the event handler returns at once.
        /// </summary>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[JAWA_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " + $"Attached: { DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor) }", nameof(DeviceChanged));

            if (obj.Type != DeviceType.Display)
            {
                return;
            }

            foreach (IntPtr curHandle in AccessoryDisplayHelper.Instance.ConnectedJawa)
            {
                MonitorStorageHelper.CreateProfileStorage(DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(curHandle));
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
            {
                // The background sync takes _profileLocker, so it waits for any OnProfileChanged
                // run in progress, and one that starts later waits for it.
                Task.Run(() => { 
                    lock (_profileLocker)
                    {
                        OSDSyncFlowForStartAndPlugIn();
                    }
                });
            }
        }

        /// <summary>
        /// needBlock receives bool.TrueString before hardware writes and bool.FalseString after
        /// them. Each send's task is discarded, so the method returns before delivery and a failed
        /// send is not observed here.
        /// </summary>
        private void SendBlockMessage(string needBlock)
        {
            PerseusRevMsg msg = new PerseusRevMsg
            {
                SendParameter = needBlock.ToString()
            };
            foreach (string channel in _pipeNameList)
            {
                _pipeClient = new PipeClientV2(channel);
                _ = _pipeClient.SendMsgAsync(msg);
            }
        }

        /// <summary>
        /// Each writer fills a section only when its key is missing, so values already in the
        /// profile are kept. The order of the three calls does not matter.
        /// </summary>
        private void WriteDefaulDataToStorage(IntPtr handle,string pID)
        {
            WritePictureDefaulToStorage(handle, pID);
            WriteDisplayDefaulToStorage(handle, pID);
            WritelightingDefaulToStorage(handle, pID);
        }

        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // Only PictureMode is checked, so EnhanceLevel is written only together with it. If
            // PictureMode exists without EnhanceLevel, ResetPicture falls back to defaults for
            // both.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", JawaPictureControlHelper.GetDefaultData(), rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM, rootName, pID);
            }
        }

        private void WriteDisplayDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Display", "DisplayInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Display", "DisplayInfo", JawaDisplayControlHelper.DefaultDisplayInfo, rootName, pID);
            }
        }

        private void WritelightingDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // Brightness is likewise written only when LightingInfo is absent; an existing
            // LightingInfo without Brightness is left as it is.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", "LightingInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Lighting", "LightingInfo", JawaLightingControlHelper.DefaultLightingInfo, rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", "Brightness", BrightnessLevel.Percent100, rootName, pID);
            }
        }

        /// <summary>
        /// Passes the monitor handle, root name and profile ID to the helper's three save calls, in
        /// the order picture, display, lighting. An exception in any of them is logged and skips
        /// the ones after it. The end line is logged either way.
        /// </summary>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo("[JAWA_BACKGROUND] ExcuteOSDSync start", nameof(ExcuteOSDSync));
            try
            {
                string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

                _jawaOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Jawa, rootName, profileID);

                _jawaOSDSyncHelper.SavePhysicalDisplayData(handle, DisplayProductEnum.Jawa, rootName, profileID);

                _jawaOSDSyncHelper.SavePhysicalLightingData(handle, DisplayProductEnum.Jawa, rootName, profileID);
            }
            catch (Exception ex)
            {
                this.LogError("[JAWA_BACKGROUND] ExcuteOSDSync " + ex.ToString(), nameof(ExcuteOSDSync));
            }
            this.LogInfo("[JAWA_BACKGROUND] ExcuteOSDSync end", nameof(ExcuteOSDSync));
        }

        /// <summary>
        /// Applies lighting, then picture, then display, waiting CommandDelayTime (90 ms) after
        /// each. That adds about 270 ms on top of the commands, and ResetDisplay itself blocks
        /// until its own VCP writes finish.
        /// </summary>
        private async Task ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo("[JAWA_BACKGROUND] ApplySettingsToDisplay", nameof(ApplySettingsToDisplay));

            ResetLighting(handle, pID);

            await Task.Delay(JawaBackgroundConst.CommandDelayTime);

            ResetPicture(handle, pID);


            await Task.Delay(JawaBackgroundConst.CommandDelayTime);

            ResetDisplay(handle, pID);

            await Task.Delay(JawaBackgroundConst.CommandDelayTime);
        }

        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo("----------" + $"[JAWA_BACKGROUND] {nameof(ResetPicture)}" + "----------", nameof(ResetPicture));
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.PictureModes pictureMode;
            IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.HPEnhanceLevel hpEnhancelevel;

            // Both keys must exist to use stored values. For example, a stored PictureMode with no
            // EnhanceLevel sends the default mode with MEDIUM, so the stored mode is not used.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName)
                || !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName))
            {
                pictureMode = JawaPictureControlHelper.GetDefaultData();
                hpEnhancelevel = HPEnhanceLevel.MEDIUM;
            }
            else
            {
                pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.PictureModes>(pID, "Picture", "PictureMode", rootName);
                hpEnhancelevel = MonitorStorageHelper.GetProfileValueByProfileId<IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName);
            }
            
            JawaPictureControlHelper.SetPictureData(pictureMode, hpEnhancelevel, handle);
        }

        private void ResetLighting(IntPtr handle, string pID)
        {
            this.LogInfo("----------" + $"[JAWA_BACKGROUND] {nameof(ResetLighting)}" + "----------", nameof(ResetLighting));
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // Both values are read before their keys are checked. When the fallback below applies,
            // whatever these reads returned is replaced.
            IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorLightingInfo lightingInfo = MonitorStorageHelper.GetProfileValueByProfileId<IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorLightingInfo>(pID, "Lighting", "LightingInfo", rootName);

            IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel brightness = MonitorStorageHelper.GetProfileValueByProfileId<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel>(pID, "Lighting", "Brightness", rootName);

            // A missing Brightness key or a null LightingInfo replaces both values with the
            // defaults, even if one of them was stored.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", "Brightness", rootName)
                || lightingInfo is null)
            {
                lightingInfo = JawaLightingControlHelper.DefaultLightingInfo;
                brightness = IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Percent100;
            }


            // Lighting info is sent before brightness, with no delay between the two calls.
            JawaLightingControlHelper.SetMonitorLightingInfo(lightingInfo,handle);
            JawaLightingControlHelper.SetBrightnessLevel(brightness,handle);
        }

        private void ResetDisplay(IntPtr handle, string pID)
        {
            this.LogInfo("----------" + $"[Jawa_BACKGROUND] {nameof(ResetDisplay)}" + "----------", nameof(ResetDisplay));
            string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.DisplayDataInfo dataInfo = MonitorStorageHelper.GetProfileValueByProfileId<IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.DisplayDataInfo>(pID, "Display", "DisplayInfo", rootName);
            
            if (dataInfo is null)
            {
                // Works on a copy of the shared static DefaultDisplayInfo rather than the instance
                // itself.
                dataInfo = JawaDisplayControlHelper.DefaultDisplayInfo.Clone() as IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.DisplayDataInfo;
            }

            // Runs the async sequence on the thread pool and blocks until it completes.
            // ResetDisplay therefore returns only after all VCP writes and delays are done, and
            // the awaits inside resume on pool threads rather than on the blocked caller's
            // context.
            Task.Run(async () =>
               {
                   await JawaDisplayControlHelper.SetDisplayDataInfo(dataInfo, handle);
               }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Profile ID and login status are read once, before the loop, and every connected monitor
        /// is compared against the same pair.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo("[JAWA_BACKGROUND] OSDSyncFlowForStartAndPlugIn", nameof(OSDSyncFlowForStartAndPlugIn));
            string currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;
            foreach (IntPtr curHandle in AccessoryDisplayHelper.Instance.ConnectedJawa)
            {
                string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(curHandle);

                string readProfileID = _jawaOSDSyncHelper.ReadProfileIDFromREG(curHandle, rootName);

                bool readLoginStatus = _jawaOSDSyncHelper.ReadLoginStatusFromREG(curHandle, rootName, currentLoginStatus);

                // Defaults go into the current profile before either branch, so the Reset methods
                // and the save calls find the keys present.
                WriteDefaulDataToStorage(curHandle, currentProfileID);

                // For example, if "A" was recorded and the current profile is "B", or the login
                // status differs, B's stored settings are pushed to the monitor. If both match,
                // the monitor's present values are saved into the profile instead.
                if (readProfileID != currentProfileID || readLoginStatus != currentLoginStatus)
                {
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.TrueString);
                    }

                    // Blocks until the settings are applied, so monitors are handled one at a time
                    // and the unblock message follows the last write for this monitor.
                    Task.Run(async () =>
                    {
                        await ApplySettingsToDisplay(curHandle, currentProfileID);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.FalseString);
                    }
                }
                else
                {
                    ExcuteOSDSync(curHandle, currentProfileID);
                }
                // Recorded in both branches, so the next startup or plug-in compares against the
                // values current now.
                _jawaOSDSyncHelper.WriteProfileIDToREG(curHandle, rootName, currentProfileID, currentLoginStatus);
            }
        }

        /// <summary>
        /// The null-conditional reads give null IDs when either profile is missing. The whole
        /// per-monitor loop, including the blocking apply, runs inside _profileLocker.
        /// </summary>
        private void OnProfileChanged()
        {
            string currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            string lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;
            this.LogInfo($"[JAWA_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " + "currentProfileID = " + currentProfileID + ", lastProfileID = " + lastProfileID, nameof(OnProfileChanged));

            lock (_profileLocker)
            {
                // With no monitor attached, nothing is written and no block message is sent.
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Monitor))
                {
                    return;
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.TrueString);
                }

                foreach (IntPtr curHandle in AccessoryDisplayHelper.Instance.ConnectedJawa)
                {
                    // Defaults are written to the new profile before anything else for this
                    // monitor.
                    WriteDefaulDataToStorage(curHandle, currentProfileID);

                    //always excute last profile
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        // Saves the monitor's present physical values into the previous profile
                        // before the new profile's settings replace them on the hardware. This is
                        // skipped when there is no previous ID.
                        ExcuteOSDSync(curHandle, lastProfileID);
                    }

                    Task.Run(async () =>
                    {
                        string rootName = DisplayProductEnum.Jawa.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(curHandle);

                        // When the IDs are equal, nothing is written to the hardware, but the ID
                        // and login status are still recorded. A change of login status alone
                        // therefore only updates the record.
                        if (currentProfileID == lastProfileID)
                        {
                            this.LogInfo("currentProfileID is the same as lastProfileID", nameof(OnProfileChanged));
                        }
                        else
                        {
                            await ApplySettingsToDisplay(curHandle, currentProfileID);
                        }

                        _jawaOSDSyncHelper.WriteProfileIDToREG(curHandle, rootName, currentProfileID, currentLoginStatus);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    // Logged for every monitor, including when no settings were applied.
                    this.LogInfo("ApplySettingsToDisplay end", nameof(OnProfileChanged));
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.FalseString);
                }
            }
        }
    }
}
