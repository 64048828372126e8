/*
 * Common contract letting the clean-creek flows start, stop and evaluate each check the same way.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public interface ICriterion
    {
        CleanCreekCriterion Run(int value = 0);
        void StartMonitor();
        void StopMonitor();
    }
}
