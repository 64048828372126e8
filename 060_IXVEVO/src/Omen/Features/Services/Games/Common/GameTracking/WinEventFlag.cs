/*
 * Bit flags matching the dwFlags values of Win32 SetWinEventHook; members combine with bitwise OR.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// from winAPI
    /// </summary>
    [Flags]
    public enum WinEventFlag : uint
    {
        /// <summary>
        /// Zero, shared with None, so HasFlag with this member is always true.
        /// </summary>
        OutOfContext = 0,
        InContext = 4,
        None = 0,
        SkipOwnProcess = 2,
        SkipOwnThread = 1
    }
}
