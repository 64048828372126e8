namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// OMENLightingInstall.exe, the OMEN Lighting driver installer.
    /// </summary>
    public class OMENLightingAppInstallUtilities : AppInstallUtilities
    {
        private OMENLightingAppInstallUtilities()
            : base("OMENLightingInstall", ProgramFilesFolder("OMENLighting"), TempFolder("OMENLightingTemp"), TempFolder("OMENLightingTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new OMENLightingAppInstallUtilities();
        }
    }
}
