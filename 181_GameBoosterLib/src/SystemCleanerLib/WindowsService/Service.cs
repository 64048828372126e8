/*
 * Names eighteen Windows services as string constants and groups three of them in the static
 * BuildIn list.
 */
namespace SystemCleanerLib.WindowsService
{
    using System.Collections.Generic;
    using System.ServiceProcess;
    using System.Windows;

    using System.Security.Principal;


    public class Service
    {
        public const string WindowsUpdate = "wuauserv"; // whitelist Windows Update. [Background Download]
        /// <summary>
        /// Each value is a service short name, not a display name.
        /// </summary>
        public const string PeerDiscSvc = "PeerDiscSvc";
        public const string MSiSCSI = "MSiSCSI";
        public const string SNMPTRAP = "SNMPTRAP";
        public const string napagent = "napagent";
        public const string CerProcSvc = "CerProcSvc";
        public const string SysMain = "SysMain";
        public const string AxInstSV = "AxInstSV";
        public const string AppMgmt = "AppMgmt";
        public const string RemoteRegistry = "RemoteRegistry";
        public const string SCPolicySvc = "SCPolicySvc";
        public const string WebClient = "WebClient";
        public const string WinRM = "WinRM";
        public const string CscService = "CscService";
        public const string WerSvc = "WerSvc";
        public const string PNRPsvc = "PNRPsvc";
        public const string p2psvc = "p2psvc";
        public const string p2pimsvc = "p2pimsvc";

        /// <summary>
        /// Public, static and not readonly, so any code can replace or edit this list for the whole
        /// process. It holds only WindowsUpdate, PeerDiscSvc and MSiSCSI, not the other fifteen
        /// constants.
        /// </summary>
        public static List<string> BuildIn = new List<string> { WindowsUpdate, PeerDiscSvc, MSiSCSI };
    }
}
