/*
 * Enumerates three native library names: Kernel32, PSAPI and User32.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    public enum DllImportName
    {
        Kernel32,
        PSAPI,
        User32,
    }
}
