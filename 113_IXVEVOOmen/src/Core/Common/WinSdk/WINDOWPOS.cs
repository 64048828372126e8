/*
 * Window position record: insert-after and own handles, x, y, cx, cy and unsigned flags.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk;

public struct WINDOWPOS
{
    public nint hwndInsertAfter;

    public nint hwnd;

    public int x;

    public int y;

    public int cx;

    public int cy;

    public uint flags;
}
