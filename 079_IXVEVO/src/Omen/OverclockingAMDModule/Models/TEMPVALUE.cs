/*
 * Pairs an int multiplier with a double voltage; both default to zero.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public struct TEMPVALUE
    {
        public int multiplier;

        public double voltage;
    }
}
