namespace IXVEVO.Valvara.GamesCommonLib.GameTracking
{
    public enum DllImportName
    {
        Kernel32,
        PSAPI,
        User32
    }
}
