/*
 * Sets the display name, publisher and category that identify one launcher as a cleanable item.
 * CheckInstall decides whether it is installed and where. ReloadCacheFolders then lists two cache
 * folders under the user's local application data folder, but only when that check has set
 * Info.IsInstall.
 */
using Shell32;
using System;
using System.Collections.Generic;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    public class Battlenet : CleanObject
    {
        public Battlenet()
        {
            Info.DisplayName = "Battle.net";
            Info.Publisher = "Blizzard Entertainment";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.GamePlatforms_Battlenet.ToString();
        }

        public override bool CheckInstall()
        {
            FileOperationUtility.CheckAppInstalled(Info);
            // The install folder is the directory holding the file named in Info.DisplayIcon, so
            // this depends on the lookup above having filled that path.
            Info.InstallLocation = System.IO.Path.GetDirectoryName(Info.DisplayIcon);
            return Info.IsInstall;
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>();
            if (Info.IsInstall)
            {
                try
                {
                    string LocalLowPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Battle.net");

                    AddCacheFolder(System.IO.Path.Combine(LocalLowPath, "Cache"), CacheType.DOWNLOAD_CACHE);

                    // The two-level relative path is joined in one Combine call, and both folders
                    // get the download cache type.
                    AddCacheFolder(System.IO.Path.Combine(LocalLowPath, "BrowserCache\\GPUCache"), CacheType.DOWNLOAD_CACHE);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("[ReloadCacheFolders] Can't get Battle net Cache Path.", ex);
                }
            }

            return CleanFolders;
        }
    }
}
