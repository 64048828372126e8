namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro
{
    public enum AccessoryMacroDeviceTypes
    {
        Keyboard,
        Mouse
    }

    /// <summary>
    /// Result of a button assignment.
    /// </summary>
    public enum Commands
    {
        AssignMacro,
        AssignDefault,
        AssignFailed
    }

    /// <summary>
    /// Keys for the feature values used by GetFeaturesStateValue and SaveFeaturesStateValue.
    /// </summary>
    public enum MacroSettings
    {
        OmenKey,
        OmenKeyMacroSwitchKeys = 1,
        OmenKeyOptions = 2,
    }

    /// <summary>
    /// NONE is the last member and has value 3, so a default of 0 means L.
    /// </summary>
    public enum MouseMacroLayout
    {
        L,
        C,
        R,
        NONE,
        // McCree mouse layouts; the number is the count of programmable side buttons in use.
        Default6,
        Product15,
        Beginner3,
        Professional7
    }

    /// <summary>
    /// Action assigned to the Omen key.
    /// </summary>
    public enum OmenKeyOptions
    {
        OmenKey,
        ScrollLock,
        OFF = 2,
    }
}
