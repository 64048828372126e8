/*
 * Enumerations the remap module uses for its UI state, dialog kinds and buttons, macro playback,
 * recording and delay options, text box kinds and macro sync operations.
 */
namespace IXVEVO.Omen.KeyboardRemapModule.Enums
{
    /// <summary>
    /// NothingSelect is the first member and so maps to zero, which makes it the default value of
    /// an unset UIState.
    /// </summary>
    public enum UIState
    {
        NothingSelect,
        SelectedAKey,
        ConfigureKey,
        MakeMacros,
        Testing,
        Done,
        OGHLostFocus,
        OGHGetFocus,
        DeleteKey
    }

    public enum ShowDialogType
    {
        OverAssigned_Shortcut,
        OverAssigned_Media,
        OverAssigned_Macro
    }

    public enum ConfirmDialogButtonType
    {
        Close,
        Left,
        Center,
        Right
    }

    public enum ActionOptionType
    {
        PlayOnce,
        PlayN,
        Repeat,
        Toggle
    }

    public enum RecordButtonType
    {
        Record,
        Stop
    }

    public enum MacroKeyButtonType
    {
        Clear,
        Cancel,
        Save,
        Keep
    }

    public enum DelayOptionType
    {
        Recorded,
        Fixed,
        No
    }

    public enum TextboxType
    {
        Global,
        KeyInfo,
        SubKeyInfo
    }

    public enum SyncMacroItemType
    {
        Add,
        Del,
        Save
    }
}
