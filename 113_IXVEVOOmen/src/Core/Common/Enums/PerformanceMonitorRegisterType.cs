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
        // Names the overlay widget plug-ins use: System Vitals (122), its compact view (084), fan monitor (170).
        GPU_GetStatus = GPU_SIMPLE,
        CPU_GetStatus = CPU_SIMPLE,
        NET_GetStatus = NET_SIMPLE,
        GPU = GPU_SIMPLE,
        CPU = CPU_SIMPLE,
        NET = NET_SIMPLE,
        GPU_Temperature = GPU_SIMPLE,
        CPU_Temperature = CPU_SIMPLE,
        Aux_FanSpeed = FAN_NB,
        MultiFanSpeed = FAN_DT,
    }
}
