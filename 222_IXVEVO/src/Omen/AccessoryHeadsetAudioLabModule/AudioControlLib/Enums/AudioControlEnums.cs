namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums
{
    /// <summary>
    /// Direction of an audio endpoint, numbered as the Windows EDataFlow values.
    /// </summary>
    public enum AudioDataFlow
    {
        eRender = 0,
        eCapture = 1,
        eAll = 2
    }

    /// <summary>
    /// State of an audio endpoint, numbered as the Windows DEVICE_STATE_XXX flags.
    /// </summary>
    public enum AudioDeviceState
    {
        DEVICE_STATE_ACTIVE = 0x1,
        DEVICE_STATE_DISABLED = 0x2,
        DEVICE_STATE_NOTPRESENT = 0x4,
        DEVICE_STATE_UNPLUGGED = 0x8
    }
}
