namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// One system-vitals zone entry for the Typhon lighting command: the preset, the current
    /// percentage and the monitored vital, each sent as one byte.
    /// </summary>
    public struct SystemVitalsCommandPackage
    {
        public byte Preset;
        public byte Percentage;
        public byte Monitor;
    }
}
