namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// OmenInstallMonitor.exe, the install and repair supervisor.
    /// </summary>
    public class OmenInstallMonitorAppInstallUtilities : AppInstallUtilities
    {
        private OmenInstallMonitorAppInstallUtilities()
            : base("OmenInstallMonitor", ProgramFilesFolder("OmenInstallMonitor"), TempFolder("OmenInstallMonitorTemp"), TempFolder("OmenInstallMonitorWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new OmenInstallMonitorAppInstallUtilities();
        }
    }
}
