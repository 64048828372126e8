/*
 * Describes Google Chrome for the browser cleaner. The constructor fills Info and maps CacheType
 * names to profile file names. CheckInstall asks FileOperationUtility to set Info.IsInstall, and
 * ReloadCacheFolders collects folders only when that flag is set. ReloadCacheFolders reads nothing
 * but the flag, so CheckInstall needs to run first for the result to reflect the current machine.
 * For each requested cache type name it passes matching folders under the Default profile and
 * under User Data to AddCacheFolder, then returns CleanFolders, logging any failure instead of
 * throwing.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using System.Linq;

namespace SystemCleanerLib.BrowserOptimize
{
    public class Chrome : Browser
    {
        private readonly List<string> junkFiles_Default = new List<string>()
        {
            "Cookies-journal",
            "Favicons-journal",
            "History-journal",
            "Login Data-journal",
            "Network Action Predictor-journal",
            "QuotaManager-journal",
            "Reporting and NEL-journal",
            "Shortcuts-journal",
            "Top Sites-journal",
            "Trust Tokens-journal",
            "Web Data-journal",
        };
        /// <summary>
        /// Both paths are fixed when the object is built, from the current user's local application
        /// data folder. Default is the first profile folder inside User Data, and other profile
        /// folders are not looked at here.
        /// </summary>
        private readonly string chromeUserData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Google\Chrome\User Data");
        private readonly string chromeDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Google\Chrome\User Data\Default");


        /// <summary>
        /// cacheType is handed to the base constructor. Whenever _cacheType is null at reload time,
        /// ReloadCacheFolders fills it with every CacheType name.
        /// </summary>
        public Chrome(List<string> cacheType = null) : base(cacheType)
        {
            Info.DisplayName = "Google Chrome";
            Info.Publisher = "Google";
            // CategoryName is the enum member's name as text, "Browser_Chrome", not its number.
            Info.CategoryName = SystemCleanup2.Browser_Chrome.ToString();

            cacheDefault = chromeDefault;
            // Keys come from CacheType.ToString, which is the same text as the nameof values
            // matched in ReloadCacheFolders, e.g. "BROWSER_COOKIES". Cookies, saved passwords and
            // history appear only here, as file names, because the folder switch below has no case
            // for them. Internet cache appears both here and there.
            junkFiles_Dictionary = new Dictionary<string, List<string>>() {
                { CacheType.BROWSER_COOKIES.ToString(),         new List<string>(){ "Cookies", "Cookies-journal" } },
                { CacheType.BROWSER_SAVED_PASSWORD.ToString(),  new List<string>(){ "Login Data", "Login Data-journal" } },
                { CacheType.BROWSER_HISTORY.ToString(),         new List<string>(){ "History", "History-journal", "Visited Links" } },
                { CacheType.BROWSER_INTERNET_CACHE.ToString(),  new List<string>(){  "Web Data-journal",
                                                                                    "Shortcuts-journal",
                                                                                    "Top Sites-journal",
                                                                                    "Trust Tokens-journal",
                                                                                    "QuotaManager-journal",
                                                                                    "Reporting and NEL-journal",
                                                                                    "Network Action Predictor-journal"} },
            };
        }

        public override bool CheckInstall()
        {
            // CheckAppInstalled updates Info in place, and IsInstall is read only after it
            // returns.
            FileOperationUtility.CheckAppInstalled(Info);
            return Info.IsInstall;
        }

        /// <summary>
        /// Reload Cache Path for the Chrome
        /// </summary>
        public override Dictionary<string, string> ReloadCacheFolders()
        {
            // A new dictionary is made on each call; when Chrome is not installed, this empty one
            // is what gets returned.
            CleanFolders = new Dictionary<string, string>() { };

            if (Info.IsInstall)
            {
                try
                {
                    if (_cacheType == null)
                    {
                        // Enum.GetNames yields all 29 names, from DEFAULT to WindowsUpdate, and
                        // the list is kept in _cacheType for later calls. Names with no case below
                        // add nothing.
                        _cacheType = Enum.GetNames(typeof(CacheType)).ToList<string>();
                    }
                    _cacheType.ForEach(type =>
                    {
                        // This is tested inside the loop for each name. When Default is missing,
                        // only the User Data block below can add folders.
                        if (Directory.Exists(chromeDefault))
                        {
                            // Example: with _cacheType ["BROWSER_SESSION", "BROWSER_COOKIES"], the
                            // first name passes three session folders to AddCacheFolder and the
                            // second matches no case.
                            switch (type)
                            {
                                case nameof(CacheType.BROWSER_COMPACT_DATABASE):
                                    AddCacheFolder(Path.Combine(chromeDefault, "IndexedDB"), CacheType.BROWSER_COMPACT_DATABASE);
                                    break;
                                case nameof(CacheType.BROWSER_INTERNET_CACHE): 
                                    AddCacheFolder(Path.Combine(chromeDefault, "Cache"), CacheType.BROWSER_INTERNET_CACHE);
                                    AddCacheFolder(Path.Combine(chromeDefault, "File System"), CacheType.BROWSER_INTERNET_CACHE);
                                    AddCacheFolder(Path.Combine(chromeDefault, "GPUCache"), CacheType.BROWSER_INTERNET_CACHE);
                                    AddCacheFolder(Path.Combine(chromeDefault, "Media Cache"), CacheType.BROWSER_INTERNET_CACHE);
                                    AddCacheFolder(Path.Combine(chromeDefault, "Service Worker"), CacheType.BROWSER_INTERNET_CACHE);
                                    break;
                                case nameof(CacheType.BROWSER_SESSION): 
                                    AddCacheFolder(Path.Combine(chromeDefault, "Session Storage"), CacheType.BROWSER_SESSION);
                                    AddCacheFolder(Path.Combine(chromeDefault, "Sessions"), CacheType.BROWSER_SESSION);
                                    AddCacheFolder(Path.Combine(chromeDefault, "Extension State"), CacheType.BROWSER_SESSION);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // This check is separate from the Default one, so crash reports and shader
                        // caches under User Data are still passed on when the Default profile is
                        // missing.
                        if (Directory.Exists(chromeUserData) && type == nameof(CacheType.BROWSER_INTERNET_CACHE))
                        {
                            AddCacheFolder(Path.Combine(chromeUserData, @"Crashpad\reports"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(chromeUserData, "GrShaderCache"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(chromeUserData, "ShaderCache"), CacheType.BROWSER_INTERNET_CACHE);
                        }
                    });
                }
                catch (Exception ex)
                {
                    // The exception's full text is logged, and the method still returns
                    // CleanFolders as it stood at the failure.
                    this.LogError(string.Format("[ReloadCacheFolders] Can't get Chrome Cache Path.{0}", ex));
                }
            }
            return CleanFolders;
        }
    }
}
