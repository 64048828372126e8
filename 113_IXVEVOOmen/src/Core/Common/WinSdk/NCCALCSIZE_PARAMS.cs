/*
 * Holds three rectangles and a native-width lppos value.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk;

public struct NCCALCSIZE_PARAMS
{
    public RECT rectProposed;
    public RECT rectBeforeMove;
    public RECT rectClientBeforeMove;
    public nint lppos;
}
