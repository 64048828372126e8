namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// FuncType of a message from the performance monitor. The module registers for GPU_SIMPLE
    /// data, which arrives with FuncType 0 (as the background lighting features read it).
    /// </summary>
    public enum PipeMessageType
    {
        PerfRev = 0
    }
}
