/*
 * Keeps each connected Cirrus monitor in step with the active profile. Storage for each monitor
 * lives under a root named "Cirrus" plus its serial number. On a profile change, under a shared
 * lock, it saves each monitor's current OSD settings into the profile being left. It then applies
 * the new profile's stored picture and display settings and records the profile ID and login state
 * through MonitorOSDSyncHelper. On startup and on accessory plug-in, it compares that record with
 * the current profile and login state. It either re-applies the profile or reads the monitor's OSD
 * back into storage. Open UI pipes are told to block before monitor writes and unblock after them.
 */
using System;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Background.CirrusBg;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Background.CirrusBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Static lock that keeps profile-change handling and plug-in syncing from interleaving
        /// writes to the same monitor.
        /// </summary>
        private static readonly object _profileLocker = new object();
        /// <summary>
        /// Replaced for every message sent, so it holds only the last pipe client created.
        /// </summary>
        private PipeClientV2 _pipeClient;
        /// <summary>
        /// Each pipe here receives the block and unblock messages from SendBlockMessage.
        /// </summary>
        private readonly List<string> _pipeNameList = new List<string>()
        {
            "IXVEVO.Omen.Background.CirrusDisplay",
            "IXVEVO.Omen.Background.CirrusPicture"
        };
        private MonitorOSDSyncHelper _cirrusOSDSyncHelper;

        /// <summary>
        /// Handlers are registered before startup syncing. The startup sync runs on the calling
        /// thread without taking _profileLocker.
        /// </summary>
        public override bool Initial()
        {
            _cirrusOSDSyncHelper = new MonitorOSDSyncHelper();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedCirrus)
            {
                MonitorStorageHelper.CreateProfileStorage($"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Cirrus))
            {
                OSDSyncFlowForStartAndPlugIn();
            }

            return base.Initial();
        }

        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[CIRRUS_BACKGROUND] {nameof(DeviceChanged)} type: {obj.Type}, " +
                $"Attached: {DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Cirrus)}");

            // Only accessory events matter. Other device types return before any storage or
            // monitor work.
            if (obj.Type != Core.Common.MessageHook.Enums.DeviceType.Accessory)
            {
                return;
            }

            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedCirrus)
            {
                MonitorStorageHelper.CreateProfileStorage($"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Cirrus))
            {
                // Runs on the thread pool under the lock, so the device event returns at once. It
                // waits for any profile change in progress to finish.
                Task.Run(() => { lock (_profileLocker) { OSDSyncFlowForStartAndPlugIn(); } });
            }
        }

        private void OnProfileChanged()
        {
            // Captured before the lock with null-conditional access, so a missing profile yields a
            // null ID rather than an exception.
            var currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
            var lastProfileID = ProfileManager.Instance.LastProfile?.Id;
            bool currentLoginStatus = ProfileManager.Instance.IsLogin;
            this.LogInfo($"[CIRRUS_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " +
                $"currentProfileID = {currentProfileID}, lastProfileID = {lastProfileID}");
            lock (_profileLocker)
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Cirrus))
                {
                    return;
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    // Sends "True" before any monitor writes. The matching "False" is sent after
                    // the loop, and only when the UI is running.
                    SendBlockMessage(bool.TrueString);
                }

                foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedCirrus)
                {
                    // Defaults are written into the new profile first, so ApplySettingsToDisplay
                    // finds stored values for a profile never used with this monitor.
                    WriteDefaulDataToStorage(handle, currentProfileID);
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        // Before the monitor is overwritten, its present on-screen settings are
                        // saved into the profile being left. This is skipped when there is no last
                        // profile.
                        ExcuteOSDSync(handle, lastProfileID);
                    }

                    // Blocks until the async work ends, so monitors are handled one at a time
                    // while the lock is held. When the IDs match, settings are not re-applied, but
                    // the profile ID and login state are still recorded.
                    Task.Run(async () =>
                    {
                        var rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                        if (currentProfileID == lastProfileID)
                        {
                            this.LogInfo("currentProfileID is the same as lastProfileID");
                        }
                        else
                        {
                            await ApplySettingsToDisplay(handle, currentProfileID);
                        }

                        _cirrusOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    this.LogInfo("ApplySettingsToDisplay end");
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.FalseString);
                }
            }
        }
        /// <summary>
        /// Picture defaults come first, then display defaults. Each is written only if its key is
        /// missing, so existing profile data is never overwritten.
        /// </summary>
        private void WriteDefaulDataToStorage(IntPtr handle, string pID)
        {
            WritePictureDefaulToStorage(handle, pID);
            WriteDisplayDefaulToStorage(handle, pID);
        }

        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Only PictureMode is checked. If it exists but EnhanceLevel does not, nothing is
            // written, and ResetPicture later falls back to defaults for both.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", CirrusPictureControlHelper.GetDefaultData(), rootName, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM, rootName, pID);
            }
        }

        private void WriteDisplayDefaulToStorage(IntPtr handle, string pID)
        {
            string rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Display", "DisplayInfo", rootName))
            {
                MonitorStorageHelper.SetValueByProfileId("Display", "DisplayInfo", CirrusDisplayControlHelper.DefaultDisplayInfo, rootName, pID);
            }
        }

        /// <summary>
        /// Reads the monitor's physical picture and display settings into the given profile. Any
        /// exception is logged and swallowed, so the calling loop moves on to the next monitor.
        /// </summary>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo($"[CIRRUS_BACKGROUND] {nameof(ExcuteOSDSync)} start");
            try
            {
                var rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                _cirrusOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Cirrus, rootName, profileID);
                _cirrusOSDSyncHelper.SavePhysicalDisplayData(handle, DisplayProductEnum.Cirrus, rootName, profileID);
            }
            catch (Exception ex)
            {
                this.LogError($"[CIRRUS_BACKGROUND] {nameof(ExcuteOSDSync)} {ex.ToString()}");
            }
            this.LogInfo($"[CIRRUS_BACKGROUND] {nameof(ExcuteOSDSync)} end");
        }

        /// <summary>
        /// If the recorded profile ID or login state differs from the current one, the stored
        /// profile is applied to the monitor. Otherwise the monitor's OSD is read back into
        /// storage. In both cases the current ID and login state are then recorded. CurrentProfile
        /// must be non-null here.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo($"[CIRRUS_BACKGROUND] {nameof(OSDSyncFlowForStartAndPlugIn)}");
            var currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            var loginStatus = ProfileManager.Instance.IsLogin;

            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedCirrus)
            {
                var rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                var readID = _cirrusOSDSyncHelper.ReadProfileIDFromREG(handle, rootName);
                var readLoginStatus = _cirrusOSDSyncHelper.ReadLoginStatusFromREG(handle, rootName, loginStatus);
                WriteDefaulDataToStorage(handle, currentProfileID);
                // Either a different profile or a change in login state counts as a mismatch and
                // triggers a full re-apply.
                if (readID != currentProfileID || readLoginStatus != loginStatus)
                {
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.TrueString);
                    }

                    Task.Run(async () =>
                    {
                        await ApplySettingsToDisplay(handle, currentProfileID);
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.FalseString);
                    }
                }
                else
                {
                    ExcuteOSDSync(handle, currentProfileID); //同帳號重開機也要執行OSD Sync
                }
                _cirrusOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, loginStatus);
            }
        }

        /// <summary>
        /// Picture settings go first, then display settings, each followed by an 80 ms pause so the
        /// two command groups do not overlap.
        /// </summary>
        private async Task ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo($"[CIRRUS_BACKGROUND] {nameof(ApplySettingsToDisplay)}");
            ResetPicture(handle, pID);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);
            ResetDisplay(handle, pID);
            await Task.Delay(CirrusBackgroundConst.CommandDelayTime);

        }

        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo("----------[CIRRUS_BACKGROUND] ResetPicture----------");
            string rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            PictureModes mode;
            HPEnhanceLevel enhanceLevel;
            // Both keys must exist. If either is missing, both mode and level fall back to Custom
            // and MEDIUM.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", rootName) ||
                !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", rootName))
            {
                mode = CirrusPictureControlHelper.GetDefaultData();
                enhanceLevel = HPEnhanceLevel.MEDIUM;
            }
            else
            {
                mode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode", rootName, null);
                enhanceLevel = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", "EnhanceLevel", rootName, null);
            }
            CirrusPictureControlHelper.SetPictureData(mode, enhanceLevel, handle);
        }

        private void ResetDisplay(IntPtr handle, string pID)
        {
            this.LogInfo("----------[CIRRUS_BACKGROUND] ResetDisplay----------");

            string rootName = $"Cirrus{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            DisplayDataInfo dataInfo = MonitorStorageHelper.GetProfileValueByProfileId<DisplayDataInfo>(pID, "Display", "DisplayInfo", rootName, null);
            // A null result means no display data is stored for this profile and monitor. A clone
            // of the default is applied instead.
            if (dataInfo == null)
            {
                //使用預設值
                dataInfo = CirrusDisplayControlHelper.DefaultDisplayInfo.Clone() as DisplayDataInfo;
            }
            // Blocks until every display write and its delay finish, because callers treat
            // ResetDisplay as synchronous.
            Task.Run(async () =>
            {
                await CirrusDisplayControlHelper.SetDisplayDataInfo(dataInfo, handle);
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Sends the "True" or "False" string to each pipe in the list. SendMsgAsync is not
        /// awaited, so the method returns without waiting for delivery.
        /// </summary>
        private void SendBlockMessage(string needBlock)
        {
            var msg = new PerseusRevMsg()
            {
                SendParameter = needBlock.ToString()
            };

            foreach (var pipeName in _pipeNameList)
            {
                _pipeClient = new PipeClientV2(pipeName);
                _pipeClient.SendMsgAsync(msg);
            }
        }
    }
}
