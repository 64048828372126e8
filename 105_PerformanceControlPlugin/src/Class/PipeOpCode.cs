using IXVEVO.Omen.Core.Common.Enums;

namespace PerformanceControlPlugin.Class
{
    /// <summary>
    /// Message codes of the widget's pipes. The performance-control codes are the commands of the
    /// foreground / background side (PerformanceControlCmd, e.g. 21 = availability update); the two
    /// data codes are the register types the performance monitor tags its readings with.
    /// </summary>
    public enum PipeOpCode
    {
        Perf_OPCode_EnableDataGPU = PerformanceMonitorRegisterType.GPU_SIMPLE,
        Perf_OPCode_EnableDataCPU = PerformanceMonitorRegisterType.CPU_SIMPLE,
        HPPerfOC_GetIsAutoSwitchingToEco = PerformanceControlCmd.IsAutoSwitchingToEcoMode,
        HPPerfOC_SetNewMode = PerformanceControlCmd.SetModeFromOverlay,
        HPPerfOC_GetCurrentMode = PerformanceControlCmd.UpdateModeToOverlay,
        HPPerfOC_SetNewThermalMode = PerformanceControlCmd.SetThermalModeFromOverlay,
        HPPerfOC_GetCurrentThermalMode = PerformanceControlCmd.UpdateThermalControlToOverlay,
        HPPerfOC_SetNewLegacyFanMode = PerformanceControlCmd.SetLegacyFanModeFromOverlay,
        HPPerfOC_GetCurrentLegacyFanMode = PerformanceControlCmd.UpdateLegacyFanToOverlay,
        HPPerfOC_UpdateVisibility = PerformanceControlCmd.UpdateIsAvailableToOverlay,
        HPPerfOC_GetInitData = PerformanceControlCmd.Initialization
    }
}
