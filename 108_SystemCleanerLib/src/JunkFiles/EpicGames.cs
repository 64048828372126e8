/*
 * Detects a launcher through the 32-bit uninstall registry view on 64-bit Windows and collects
 * three cache folders under its Saved directory in local application data. CheckInstall fills Info
 * with the install flag, registry key, executable path and icon. ReloadCacheFolders checks that
 * flag, so the check must run first or no folders are returned.
 */
using Shell32;
using System;
using System.Collections.Generic;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    public class EpicGames : CleanObject
    {
        public EpicGames()
        {
            Info.DisplayName = "Epic Games Launcher";
            Info.Publisher = "Epic Games, Inc.";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.GamePlatforms_EpicGames.ToString();
        }

        public override bool CheckInstall()
        {
            // On a 32-bit system the registry lookup is skipped, so Info.IsInstall keeps whatever
            // value it already had.
            if (Environment.Is64BitOperatingSystem)
            {
                using (Microsoft.Win32.RegistryKey tKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(FileOperationUtility.appRegPath32))
                {
                    try
                    {
                        Info.IsInstall = FileOperationUtility.FindAppInRegPath_MatchDisplayName(tKey, Info);
                        if (!Info.IsInstall)
                            return false;

                        Info.RegkeyPath = tKey.Name;
                        // The InstallLocation found in the registry is the launcher root. Joining
                        // the fixed relative path turns it into the full executable path, which is
                        // then reused as the icon path.
                        Info.InstallLocation = System.IO.Path.Combine(Info.InstallLocation, @"Launcher\Engine\Binaries\Win64\EpicGamesLauncher.exe");
                        Info.DisplayIcon = Info.InstallLocation;
                    }
                    catch (Exception)
                    {
                        // Any exception during the lookup marks the app as not installed instead
                        // of propagating.
                        Info.IsInstall = false;
                    }
                }
            }

            // When the executable exists, InstallLocation is cut back from the file path to its
            // folder, so ...\Binaries\Win64\<exe> becomes ...\Binaries\Win64.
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
                    string LocalCachePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EpicGamesLauncher", "Saved");

                    AddCacheFolder(System.IO.Path.Combine(LocalCachePath, "Logs"), CacheType.DOWNLOAD_CACHE);
                    AddCacheFolder(System.IO.Path.Combine(LocalCachePath, "webcache"), CacheType.DOWNLOAD_CACHE);
                    AddCacheFolder(System.IO.Path.Combine(LocalCachePath, "webcache_4147"), CacheType.DOWNLOAD_CACHE);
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
