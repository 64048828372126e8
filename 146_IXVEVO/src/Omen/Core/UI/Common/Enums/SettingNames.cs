namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// Value names of feature states kept in the profile storage.
    /// </summary>
    public enum FeaturesStateSettings
    {
        OmenKeyOptions
    }

    /// <summary>
    /// Value names that record a finished macro tutorial.
    /// </summary>
    public enum TutorialCommandSettings
    {
        FinishTutorialKb,
        FinishTutorialMouse
    }

    /// <summary>
    /// Key event kinds, numbered as AccessoryMacroKeyType.
    /// </summary>
    public enum KeyboardKeyType
    {
        KeyDown = 1,
        KeyUp = 2
    }

    public enum PerformanceMonitorHardwareType
    {
        CPU,
        GPU
    }
}
