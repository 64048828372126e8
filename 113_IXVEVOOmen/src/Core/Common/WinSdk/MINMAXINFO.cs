namespace IXVEVO.Omen.Core.Common.WinSdk;
/// <summary>
/// Window Minimum and Maximum Value
/// </summary>
public struct MINMAXINFO
{
    public POINT ptReserved;
    public POINT ptMaxSize;
    public POINT ptMaxPosition;
    public POINT ptMinTrackSize;
    public POINT ptMaxTrackSize;
}
