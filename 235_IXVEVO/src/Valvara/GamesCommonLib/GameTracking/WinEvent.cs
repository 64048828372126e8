/*
 * Win32 window-event constants for event hooks: SystemForeground marks a foreground-window change,
 * and ObjectCreate and ObjectDestroy mark objects appearing or going away.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    public enum WinEvent : uint
    {
        ObjectCreate = 0x00008000,
        ObjectDestroy = 0x00008001,
        SystemCaptureEnd = 0x00000009,
        SystemCaptureStart = 0x00000008,
        SystemForeground = 0x00000003,
        MoveSizeStart = 0x0000000A,
        MoveSizeEnd = 0x0000000B,
        SystemMenuStart = 0x00000004,
        SystemMenuEnd = 0x00000005,
        SystemMenuPopupStart = 0x00000006,
        SystemMenuPopupEnd = 0x00000007
    }
}
