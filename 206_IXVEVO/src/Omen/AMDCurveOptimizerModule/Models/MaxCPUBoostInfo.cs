/*
 * Carries the maximum CPU boost setting exchanged over WMI: support flag, signed range, step and
 * active value.
 */
namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public class MaxCPUBoostInfo
    {
        public bool IsSupport { get; set; }
        public short MinValue { get; set; }
        public short MaxValue { get; set; }
        public short ValueStep { get; set; }
        public short ActiveValue { get; set; }
        public short WMIValue { get; set; }
    }
}
