/*
 * Lists three native Windows library names: kernel32, psapi and user32.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    public enum DllImportName
    {
        Kernel32,
        PSAPI,
        User32
    }
}
