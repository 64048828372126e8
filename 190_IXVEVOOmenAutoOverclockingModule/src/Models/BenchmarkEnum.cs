namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    /// <summary>
    /// Benchmark event kinds sent with OCEvtStruct.
    /// </summary>
    public enum BenchmarkEnum
    {
        BenchmarkProgressChange,
        BenchmarkComplete,
        BenchmarkCancel,
        // The undervolting stress test ended (TestCompleted) or could not run (TestCrashed).
        TestCompleted,
        TestCrashed
    }
}
