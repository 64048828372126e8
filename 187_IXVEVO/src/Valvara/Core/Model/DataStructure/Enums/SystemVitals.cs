namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines all settings for different System Vitals functions.
    /// 1. CPU Utilization, 2. GPU Utilization, 3. CPU Temperature and 4. GPU Temperature.
    /// </summary>
    public enum SystemVitals
    {
        /// <summary>
        /// None is -1, so CpuUtilization is 0 and a default value selects it.
        /// </summary>
        None  = -1,
        CpuUtilization,
        GpuUtilization,
        CpuTemperature,
        GpuTemperature,
        CPUPersentage = CpuUtilization,
        CPUTemperature = CpuTemperature,
        GPUPersentage = GpuUtilization,
        GPUTemperature = GpuTemperature,
        // Names 200 ArticunoLightingModule uses (one spelling per file).
        Cpu = CpuUtilization,
        Gpu = GpuUtilization,
        CpuTMP = CpuTemperature,
        GpuTMP = GpuTemperature,
        CPU_Utilization = CpuUtilization,
        GPU_Utilization = GpuUtilization,
        CPU_Temperature = CpuTemperature,
        GPU_Temperature = GpuTemperature,
        UsageCPU = CpuUtilization,
        UsageGPU = GpuUtilization,
        TemperatureCPU = CpuTemperature,
        TemperatureGPU = GpuTemperature,
    };

    public enum SystemVitalsPreset
    {
        /// <summary>
        /// None is -1 and the gradients are numbered 0–1.
        /// </summary>
        None = -1,
        Gradient1,
        Gradient2,
        GradientMode1 = Gradient1,
        GradientMode2 = Gradient2,
    };
}
