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
    }
}
