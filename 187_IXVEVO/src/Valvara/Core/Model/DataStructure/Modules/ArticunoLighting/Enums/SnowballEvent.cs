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
        // Names 200 ArticunoLightingModule sends for the commands above.
        LightingSet = SetEasyModeLighting,
        LightingCustomSet = SetCustomLighting,
        Scan = ScanDevice,
        ScanOnPort = ScanPortDevice,
        LegacyDeviceAdded = AddLegacyDevice,
        LightingDeleted = DeleteLegacyDevice,
        RotateUpdated = SetRotate,
        DeviceTypeUpdated = SetDeviceType,
        DeviceIdentified = IdentifyDevice,
        Reset = ResetToDefault,
        // Page and device-list events of 200 ArticunoLightingModule (values follow on from PANEL_CHANGE).
        ShowWaiting = PANEL_CHANGE + 1,
        DeviceConfigGeneric,
        LightingDeviceAdded,
        LightingDeviceRemoved,
        DeviceDeleteCompleted,
        DevicePickerComplete,
        EnableDevices,
        RescanGen2Devices,
        AutoConfigChassisLegacyDevice,
        OpenLegacyLedPortError,
        Identify,
        Rotate,
        RotateStart,
        RotateFirstLedOfFanColor,
        PreviewStart,
        PreviewEnd,
        FanConfigPreview,
        FanConfigCancelPreview,
        ChangeToCustomMode,
        UpdateCustomModeConfig,
        RestoreCustomModeDefaultConfig,
        SyncCustomModeConfigToDevices
    }
}
