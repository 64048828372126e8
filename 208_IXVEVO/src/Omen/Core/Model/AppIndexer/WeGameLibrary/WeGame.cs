/*
 * Supplies registry roots for WeGame game and uninstall entries. It finds the client's folder as
 * the parent directory of its uninstall command, and the client counts as installed only when that
 * folder exists.
 */
using Microsoft.Win32;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.WeGameLibrary
{
    internal class WeGame : IWeGame
    {
        /// <summary>
        /// These two roots end in a backslash because the indexer appends game ids to them by plain
        /// concatenation.
        /// </summary>
        public string TencentGamesRoot => @"Software\Tencent\";
        public string RegistryGamesRoot => @"Software\Rail\";
        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        public string InstallationPath
        {
            get
            {
                string wegameSubKey = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\WeGame";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(wegameSubKey, false);
                if (rk == null)
                {
                    return string.Empty;
                }

                string uninstallString = rk.GetValue("UninstallString", "") as string;
                rk.Close();
                if (uninstallString == null)
                {
                    return string.Empty;
                }

                string installLocation = Directory.GetParent(uninstallString).FullName;
                if (installLocation.Length > 0 && Directory.Exists(installLocation))
                {
                    return installLocation;
                }
                return string.Empty;
            }
        }

        public bool IsInstalled => InstallationPath.Length > 0;
    }

}
