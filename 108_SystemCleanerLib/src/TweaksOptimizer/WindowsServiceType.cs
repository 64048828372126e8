/*
 * Lists seventeen Windows service names; a member's ToString returns its name spelled and cased
 * exactly as declared.
 */
namespace SystemCleanerLib.TweaksOptimizer
{
    public enum WindowsServiceType
    {
        wuauserv,
        PeerDiscSvc,
        MSiSCSI,
        SNMPTRAP,
        napagent,
        CerProcSvc,
        SysMain,
        AxInstSV,
        AppMgmt,
        RemoteRegistry,
        WebClient,
        WinRM,
        CscService,
        WerSvc,
        PNRPsvc,
        p2psvc,
        p2pimsvc
    }
}
