using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;

namespace IXVEVO.Omen.Core.Common.SharedMemory.Struct
{
    /// <summary>
    /// Thermal settings the UI shares with the background power loop through the "DynamicPower"
    /// map. Desktops from fan-settings V4 on use FanList; earlier ones the four fixed fans.
    /// </summary>
    public class DynamicPowerData
    {
        public ThermalControl Mode { get; set; }
        public int FanSpeed { get; set; }
        public CustomFanCurve CustomFanCurve { get; set; }

        public bool HasMigratedToV4 { get; set; }
        public List<FanDataDT> FanList { get; set; } = new List<FanDataDT>();
        public List<FanDataDT> LightingBoardFanList { get; set; } = new List<FanDataDT>();

        public DtCustomFanCurve CpuCustomFanCurve { get; set; }
        public DtCustomFanCurve GpuCustomFanCurve { get; set; }
        public DtCustomFanCurve IntakeCustomFanCurve { get; set; }
        public DtCustomFanCurve ExhaustCustomFanCurve { get; set; }
        public ReferenceTemp CpuReferenceTemp { get; set; }
        public ReferenceTemp GpuReferenceTemp { get; set; }
        public ReferenceTemp IntakeReferenceTemp { get; set; }
        public ReferenceTemp ExhaustReferenceTemp { get; set; }
        public int CpuFanSpeed { get; set; }
        public int GpuFanSpeed { get; set; }
        public int IntakeFanSpeed { get; set; }
        public int ExhaustFanSpeed { get; set; }
    }
}
