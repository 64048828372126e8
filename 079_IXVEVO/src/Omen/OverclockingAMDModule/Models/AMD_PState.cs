/*
 * Three states, P0 to P2, with explicit values 0, 1 and 2.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum AMD_PState
    {
        P0 = 0,
        P1 = 1,
        P2 = 2
    }
}
