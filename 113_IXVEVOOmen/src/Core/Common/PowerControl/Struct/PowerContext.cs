using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// Readings and working state of one power-control loop. The platform settings are shared by
    /// every loop in the process.
    /// </summary>
    public class PowerContext
    {
        public static PlatformSettings Settings { get; set; } = new PlatformSettings();

        public static bool IsDesktop { get; set; }

        public decimal CpuPL1 { get; set; }
        public decimal CpuPower { get; set; }
        public double CpuTemp { get; set; }
        public double GpuTemp { get; set; }
        public int IrTemp { get; set; }
        public int AmbientTemp { get; set; }
        public int PchTemp { get; set; }
        public int VrTemp { get; set; }
        public int GpuUsage { get; set; }
        public bool IsThrottling { get; set; }
        public int Status { get; set; }
        public int GpuHitRate { get; set; }
        public int IrSensorThreshold { get; set; }
        public int NbPL1UpperBound { get; set; }
        public int NbPL1LowerBound { get; set; }
        public int BufferCount3s { get; set; }
        public int ThrottlingCount3 { get; set; }
        public int ThrottlingCount30 { get; set; }
        public List<int> ThrottlingList3 { get; set; } = new List<int>();
        public List<int> ThrottlingList30 { get; set; } = new List<int>();
        public List<int> GpuList { get; set; } = new List<int>();
        public List<double> CpuTempList { get; set; } = new List<double> { 0, 0, 0 };

        public bool TgpEnable { get; set; }
        public bool PpabEnable { get; set; }
        public GpuDState DState { get; set; }
        public int Gps { get; set; }

        /// <summary>
        /// Current step of the stepped fan tables; fields, since the fan loop updates them by ref.
        /// </summary>
        public int CpuTriggerStep;
        public int GpuTriggerStep;
        public int IrTriggerStep;

        /// <summary>
        /// Smoothed CPU temperature used by the software fan tables.
        /// </summary>
        public double EWMA_CPU_Temp { get; set; }

        public static void InitSettings(string platform, string sku, string displayName)
        {
            Settings = PlatformSettings.Load(platform, sku, displayName) ?? Settings;
        }

        public void ResetEwmaCpuTemp()
        {
            EWMA_CPU_Temp = CpuTemp;
        }

        /// <summary>
        /// A rising temperature is weighted by lamdaIncrease, a falling one by lamdaDecrease.
        /// </summary>
        public void CalculateEWMA(double lamdaIncrease, double lamdaDecrease)
        {
            double lamda = CpuTemp >= EWMA_CPU_Temp ? lamdaIncrease : lamdaDecrease;
            EWMA_CPU_Temp = lamda * CpuTemp + (1 - lamda) * EWMA_CPU_Temp;
        }

        /// <summary>
        /// In idle rounds the readings come every 5 s, so the smoothed value follows the reading.
        /// </summary>
        public void CalculateEWMAIdleMode()
        {
            EWMA_CPU_Temp = CpuTemp;
        }
    }
}
