/*
 * The four top navigation targets passed to HPA_NavigateToSubModule.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public enum TopNavMenu
    {
        CPU,
        Preset,
        Memory,
        UnderVoltage
    }
}
