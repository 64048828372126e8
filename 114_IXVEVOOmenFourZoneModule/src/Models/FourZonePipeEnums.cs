using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// Function codes sent to the background four-zone service, which reads them as its
    /// BackgroundMonitor state: in normal mode it reapplies colours on a profile change, while
    /// this page is shown it leaves them to the page.
    /// </summary>
    public enum PipeFuncType
    {
        InversionMode = BackgroundMonitor.Start,
        NormalMode = BackgroundMonitor.WorkingSet
    }

    /// <summary>
    /// Custom-dimension slots this module passes to SetCustomDimension.
    /// </summary>
    public enum AnalyticsDimension
    {
        Platform = 19,
        LightingMode = 39
    }
}
