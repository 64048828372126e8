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
    }
}
