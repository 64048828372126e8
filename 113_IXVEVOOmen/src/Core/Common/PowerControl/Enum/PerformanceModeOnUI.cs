namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Mode buttons the interface may offer. The combined names (Default_Balanced, Quiet_Cool,
    /// ...) say which button is shown under which label.
    /// </summary>
    public enum PerformanceModeOnUI
    {
        Default,
        Balance,
        Balanced,
        Performance,
        Cool,
        Quiet,
        Eco,
        ECO,
        Extreme,
        ExtremePerformance,
        UltraPerformance,
        Core,
        UnleashIdle,
        Eco_ECO,
        Default_Default,
        Default_Balanced,
        Default_Performance,
        Quiet_Quiet,
        Quiet_Cool,
        Performance_Extreme
    }
}
