/*
 * Pairs a window's old and new style bits as unsigned integers.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk;

public struct STYLESTRUCT
{
    public uint styleOld;

    public uint styleNew;
}
