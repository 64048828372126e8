/*
 * Holds Windows service short names as string constants, plus one static list grouping three of
 * them.
 */
using System.Collections.Generic;

namespace SystemCleanerLib.WindowsService
{
    public class Service
    {
        /// <summary>
        /// Windows Update is registered under the short name wuauserv, so this constant's name and
        /// value differ, unlike the rest.
        /// </summary>
        public const string WindowsUpdate = "wuauserv";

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
        /// Contains only WindowsUpdate, PeerDiscSvc and MSiSCSI; the other fifteen constants are
        /// not included, and the list is shared by every caller.
        /// </summary>
        public static List<string> BuildIn = new List<string>() { WindowsUpdate, PeerDiscSvc, MSiSCSI };
    }
}
