/*
 * The three mode buttons whose choice is passed to HPA_SwitchToAnyMode.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public enum TrinityButtonEnum
    {
        TrinityDefault,
        TrinityCustom,
        TrinityIntellgent
    }
}
