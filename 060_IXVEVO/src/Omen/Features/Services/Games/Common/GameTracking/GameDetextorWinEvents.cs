/*
 * Enums mirroring Win32 constants. ProcessAccess holds process access-right masks, and WinEvent
 * holds event codes of the kind used with SetWinEventHook.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Masks combine with bitwise or after casting: QueryLimitedInformation | VirtualMemoryRead
    /// gives 0x00001010. All is a wider mask that covers the other listed bits.
    /// </summary>
    public enum ProcessAccess : uint
    {
        All = 0x001F0FFF,
        Terminate = 0x00000001,
        CreateThread = 0x00000002,
        VirtualMemoryOperation = 0x00000008,
        VirtualMemoryRead = 0x00000010,
        VirtualMemoryWrite = 0x00000020,
        DuplicateHandle = 0x00000040,
        CreateProcess = 0x000000080,
        SetQuota = 0x00000100,
        SetInformation = 0x00000200,
        QueryInformation = 0x00000400,
        QueryLimitedInformation = 0x00001000,
        Synchronize = 0x00100000
    }

    /// <summary>
    /// The Object* codes are in the 0x8000 range, and the System* and MoveSize* codes are in the
    /// low range.
    /// </summary>
    public enum WinEvent : uint
    {
        ObjectCreate = 0x8000,
        ObjectDestroy = 0x8001,
        ObjectFocus = 0x8005,
        SystemCaptureEnd = 0x0009,
        SystemCaptureStart = 0x0008,
        SystemForeground = 0x0003,
        MoveSizeStart = 0x000A,
        MoveSizeEnd = 0x000B,
        SystemMenuStart = 0x0004,
        SystemMenuEnd = 0x0005,
        SystemMenuPopupStart = 0x0006,
        SystemMenuPopupEnd = 0x0007,
    }
}
