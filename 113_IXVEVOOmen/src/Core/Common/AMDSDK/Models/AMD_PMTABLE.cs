namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// Live readings from the AMD PM table: temperature in degrees C, frequency in MHz, peak core
    /// voltage in volts.
    /// </summary>
    public struct AMD_PMTABLE
    {
        public double CurrentTemperature;
        public double CurrentFrequency;
        public double CurrentPeekCoreVoltage;
    }
}
