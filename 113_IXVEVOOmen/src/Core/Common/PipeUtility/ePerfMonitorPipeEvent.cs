namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    /// <summary>
    /// Function types on the performance monitor background pipes. A registration and the reports
    /// sent back for it carry the same number: the PerformanceMonitorRegisterType value the client
    /// registers with (PerformanceMonitorHelper) and compares incoming reports against.
    /// Config goes to the plug-in's main pipe; no client in the tree sends it, so it takes the next
    /// free number.
    /// </summary>
    public enum ePerfMonitorPipeEvent
    {
        RegisterGpuSimple = (int)Enums.PerformanceMonitorRegisterType.GPU_SIMPLE,
        RegisterCpuSimple = (int)Enums.PerformanceMonitorRegisterType.CPU_SIMPLE,
        RegisterGpuDetail = (int)Enums.PerformanceMonitorRegisterType.GPU_DETAIL,
        RegisterCpuDetail = (int)Enums.PerformanceMonitorRegisterType.CPU_DETAIL,
        RegisterFanRedbug = (int)Enums.PerformanceMonitorRegisterType.FAN_NB,
        RegisterFanDesktop = (int)Enums.PerformanceMonitorRegisterType.FAN_DT,
        RegisterNet = (int)Enums.PerformanceMonitorRegisterType.NET_SIMPLE,
        RegisterCpuPower = (int)Enums.PerformanceMonitorRegisterType.CPU_POWER,
        RegisterCpuArch = (int)Enums.PerformanceMonitorRegisterType.CPU_ARCH,
        RegisterIrTempNotebook = (int)Enums.PerformanceMonitorRegisterType.IR_TEMP_NB,
        RegisterAmbientTempDesktop = (int)Enums.PerformanceMonitorRegisterType.AMBIENT_TEMP_DT,

        ReportGpuSimple = RegisterGpuSimple,
        ReportCpuSimple = RegisterCpuSimple,
        ReportGpuDetail = RegisterGpuDetail,
        ReportCpuDetail = RegisterCpuDetail,
        ReportFanRedbug = RegisterFanRedbug,
        ReportFanDesktop = RegisterFanDesktop,
        ReportNet = RegisterNet,
        ReportCpuPower = RegisterCpuPower,
        ReportCpuArch = RegisterCpuArch,
        ReportIrTempNotebook = RegisterIrTempNotebook,
        ReportAmbientTempDesktop = RegisterAmbientTempDesktop,

        Config = RegisterAmbientTempDesktop + 1,
    }
}
