using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// Curve optimizer state: CPUMode -1 when unknown (read failed), 0 off, 1 all-core offset,
    /// 2 per-core offsets; CoreCurveOptimizerStatus holds the offset of each core (one item in
    /// all-core mode).
    /// </summary>
    public struct AMD_CURVEOPTIMIZERSTATUS
    {
        public short CPUMode;
        public List<short> CoreCurveOptimizerStatus;
    }
}
