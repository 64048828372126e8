using System;
using System.Diagnostics;
using System.IO;

namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// Checks shared by the callers of the companion program installers.
    /// </summary>
    public static class AppInstallUtilitiesExtensions
    {
        /// <summary>
        /// True when the app package holds a newer version of the program than the one installed
        /// in its install folder, so that it has to be installed again. False when either copy is missing.
        /// </summary>
        public static bool IsForceUpdateNeeded(this IAppInstallUtilities app)
        {
            try
            {
                string installed = Path.Combine(app.InstallDir, app.ProcessName + ".exe");
                string uwpDir = app.GetUwpInstalledFolder();
                if (!File.Exists(installed) || string.IsNullOrEmpty(uwpDir))
                {
                    return false;
                }
                string packaged = Path.Combine(uwpDir, app.BinaryFolder, app.ProcessName + ".exe");
                return ParseVersion(packaged) > ParseVersion(installed);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"IsForceUpdateNeeded() {app.ProcessName}: {ex.Message}");
                return false;
            }
        }

        private static Version ParseVersion(string file)
        {
            var info = FileVersionInfo.GetVersionInfo(file);
            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }
    }
}
