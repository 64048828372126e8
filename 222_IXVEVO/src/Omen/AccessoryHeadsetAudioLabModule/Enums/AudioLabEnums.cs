namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums
{
    /// <summary>
    /// Who is changing the driver values right now. The page compares the members by order: a
    /// driver callback is ignored while the page itself (GUISet, GUISetAll) or a profile change is
    /// writing.
    /// </summary>
    public enum DriverValueStatus
    {
        Default,
        DriverCallBack,
        GUISet,
        GUISetAll,
        ProfileChange
    }

    /// <summary>
    /// The level sliders; the page maps slider i of its level list to value i + 1.
    /// </summary>
    public enum AudioLevels
    {
        Headphone,
        Mic,
        SideTone
    }

    /// <summary>
    /// Hardware EQ mode of the headset, sent as its number with the HID command.
    /// </summary>
    public enum HeadsetHWEQMode
    {
        // value not given by any file; check on hardware
        Default = 0,
        // value not given by any file; check on hardware
        Flat = 1
    }
}
