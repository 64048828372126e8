/*
 * None is 0, while ModuleName and ControlType carry fixed values 19 and 28.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum AnalyticsCustomDimension
    {
        None,
        ModuleName = 19,
        ControlType = 28
    }
}
