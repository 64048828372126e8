/*
 * Detects a game launcher through the shared installed-app lookup. When it is present, five cache
 * folders under its install directory are listed, all tagged as download cache. CheckInstall must
 * run first, because it sets Info.IsInstall, which gates ReloadCacheFolders, and
 * Info.InstallLocation, from which every folder path is built.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    public class Steam : CleanObject
    {
        public Steam()
        {
            Info.DisplayName = "Steam";
            Info.Publisher = "Valve Corporation";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.GamePlatforms_Steam.ToString();
        }

        public override bool CheckInstall()
        {
            FileOperationUtility.CheckAppInstalled(Info);
            // The install directory is taken as the folder of Info.DisplayIcon, so the cache paths
            // only resolve if that icon file sits in the install root.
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
                    // If InstallLocation is null, Path.Combine throws ArgumentNullException and
                    // the catch logs it, so the map is returned empty.
                    string binpath = Info.InstallLocation;

                    // $Info.InstallLocation$\SteamApps\downloading
                    AddCacheFolder(System.IO.Path.Combine(binpath, "SteamApps\\downloading"), CacheType.DOWNLOAD_CACHE);

                    // $Info.InstallLocation$\SteamApps\temp
                    AddCacheFolder(System.IO.Path.Combine(binpath, "SteamApps\\temp"), CacheType.DOWNLOAD_CACHE);

                    // $Info.InstallLocation$\SteamApps\workshop\downloads
                    AddCacheFolder(System.IO.Path.Combine(binpath, "SteamApps\\workshop\\downloads"), CacheType.DOWNLOAD_CACHE);

                    // $Info.InstallLocation$\SteamApps\workshop\temp
                    AddCacheFolder(System.IO.Path.Combine(binpath, "SteamApps\\workshop\\temp"), CacheType.DOWNLOAD_CACHE);

                    // $Info.InstallLocation$\appcache
                    AddCacheFolder(System.IO.Path.Combine(binpath, "appcache"), CacheType.DOWNLOAD_CACHE);

                }
                catch (Exception ex)
                {
                    this.LogError("Steam - GetCacheDataList" + "  exception : " + ex.Message + " ");
                }
            }
            return CleanFolders;
        }
    }
}
