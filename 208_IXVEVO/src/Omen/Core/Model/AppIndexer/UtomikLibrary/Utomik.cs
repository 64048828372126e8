/*
 * Finds the Utomik client by reading its default app install folder from the current user's
 * registry. The client counts as installed only when that value is non-empty and names an existing
 * directory. The class also supplies the registry key under which installed applications are
 * listed.
 */
using Microsoft.Win32;
using System.IO;
namespace IXVEVO.Omen.Core.Model.AppIndexer.UtomikLibrary
{
    internal class Utomik : IUtomik
    {
        public string InstallationPath
        {
            get
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Utomik\Client");
                if (rk == null)
                {
                    return string.Empty;
                }
                object value = rk.GetValue("DefaultAppInstallPath", string.Empty);
                rk.Dispose();
                if (value == null)
                {
                    return string.Empty;
                }
                string installPath = value.ToString();
                if (installPath.Length <= 0 || !Directory.Exists(installPath))
                {
                    return string.Empty;
                }
                return installPath;
            }
        }

        /// <summary>
        /// Re-reads the registry on every access.
        /// </summary>
        public bool IsInstalled => InstallationPath.Length > 0;
        public string ApplicationsPath => @"SOFTWARE\Utomik\Client\Applications";
    }

}
