namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums
{
    /// <summary>
    /// Navigation state of the audio lab page while a preset is selected, edited, copied or
    /// deleted.
    /// </summary>
    public enum NavigateState
    {
        None,
        SelectionChange,
        EditingData,
        DuplicateData,
        DeleteData,
        WindowsClosing,
        ModuleChange
    }

    /// <summary>
    /// Keys for section titles and switches on the audio lab page; None means no title.
    /// </summary>
    public enum TitleString
    {
        None,
        Audio_Level,
        Equalizer_Presets,
        Band_Equalizer,
        Surround,
        ENC,
        EQ_ONOFF,
        Headphone,
        Mic,
        Sidetone
    }
}
