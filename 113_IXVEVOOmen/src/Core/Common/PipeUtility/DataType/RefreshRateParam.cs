using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility.DataType
{
    /// <summary>
    /// Display mode sent as JSON with OmenInstallMonitorCmd.DisplayRefreshRate.
    /// </summary>
    [Serializable]
    public class RefreshRateParam
    {
        public uint DisplayNumerator { get; set; }
        public uint DisplayDenominator { get; set; }
        public uint DisplayFlags { get; set; }
        public long DisplayPixelRate { get; set; }
        public uint DisplayHSyncFreqNumerator { get; set; }
        public uint DisplayHSyncFreqDenominator { get; set; }
        public uint DisplayVSyncFreqNumerator { get; set; }
        public uint DisplayVSyncFreqDenominator { get; set; }
    }
}
