namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// The performance pages; PerformanceControlHelper.PerformanceControlTargetView returns one of
    /// these names for this machine, and callers compare it with nameof(...).
    /// </summary>
    public enum PerformanceControlTargetView
    {
        PerformanceControl,
        PerformanceControlV2,
        PerformanceControlV2CustomFanCurve,
        PerformanceControlV2Unleashed,
        PerformanceControlDesktop,
        PerformanceControlDesktopCustomFanCurve,
        PerformanceControlDesktopCustomFanCurveNew
    }
}
