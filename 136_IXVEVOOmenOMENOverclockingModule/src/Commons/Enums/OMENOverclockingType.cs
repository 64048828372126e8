/*
 * Enumerations that pick the overclocking target (CPU_INTEL, CPU_AMD, GPU_NV or MEMORY) and start
 * or stop CPU and GPU monitoring.
 */
using Prism.Ioc;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Enums
{
    public enum OMENOverclockingType
    {
        CPU_INTEL,
        CPU_AMD,
        GPU_NV,
        MEMORY
    }
    public enum CPUMonitorState
    {
        START_MONITOR_CPU,
        STOP_MONITOR_CPU
    }

    public enum GPUMonitorState
    {
        START_MONITOR_GPU,
        STOP_MONITOR_GPU
    }
}
