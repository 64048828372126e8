namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    public enum SnowballEvent
    {
        /// <summary>
        /// Numbered by order from None at 0. Adding a member in the middle renumbers every member
        /// after it.
        /// </summary>
        None,
        SetEasyModeLighting,
        SetCustomLighting,
        ScanDevice,
        ScanPortDevice,
        ScanDeviceCompleted,
        AddLegacyDevice,
        DeleteLegacyDevice,
        AudioData,
        SetRotate,
        SetRotateCompleted,
        SetDeviceType,
        IdentifyDevice,
        IdentifyDeviceCompleted,
        UpdateDevice,
        ApplyToAll,
        ResetToDefault,
        // App and power notifications handled by 099 SnowballLightingBg (values follow on; no sender in the tree).
        SET_APP_MOVE_BACK,
        ACD_POWER_ON,
        ACD_POWER_OFF,
        PANEL_CHANGE
        ,
        // Events 200 ArticunoLightingModule names that no other file holds (page events, and the
        // device-list replies it expects from the service, which 099 does not send); values follow on.
        ShowWaiting, // value not given by any file; check on hardware
        DeviceConfigGeneric, // value not given by any file; check on hardware
        LightingDeviceAdded, // value not given by any file; check on hardware
        LightingDeviceRemoved, // value not given by any file; check on hardware
        EnableDevices, // value not given by any file; check on hardware
        PreviewStart, // value not given by any file; check on hardware
        PreviewEnd, // value not given by any file; check on hardware
        FanConfigPreview, // value not given by any file; check on hardware
        FanConfigCancelPreview, // value not given by any file; check on hardware
        UpdateCustomModeConfig, // value not given by any file; check on hardware
        SyncCustomModeConfigToDevices, // value not given by any file; check on hardware
        RestoreCustomModeDefaultConfig, // value not given by any file; check on hardware
        OpenLegacyLedPortError, // value not given by any file; check on hardware
        // Resume and refresh commands handled by 115 DaisyChainLightingBg (no sender in the tree); values follow on.
        EventS3ResumeDC, // value not given by any file; check on hardware
        EventResumeAC, // value not given by any file; check on hardware
        EventGet_Refresh_Data, // value not given by any file; check on hardware
    }
}
