/*
 * Enum whose members are Windows service short names written as they stand, so the text of each
 * member name can serve as the service name.
 */
namespace GameBoosterLib.WindowsService
{
    public enum BasicServiceList
    {
        defragsvc,
        DiagTrack,
        StorSvc,
        DoSvc,
        DPS,
        PcaSvc,
        ShellHWDetection,
        SmsRouter,
        Spooler,
        SstpSvc,
        SysMain,
        TrkWks,
        wuauserv,
        UsoSvc,
        VaultSvc,
        WarpJitSvc,
        WSearch,
        OneSyncSvc
    }
}
