namespace IXVEVO.Omen.OrisaLightingModule.Enums
{
    /// <summary>
    /// FuncType of a performance monitor message: 0 carries GPU data and 1 carries CPU data
    /// (the same numbers the background lighting features read).
    /// </summary>
    public enum PerformanceMonitorCommand : byte
    {
        GPUCallback = 0,
        CPUCallback = 1
    }
}
