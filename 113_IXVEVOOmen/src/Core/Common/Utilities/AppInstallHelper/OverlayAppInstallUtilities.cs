using System;
using System.IO;

namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// OverlayHelper.exe, the overlay hotkey helper, installed with the overlay launcher and its plug-ins.
    /// </summary>
    public class OverlayAppInstallUtilities : AppInstallUtilities
    {
        private OverlayAppInstallUtilities()
            : base("OverlayHelper", ProgramFilesFolder("Overlay"), TempFolder("OverlayTemp"), TempFolder("OverlayTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new OverlayAppInstallUtilities();
        }

        /// <summary>
        /// Also copies the plug-ins of this machine's features, listed in the user's AdditionalFeature.ini.
        /// </summary>
        public override void CopyFilesFromUWPToTempWin32()
        {
            base.CopyFilesFromUWPToTempWin32();
            string additionalList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers", "v10z8vjag6ke6", "Overlay", "AdditionalFeature.ini");
            string uwpDir = GetUwpInstalledFolder();
            if (File.Exists(additionalList) && !string.IsNullOrEmpty(uwpDir))
            {
                FileListCopyFromUWPPackage(additionalList, InstallDirTempWin32, uwpDir);
            }
        }
    }
}
