/*
 * Left, Top, Right and Bottom take 0 to 3; Down and Up take 4 and 5.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum StandardDirection
    {
        Left,
        Top,
        Right,
        Bottom,
        Down = 4,
        Up = 5,
    };
}
