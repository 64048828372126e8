namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Laptop performance-control settings of the first page version ("PerformanceControl"), as
    /// restored from the "PerformanceControl" profile storage.
    /// </summary>
    public class PerformanceControlSettings
    {
        public PerformanceMode Mode { get; set; }

        public MaxFanMode MaxFan { get; set; }

        public ThermalControl ThermalMode { get; set; }
    }
}
