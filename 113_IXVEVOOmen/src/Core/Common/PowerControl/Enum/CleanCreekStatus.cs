namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// The steps run in declaration order: ready, in progress, done.
    /// </summary>
    public enum CleanCreekStatus
    {
        ReverseFanReady,
        ReverseFanInProgress,
        ReverseFanDone,
        // Criteria are being checked before a cleaning starts (the background's CleanCreek classes).
        CheckingCriteria
    }
}
