/*
 * Detects a launcher through the shared installed-app lookup. When it is installed, its roaming
 * data folder and selected subfolders of its all-users data folder are listed as download caches.
 * ReloadCacheFolders reads Info.IsInstall, so CheckInstall must run first.
 */
using Shell32;
using System;
using System.Collections.Generic;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    public class Origin : CleanObject
    {
        public Origin()
        {
            Info.DisplayName = "Origin";
            Info.Publisher = "Electronic Arts, Inc.";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.GamePlatforms_Origin.ToString();
        }

        public override bool CheckInstall()
        {
            FileOperationUtility.CheckAppInstalled(Info);
            // InstallLocation is only derived when the icon path points at an existing file;
            // otherwise it keeps whatever the lookup left there.
            if (System.IO.File.Exists(Info.DisplayIcon))
            {
                Info.InstallLocation = System.IO.Path.GetDirectoryName(Info.DisplayIcon);
            }

            return Info.IsInstall;
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>();
            if (Info.IsInstall)
            {
                try
                {

                    string roamingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                    // C:\Users\Username\AppData\Roaming\Origin
                    AddCacheFolder(System.IO.Path.Combine(roamingPath, "Origin"), CacheType.DOWNLOAD_CACHE);

                    string allUserPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Origin");
                    // GetDirectories throws if the all-users folder is absent. The catch below
                    // then ends the scan, but the roaming folder added above stays in the result.
                    string[] dirs = System.IO.Directory.GetDirectories(allUserPath);
                    foreach (string dir in dirs)
                    {
                        if (dir.IndexOf("LocalContent") <= 1)
                        {
                            // GetDirectories returns full paths, and Combine with a rooted second
                            // part yields that part, so this adds dir itself.
                            AddCacheFolder(System.IO.Path.Combine(allUserPath, dir), CacheType.DOWNLOAD_CACHE);
                        }
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine("[ReloadCacheFolders] Can't get Epic Games Launcher Cache Path.", ex);
                }
            }

            return CleanFolders;
        }
    }
}
