namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Throttling judgement of the adaptive power control; 0 (the default of PowerContext.Status)
    /// means not decided yet.
    /// </summary>
    public enum CpuThrottlingStatusType
    {
        No = 1,
        Yes = 2
    }
}
