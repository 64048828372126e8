/*
 * A point with integer x and y coordinates.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
    public struct POINT
    {
        public int x;

        public int y;
    }
}
