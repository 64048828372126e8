/*
 * Describes the legacy Edge entry as a plain CleanObject rather than a Browser. It always reports
 * itself installed and collects two fixed Cortana package cache folders, INetCache and AppCache,
 * as internet cache, whatever cache types were requested.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;

namespace SystemCleanerLib.BrowserOptimize
{
    public class MicrosoftEdge : CleanObject
    {
        public MicrosoftEdge()
        {
            Info.DisplayName = "Edge";
            Info.Publisher = "Microsoft";
            Info.CategoryName = SystemCleanup2.Browser_Edge.ToString();
        }

        public override bool CheckInstall()
        {
            Info.IsInstall = true;
            return true;
        }

        /// <summary>
        /// Nothing here checks Info.IsInstall. CleanFolders is recreated and both folders are
        /// passed on each call, with any failure logged.
        /// </summary>
        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>() { };
            try
            {
                string str_EdgeCachePath;
                //also clean cache on default cortana browser.
                str_EdgeCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Packages\Microsoft.Windows.Cortana_cw5n1h2txyewy\AC\INetCache");

                AddCacheFolder(str_EdgeCachePath, CacheType.BROWSER_INTERNET_CACHE);

                str_EdgeCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Packages\Microsoft.Windows.Cortana_cw5n1h2txyewy\AC\AppCache");

                AddCacheFolder(str_EdgeCachePath, CacheType.BROWSER_INTERNET_CACHE);
            }
            catch (Exception ex)
            {
                this.LogError("[ReloadCacheFolders] Can't get MicrosfotEdge Cache Path. " + ex.Message);
            }
            return CleanFolders;
        }
    }
}
