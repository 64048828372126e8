using System;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Enums
{
    /// <summary>
    /// LauncherService commands
    /// </summary>
    public enum LauncherCommands : UInt32
    {
        /// <summary>
        /// Creates process
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// {"elevated" : "" //mandatory
        /// 
        /// Output:
        /// {"result" : LauncherCreateProcessResult object}
        /// </summary>
        CreateProcess = 2,

        /// <summary>
        /// Like CreateProcess, but does not validate HTTPS URL targets using certificate pinning.
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// 
        /// Creates process
        /// </summary>
        CreateProcessWithoutCertificatePinning = 3,

        /// <summary>
        /// Creates process as SYSTEM user
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// 
        /// Output:
        /// {"result" : LauncherCreateProcessResult object}
        /// </summary>
        CreateProcessAsSystem = 4,

        /// <summary>
        /// Creates process and waits for it to exit
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// {"elevated" : "" //mandatory
        /// 
        /// Output:
        /// {"result" : LauncherCreateProcessResult object}
        /// </summary>
        CreateProcessAndWaitForExit = 5,

        /// <summary>
        /// Like CreateProcessAndWaitForExit, but does not validate HTTPS URL targets using certificate pinning.
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// 
        /// Output:
        /// {"result" : LauncherCreateProcessResult object}
        /// </summary>
        CreateProcessWithoutCertificatePinningAndWaitForExit = 6,

        /// <summary>
        /// Creates process and waits for it to exit as SYSTEM user
        /// 
        /// Input:
        /// {"path" : ""} //mandatory
        /// {"arguments" : ""} //optional
        /// 
        /// Output:
        /// {"result" : LauncherCreateProcessResult object}
        /// </summary>
        CreateProcessAsSystemAndWaitForExit = 7,

        /// <summary>
        /// Checks if process is still running
        /// 
        /// Input:
        /// {"processId" : ""} //mandatory
        /// 
        /// Output:
        /// {"result" : LauncherIsProcessRunningResult object}
        /// </summary>
        IsProcessStillRunningByPid = 8,

        /// <summary>
        /// Waits for the process to exit
        /// 
        /// Input:
        /// {"processId" : ""} //mandatory
        /// {"killProcessWhenIQuit" : ""} //mandatory
        /// 
        /// Output:
        /// {"result" : LauncherWaitForProcessToExitResult object}
        /// </summary>
        WaitForProcessToExit = 9,

        /// <summary>
        /// Kills process
        /// 
        /// Input:
        /// {"processId" : ""} //mandatory
        /// </summary>
        KillProcess = 10,

        /// <summary>
        /// Kills all processes with certain name
        /// 
        /// Input:
        /// {"processName" : ""} //mandatory
        /// 
        /// Output:
        /// {"result" : LauncherKillAllProcessesWithNameResult object}
        /// </summary>
        KillAllProcessesWithName = 11,

        /// <summary>
        /// Protects LauncherService RPC server from clients running insufficient integrity level
        /// 
        /// Input:
        /// N/A
        /// 
        /// Output:
        /// {"out" : LauncherProtectProcessResult} //mandatory
        /// </summary>
        ProtectProcess = 12,

        /// <summary>
        /// Downloads and creates process
        /// </summary>

        DownloadAndCreateProcess = 22,
        /// <summary>
        /// Like DownloadAndCreateProcess, but does not validate HTTPS URL targets using certificate pinning.
        /// </summary>
        DownloadAndCreateProcessWithoutCertificatePinning = 23,
        /// <summary>
        /// Downloads and creates process as SYSTEM use
        /// </summary>
        DownloadAndCreateProcessAsSystem = 24,
        /// <summary>
        /// Downloads and creates process and waits for it to exit
        /// </summary>
        DownloadAndCreateProcessAndWaitForExit = 25,
        /// <summary>
        /// Like DownloadAndCreateProcessAndWaitForExit, but does not validate HTTPS URL targets using certificate pinning.
        /// </summary>
        DownloadAndCreateProcessWithoutCertificatePinningAndWaitForExit = 26,
        /// <summary>
        /// Downloads and creates process and waits for it to exist as system user
        /// </summary>
        DownloadAndCreateProcessAsSystemAndWaitForExit = 27
    }
}
