namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// Names of the common dialog and module buttons; the name is passed as the button's menu data.
    /// </summary>
    public enum CommonButtonAction
    {
        Apply,
        APPLY,
        ApplyClick,
        BrightnessMax,
        Cancel,
        Close,
        Complete,
        Continue,
        Default,
        DeleteConfirm,
        Discard,
        DISCARD,
        DiscardClick,
        DISMISS,
        OK,
        Ok,
        OnSave,
        PowerButton,
        RebootLater,
        RECOMMEND,
        Reset,
        RESET,
        ResetClick,
        ResetDefault,
        ResetToDefault,
        Restore,
        RestoreButton,
        RESTORE_DEFAULTS,
        SaveButton,
        SaveSetting
    }
}
