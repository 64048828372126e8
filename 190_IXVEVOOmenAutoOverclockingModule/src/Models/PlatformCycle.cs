/*
 * Lists three platform cycles that code can tell apart by value.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public enum PlatformCycle
    {
        Platform19C1,
        Platform20C1,
        Platform21C1
    }
}
