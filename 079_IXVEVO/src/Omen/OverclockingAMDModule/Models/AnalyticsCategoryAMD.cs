/*
 * Category values for analytics, starting at None (0) and then counting up.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum AnalyticsCategoryAMD
    {
        None,
        WindowsButton,
        Overclocking,
        Popup,
        Tooltips,
        Tutorial
    }
}
