using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// One desktop fan as the settings list and the shared fantype.json hold it: its name and kind,
    /// its position, the fixed speed (percent), the temperature it follows and its custom curve.
    /// </summary>
    public class FanSettingsDT
    {
        public string FanName { get; set; }
        public FanType FanType { get; set; }
        public int FanIndex { get; set; }
        public int FanSpeed { get; set; }
        public ReferenceTemp FanReferenceTemp { get; set; }
        public DtCustomFanCurve CustomFanCurve { get; set; }
    }
}
