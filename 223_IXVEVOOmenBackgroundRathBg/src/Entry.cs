/*
 * Keeps each connected Rath monitor's picture and display settings in step with the active
 * profile. Initial subscribes to profile changes and display device changes, creates per-serial
 * profile storage for every connected Rath, and runs the start/plug-in sync if one is attached.
 * For a profile switch or plug-in, missing storage keys are first filled with defaults. The code
 * then either saves what the monitor currently shows into storage or pushes stored settings to the
 * monitor. Finally the profile ID and login status are recorded per device through the sync
 * helper. While settings are pushed, a block message goes to two named pipes if the UI is running,
 * and an unblock message follows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.Background.RathBg;

public class Entry : BaseEntry
{
    /// <summary>
    /// Static lock held by OnProfileChanged and by the device-change sync task, so the two flows
    /// never write to the monitors and storage at the same time.
    /// </summary>
    private static readonly object _profileLocker = new object();

    /// <summary>
    /// Every pipe in this list receives each block and unblock message.
    /// </summary>
    private readonly List<string> _pipeNameList = new List<string>
    {
        "IXVEVO.Omen.Background.RathPicture",
        "IXVEVO.Omen.Background.RathDisplay"
    };

    /// <summary>
    /// Holds only the client created last; each SendBlockMessage iteration replaces it.
    /// </summary>
    private PipeClientV2 _pipeClient;

    private MonitorOSDSyncHelper _rathOSDSyncHelper;

    /// <summary>
    /// The sync helper must exist before OSDSyncFlowForStartAndPlugIn runs. Here that flow runs
    /// inline on the calling thread without taking _profileLocker.
    /// </summary>
    public override bool Initial()
    {
        _rathOSDSyncHelper = new MonitorOSDSyncHelper();
        ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
        OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
        foreach (var item in AccessoryDisplayHelper.Instance.ConnectedRath)
            MonitorStorageHelper.CreateProfileStorage("Rath" +
                                                      AccessoryDisplayHelper.Instance.GetSerialNumber(item));

        if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Rath)) OSDSyncFlowForStartAndPlugIn();

        return base.Initial();
    }

    private void DeviceChanged(DeviceChangeEventObject obj)
    {
        this.LogInfo("[RATH_BACKGROUND] " + string.Format("{0} type: {1}, ", "DeviceChanged", obj.Type) +
                     string.Format("Attached: {0}", DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Rath)),
            "DeviceChanged");

        // Events for other device types are ignored, so only display changes trigger storage
        // creation and sync.
        if (obj.Type != DeviceType.Display) return;
        foreach (var item in AccessoryDisplayHelper.Instance.ConnectedRath)
            MonitorStorageHelper.CreateProfileStorage("Rath" +
                                                      AccessoryDisplayHelper.Instance.GetSerialNumber(item));

        // The sync runs on the thread pool under _profileLocker, so a plug-in sync cannot overlap
        // a profile switch.
        if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Rath))
            Task.Run(delegate { lock (_profileLocker) { OSDSyncFlowForStartAndPlugIn(); } });
    }

    /// <summary>
    /// needBlock is bool.TrueString or bool.FalseString. The message goes to each listed pipe, and
    /// the sends are not awaited.
    /// </summary>
    private void SendBlockMessage(string needBlock)
    {
        var message = new PerseusRevMsg
        {
            SendParameter = needBlock
        };
        foreach (var item in _pipeNameList)
        {
            _pipeClient = new PipeClientV2(item);
            _pipeClient.SendMsgAsync(message);
        }
    }

    private void OnProfileChanged()
    {
        // Either ID is null when the matching profile is absent; null IDs are still passed on to
        // storage and the registry.
        var currentProfileID = ProfileManager.Instance.CurrentProfile?.Id;
        var lastProfileID = ProfileManager.Instance.LastProfile?.Id;
        var currentLoginStatus = ProfileManager.Instance.IsLogin;

        this.LogInfo($"[RATH_BACKGROUND] currentLoginStatus = {currentLoginStatus}, " +
                     "currentProfileID = " + currentProfileID + ", lastProfileID = " + lastProfileID,
            "OnProfileChanged");

        lock (_profileLocker)
        {
            // This return happens before any block message, so nothing is sent when no Rath is
            // attached.
            if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Rath)) return;

            if (OmenSessionHelper.IsOmenUiRunning) SendBlockMessage(bool.TrueString);
            // The finally sends the unblock even if a device step throws, but only when the UI is
            // still running at that point.
            try
            {

            foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedRath)
            {
                // Defaults are written for the incoming profile first, so ApplySettingsToDisplay
                // always finds keys to read.
                WriteDefaulDataToStorage(handle, currentProfileID);
                // Before switching, the monitor's present values are saved under the profile being
                // left.
                if (!string.IsNullOrEmpty(lastProfileID)) ExcuteOSDSync(handle, lastProfileID);

                // Blocking on the task with GetResult handles devices one at a time and keeps the
                // lock for the whole apply; an exception surfaces here and reaches the finally.
                Task.Run(async delegate
                {
                    var rootName = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
                    // When the IDs match, nothing is pushed, but the registry entry below is still
                    // rewritten.
                    if (currentProfileID == lastProfileID)
                        this.LogInfo("currentProfileID is the same as lastProfileID", "OnProfileChanged");
                    else
                        await ApplySettingsToDisplay(handle, currentProfileID);
                    _rathOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
                }).ConfigureAwait(false).GetAwaiter().GetResult();
                this.LogInfo("ApplySettingsToDisplay end", "OnProfileChanged");
            }
            }
            finally
            {
                if (OmenSessionHelper.IsOmenUiRunning) SendBlockMessage(bool.FalseString);
            }
        }
    }

    private void ResetPicture(nint handle, string pID)
    {
        this.LogInfo("----------[RATH_BACKGROUND] ResetPicture----------", "ResetPicture");

        var serialNumber = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
        PictureModes mode;
        HPEnhanceLevel level;

        // If either key is missing, both mode and level fall back to defaults, so a stored mode is
        // never paired with a default level.
        if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", serialNumber) ||
            !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "EnhanceLevel", serialNumber))
        {
            mode = RathPictureControlHelper.GetDefaultData();
            level = HPEnhanceLevel.NONE;
        }
        else
        {
            mode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", "PictureMode",
                serialNumber);
            level = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", "EnhanceLevel",
                serialNumber);
        }

        RathPictureControlHelper.SetPictureData(mode, level, handle);
    }

    private void ResetDisplay(nint handle, string pID)
    {
        this.LogInfo("----------[RATH_BACKGROUND] ResetDisplay----------", "ResetDisplay");

        var serialNumber = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
        var info = MonitorStorageHelper.GetProfileValueByProfileId<DisplayDataInfo>(pID, "Display", "DisplayInfo",
            serialNumber);

        // A missing entry falls back to a clone of the static default.
        if (info == null) info = RathDisplayControlHelper.DefaultDisplayInfo.Clone() as DisplayDataInfo;

        // This blocks until every VCP write finishes: at least 9×80 ms plus 3500 ms, so 4220 ms,
        // or 4380 ms when both overlays are switched on.
        Task.Run(async delegate { await RathDisplayControlHelper.SetDisplayDataInfo(info, handle); }).ConfigureAwait(false).GetAwaiter().GetResult();
    }

    private void WriteDefaulDataToStorage(nint handle, string pID)
    {
        // Each section is written only when its key is absent, so stored user values are never
        // overwritten.
        WritePictureDefaulToStorage(handle, pID);
        WriteDisplayDefaulToStorage(handle, pID);
    }

    private void WritePictureDefaulToStorage(nint handle, string pID)
    {
        var serialNumber = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
        // Only PictureMode is checked. When it exists, a missing EnhanceLevel stays missing, and
        // ResetPicture then falls back to defaults.
        if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", "PictureMode", serialNumber))
        {
            MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode",
                RathPictureControlHelper.GetDefaultData(), serialNumber, pID);
            MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel",
                HPEnhanceLevel.NONE, serialNumber, pID);
        }
    }

    private void WriteDisplayDefaulToStorage(nint handle, string pID)
    {
        var serialNumber = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
        if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Display", "DisplayInfo", serialNumber))
            MonitorStorageHelper.SetValueByProfileId("Display", "DisplayInfo",
                RathDisplayControlHelper.DefaultDisplayInfo, serialNumber, pID);
    }

    /// <summary>
    /// Reads the monitor's physical picture and display values and stores them under profileID. Any
    /// exception is logged and swallowed, so the caller's device loop continues.
    /// </summary>
    private void ExcuteOSDSync(nint handle, string profileID)
    {
        this.LogInfo("[RATH_BACKGROUND] ExcuteOSDSync start", "ExcuteOSDSync");
        try
        {
            var serialNumber = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            _rathOSDSyncHelper.SavePhysicalPictureData(handle, DisplayProductEnum.Rath, serialNumber, profileID);
            _rathOSDSyncHelper.SavePhysicalDisplayData(handle, DisplayProductEnum.Rath, serialNumber, profileID);
        }
        catch (Exception ex)
        {
            this.LogError("[RATH_BACKGROUND] ExcuteOSDSync " + ex, "ExcuteOSDSync");
        }

        this.LogInfo("[RATH_BACKGROUND] ExcuteOSDSync end", "ExcuteOSDSync");
    }


    private void OSDSyncFlowForStartAndPlugIn()
    {
        this.LogInfo("[RATH_BACKGROUND] OSDSyncFlowForStartAndPlugIn", "OSDSyncFlowForStartAndPlugIn");
        var currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
        var currentLoginStatus = ProfileManager.Instance.IsLogin;
        // For each device, the profile ID and login status recorded in the registry are compared
        // with the current ones.
        foreach (var handle in AccessoryDisplayHelper.Instance.ConnectedRath)
        {
            var rootName = "Rath" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
            var lastProfileID = _rathOSDSyncHelper.ReadProfileIDFromREG(handle, rootName);
            var lastLoginStatus = _rathOSDSyncHelper.ReadLoginStatusFromREG(handle, rootName, currentLoginStatus);
            WriteDefaulDataToStorage(handle, currentProfileID);

            // Any difference means the monitor may hold another profile's values, so stored
            // settings are pushed to it. Otherwise the monitor's current values are saved into
            // storage.
            if (lastProfileID != currentProfileID || lastLoginStatus != currentLoginStatus)
            {
                // Unlike OnProfileChanged, block and unblock here are not wrapped in try/finally.
                if (OmenSessionHelper.IsOmenUiRunning) SendBlockMessage(bool.TrueString);
                Task.Run(async delegate { await ApplySettingsToDisplay(handle, currentProfileID); })
                    .ConfigureAwait(false).GetAwaiter().GetResult();
                if (OmenSessionHelper.IsOmenUiRunning) SendBlockMessage(bool.FalseString);
            }
            else
            {
                ExcuteOSDSync(handle, currentProfileID);
            }

            // The record is written in both branches, so the next start compares against this
            // profile and login state.
            _rathOSDSyncHelper.WriteProfileIDToREG(handle, rootName, currentProfileID, currentLoginStatus);
        }
    }

    /// <summary>
    /// Picture settings go before display settings, with an 80 ms pause after each, the same value
    /// as CommandDelayTime.
    /// </summary>
    private async Task ApplySettingsToDisplay(nint handle, string pID)
    {
        this.LogInfo("[RATH_BACKGROUND] ApplySettingsToDisplay", "ApplySettingsToDisplay");
        ResetPicture(handle, pID);
        await Task.Delay(80);
        ResetDisplay(handle, pID);
        await Task.Delay(80);
    }
}
