namespace IXVEVO.Omen.Core.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One tuning result of the auto-overclocking run: the settings tried and the benchmark,
    /// frequency, temperature and voltage measured with them. OmenAutoOC saves the list of
    /// these as JSON and the auto-overclocking module reads it back.
    /// </summary>
    [Serializable]
    public class OcProfile : ICloneable
    {
        public uint TuningID { get; set; }

        public decimal XtuScore { get; set; }

        public decimal MaxFrequency { get; set; }

        public decimal CpuRatio { get; set; }

        public decimal CacheRatio { get; set; }

        public decimal CoreVoltageOffset { get; set; }

        public decimal ThermalLimit { get; set; }

        public decimal PowerLimit { get; set; }

        public decimal CurrentLimit { get; set; }

        public decimal AverageMaxFreq { get; set; }

        public decimal AverageTemperature { get; set; }

        public decimal AverageCoreVoltage { get; set; }

        public List<decimal> ActiveCoreRatio { get; set; }

        public List<decimal> SmallCoreRatio { get; set; }

        public int ValueMode { get; set; }

        public string ImgPath { get; set; }

        public object Clone()
        {
            var profile = (OcProfile)MemberwiseClone();
            profile.ActiveCoreRatio = ActiveCoreRatio == null ? null : new List<decimal>(ActiveCoreRatio);
            profile.SmallCoreRatio = SmallCoreRatio == null ? null : new List<decimal>(SmallCoreRatio);
            return profile;
        }
    }
}
