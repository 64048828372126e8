/*
 * Commands for performance control messages. They cover overheating checks and the causes of a
 * performance limit, auto DRR and eco mode switching, clean creek reports, and syncing the mode,
 * thermal and fan settings with the overlay. Values count from 0 in declaration order, so
 * inserting a member shifts the number of every later one.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum PerformanceControlCmd
    {
        IsOverheating,
        IsPerformanceLimitDueToIrOverheat,
        IsPerformanceLimitDueToCpuOverheat,
        IsPerformanceLimitDueToBatteryDrain,
        IsAutoDrrEnabled,
        AutoDrrWarning,
        AskIsAutoSwitchingToEcoMode,
        IsAutoSwitchingToEcoMode,
        ReloadSettings,
        SysInfoCapDead,
        AlgorithmState,
        CleanCreekReport,
        ManualCleanCreek,
        Hotkey,
        SetModeFromOverlay,
        UpdateModeToOverlay,
        SetThermalModeFromOverlay,
        UpdateThermalControlToOverlay,
        SetLegacyFanModeFromOverlay,
        UpdateLegacyFanToOverlay,
        GetDTFanNames,
        UpdateIsAvailableToOverlay,
        Initialization,
        SetPowerMode,
        /// <summary>
        /// The four AI data commands differ only in the payload type their names give: bool, string
        /// array, int array or int.
        /// </summary>
        PerformanceControlAiDataBool,
        PerformanceControlAiDataStringArray,
        PerformanceControlAiDataIntArray,
        PerformanceControlAiDataInt
    }
}
