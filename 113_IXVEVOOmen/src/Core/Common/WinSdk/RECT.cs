/*
 * A rectangle stored as four integer edges: left, top, right and bottom.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk;

public struct RECT
{
    public int left;

    public int top;

    public int right;

    public int bottom;
}
