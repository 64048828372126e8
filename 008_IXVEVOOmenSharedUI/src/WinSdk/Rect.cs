/*
 * Rectangle given by its left, top, right and bottom edges, laid out in field order for native
 * calls.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace IXVEVO.Omen.Shared.UI.WinSdk
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
