namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Starts at 0 explicitly; later members count up by one, so reordering changes every
    /// registered type value.
    /// </summary>
    public enum PerformanceMonitorRegisterType
    {
        GPU_SIMPLE = 0,
        CPU_SIMPLE,
        GPU_DETAIL,
        CPU_DETAIL,
        FAN_NB,
        FAN_DT,
        NET_SIMPLE,
        CPU_POWER,
        CPU_ARCH,
        AI_DATA_COLLECT,
        IR_TEMP_NB,
        AMBIENT_TEMP_DT,
        // Sensor readings the daisy-chained fan view (148) registers for its fan curves.
        SendorGenericAPI_GetGPUTemperatureOnIndex_1,
        SendorGenericAPI_GetCpuTemperature,
        Sensor_AccessoryDaisyChainFanAmbientNTC,
        // Desktop module temperature sensor 3, shown by the performance page in unleashed mode.
        ModuleTemp3,
        // Memory usage registration the game data collection (087) sends; no monitor pipe serves it, so
        // RegisterPerformanceMonitoring leaves it unmatched (087 reads RAM itself).
        RAM,
        // Names 200 ArticunoLightingModule uses for the simple GPU (0) and CPU (1) registrations.
        PERF_MON_REGISTER_GPU = GPU_SIMPLE,
        PERF_MON_REGISTER_CPU = CPU_SIMPLE,
        GpuTempUsage = GPU_SIMPLE,
        CpuTempUsage = CPU_SIMPLE,
    }
}
