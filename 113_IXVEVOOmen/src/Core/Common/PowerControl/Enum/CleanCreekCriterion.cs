namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// OK is 0; every other member names the check that failed.
    /// </summary>
    public enum CleanCreekCriterion
    {
        OK,
        ErrorHighCpuTemp,
        ErrorHighGpuTemp,
        ErrorHighIrTemp,
        ErrorDcMode,
        ErrorInsufficientIdle,
        // Reasons a manual cleaning stopped early: too hot, took too long, or the fans did not
        // make progress.
        OverheatFailure,
        TimeoutFailure,
        ProgressFailure
    }
}
