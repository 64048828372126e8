using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// Desktop fan curve: each index pairs a temperature with a fan value (percent); the bounds
    /// limit how far each point may be dragged. All lists have the same length.
    /// </summary>
    public class DtSwFanControlCustom
    {
        public List<int> TemperatureTable { get; set; } = new List<int>();
        public List<int> FanTable { get; set; } = new List<int>();
        public List<int> UpperBound { get; set; } = new List<int>();
        public List<int> LowerBound { get; set; } = new List<int>();
        public double Lamda_Increase { get; set; }
        public double Lamda_Decrease { get; set; }
    }

    /// <summary>
    /// Desktop custom fan curve of one fan; when it is not enabled the fixed FanSpeed applies.
    /// </summary>
    public class DtCustomFanCurve
    {
        public bool IsEanble { get; set; }
        public DtSwFanControlCustom DtCustomTable { get; set; }
    }

    /// <summary>
    /// Laptop custom fan curve.
    /// </summary>
    public class CustomFanCurve
    {
        public bool IsEanble { get; set; }
        public SwFanControlCustom CustomTable { get; set; }
    }

    /// <summary>
    /// Settings of one desktop fan as shared with the background loop.
    /// </summary>
    public class FanDataDT
    {
        public FanType FanType { get; set; }
        public int FanIndex { get; set; }
        public int FanSpeed { get; set; }
        public ReferenceTemp ReferenceTemp { get; set; }
        public DtCustomFanCurve CustomFanCurve { get; set; }
    }
}
