/*
 * Screen point with integer x and y, laid out sequentially for native calls.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Shared.UI.WinSdk
{
   [StructLayout(LayoutKind.Sequential)]
   public struct POINT
    {
        public int x;
        public int y;
    }
}
