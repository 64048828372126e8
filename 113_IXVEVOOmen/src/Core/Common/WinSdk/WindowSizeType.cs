/// <summary>
/// The type of sizing event that occurred.
/// From http://msdn.microsoft.com/en-us/library/windows/desktop/ms632646%28v=vs.85%29.aspx.
/// </summary>
namespace IXVEVO.Omen.Core.Common.WinSdk;

public enum WindowSizeType
{
    SIZE_RESTORED,
    SIZE_MINIMIZED,
    SIZE_MAXIMIZED,
    SIZE_MAXSHOW,
    SIZE_MAXHIDE
}
