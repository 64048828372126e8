/*
 * Finds the Riot client executable by reading the default value of the registry command for the
 * riotclient URL handler. It keeps the text before the first "--", trims trailing spaces and
 * removes quotes. For example, "C:\R\client.exe" --uri gives C:\R\client.exe. IsInstalled checks
 * that this file exists.
 */
using Microsoft.Win32;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.RiotLibrary
{
    internal interface IRiot
    {
        string InstallationLocation { get; }
        bool IsInstalled { get; }
    }

    internal class Riot : IRiot
    {
        public string InstallationLocation
        {
            get
            {
                using (var key = Registry.ClassesRoot.OpenSubKey(@"riotclient\shell\open\command"))
                {
                    if (key == null)
                    {
                        return string.Empty;
                    }

                    string value = key.GetValue("", "").ToString();
                    return value.Substring(0, value.IndexOf("--")).TrimEnd(' ').Replace("\"", ""); ;
                }
            }
        }

        public bool IsInstalled => File.Exists(InstallationLocation);
    }
}
