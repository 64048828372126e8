namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.Network
{
    /// <summary>
    /// Network state holder of the SystemAdvPerformanceHelper family (beside CPU, GPU and RAM). The
    /// compact System Vitals model (084) keeps one; its upload and download readings reach the
    /// widgets through the performance monitor (NET registration), so no reading is taken here.
    /// </summary>
    public class Status
    {
    }
}
