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
