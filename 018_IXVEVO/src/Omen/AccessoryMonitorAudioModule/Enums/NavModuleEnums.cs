/*
 * Two enums: navigation states covering selection, editing, duplicating, deleting, window closing
 * and module change, and title keys for each audio setting section, each starting at None.
 */
namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Enums
{
    /// <summary>
    /// Navigation state for system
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
