/*
 * Matches the Win32 POINT layout of two 32-bit ints, x then y.
 */
namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    public struct Point
    {
        public int x;
        public int y;
    }
}
