namespace IXVEVO.Omen.Core.Common.Structs
{
    /// <summary>
    /// Payload of ADVSystemVitalEvent.
    /// </summary>
    public class SystemVitalInfo
    {
        public SystemVitalOCSettings OCSettings { get; set; }
    }

    /// <summary>
    /// Overclocking settings last applied, by the feature named in SourceName.
    /// </summary>
    public class SystemVitalOCSettings
    {
        public string SourceName { get; set; }
        public int OCMode { get; set; }
        public string CoreMultipiler { get; set; }
        public string CoreVoltageOffset { get; set; }
    }
}
