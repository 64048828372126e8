/*
 * Win32 window-event hook flags. OutOfContext is zero, the same as None, so combining it adds no
 * bit.
 */
using System;

namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    [Flags]
    public enum WinEventFlag : uint
    {
        None = 0x0000000,
        SkipOwnProcess = 0x0000002,
        SkipOwnThread = 0x0000001,
        OutOfContext = 0x0000000,
        InContext = 0x0000004
    }
}
