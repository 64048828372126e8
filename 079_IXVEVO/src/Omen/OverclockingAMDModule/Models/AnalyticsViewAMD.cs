/*
 * View values for analytics; None is 0, then the rest count up.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum AnalyticsViewAMD
    {
        None,
        overclocking_welcome,
        overclocking_tutorial,
        overclocking_dashboard,
        Popup
    }
}
