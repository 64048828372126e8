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
        ResetToDefault
    }
}
