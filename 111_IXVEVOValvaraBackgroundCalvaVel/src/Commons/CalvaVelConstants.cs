/*
 * Declares an empty class with no members here.
 */
namespace IXVEVO.Omen.Background.CalvaVel.Commons
{
    class CalvaVelConstants
    {
    }
}
