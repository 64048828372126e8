namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// Describe the system vitals mode.
    /// </summary>
    public enum SystemVitals
    {
        /// <summary>
        /// Represents the GPU utilization.
        /// </summary>
        GpuUtilization = 0,
        /// <summary>
        /// Represents the GPU temperature.
        /// </summary>
        GpuTemperature,
    }
}
