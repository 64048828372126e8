/*
 * Describes the Chromium-based Microsoft Edge for the browser cleaner, using the same profile
 * layout as Chrome but under Microsoft\Edge in local application data. The constructor fills Info
 * and maps CacheType names to profile file names. CheckInstall sets Info.IsInstall through a
 * display-name match, and ReloadCacheFolders gathers folders only when that flag is set. Gathering
 * is split into two helpers, one for the Default profile and one for User Data, and both read the
 * shared _cacheType list, which ReloadCacheFolders fills first when it is null. Errors are logged,
 * and the collected CleanFolders is returned.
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
    public class EdgeChromium : Browser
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
        /// Fixed at construction from the current user's local application data; only the Default
        /// profile is covered.
        /// </summary>
        private readonly string edgeUserData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft\Edge\User Data");
        private readonly string edgeDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft\Edge\User Data\Default");

        /// <summary>
        /// Passes null to the base constructor, so unlike Chrome this class takes no caller-chosen
        /// list of cache types.
        /// </summary>
        public EdgeChromium() : base(null)
        {
            Info.DisplayName = "Microsoft Edge";
            Info.Publisher = "Microsoft";
            // Shares the Browser_Edge category name with MicrosoftEdge.
            Info.CategoryName = SystemCleanup2.Browser_Edge.ToString();

            cacheDefault = edgeDefault;
            // Keys are CacheType names as text, matching the nameof strings in the helpers.
            // Cookies, saved passwords and history appear only here, as file names.
            junkFiles_Dictionary = new Dictionary<string, List<string>>() {
                { CacheType.BROWSER_COOKIES.ToString(),         new List<string>(){ "Cookies", "Cookies-journal" } },
                { CacheType.BROWSER_SAVED_PASSWORD.ToString(),  new List<string>(){ "Login Data", "Login Data-journal" } },
                { CacheType.BROWSER_HISTORY.ToString(),         new List<string>(){ "History", "History-journal", "Visited Links"} },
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
            // Uses the display-name matching variant of the install check, after which
            // Info.IsInstall is read.
            FileOperationUtility.CheckAppInstalled_MatchDisplayName(Info);
            return Info.IsInstall;
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            // Recreated on each call, so an uninstalled Edge yields an empty dictionary.
            CleanFolders = new Dictionary<string, string>() { };

            if (Info.IsInstall)
            {
                try
                {
                    if (_cacheType == null)
                    {
                        // This must run before the helpers, because they call ForEach on
                        // _cacheType directly.
                        _cacheType = Enum.GetNames(typeof(CacheType)).ToList<string>();
                    }
                    // Default profile folders are added before the User Data ones; each helper
                    // checks its own directory.
                    ReloadCacheEdgeDefault();
                    ReloadCacheEdgeUserData();
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, and whatever was added before the
                    // failure is still returned.
                    this.LogError("[ReloadCacheFolders] Can't get Edge Cache Path. " + ex.Message);
                }
            }
            return CleanFolders;
        }

        private void ReloadCacheEdgeUserData()
        {
            // Checked once before the loop, so a missing User Data folder skips every type name.
            if (Directory.Exists(edgeUserData))
            {
                _cacheType.ForEach(type =>
                {
                    // Only the internet cache name adds folders here. If that name occurs twice in
                    // _cacheType, the same three paths are passed to AddCacheFolder twice.
                    if (type == nameof(CacheType.BROWSER_INTERNET_CACHE))
                    {
                        AddCacheFolder(Path.Combine(edgeUserData, @"Crashpad\reports"), CacheType.BROWSER_INTERNET_CACHE);
                        AddCacheFolder(Path.Combine(edgeUserData, "GrShaderCache"), CacheType.BROWSER_INTERNET_CACHE);
                        AddCacheFolder(Path.Combine(edgeUserData, "ShaderCache"), CacheType.BROWSER_INTERNET_CACHE);
                    }
                });
            }
        }

        /// <summary>
        /// Runs before ReloadCacheEdgeUserData and requires _cacheType to be non-null.
        /// </summary>
        private void ReloadCacheEdgeDefault()
        {
            if (Directory.Exists(edgeDefault))
            {
                _cacheType.ForEach(type =>
                {
                    // There is no default branch, so any other name adds nothing. For example,
                    // BROWSER_COOKIES has no folders here and appears only as file names in
                    // junkFiles_Dictionary.
                    switch (type)
                    {
                        case nameof(CacheType.BROWSER_COMPACT_DATABASE):
                            AddCacheFolder(Path.Combine(edgeDefault, "IndexedDB"), CacheType.BROWSER_COMPACT_DATABASE);
                            break;
                        case nameof(CacheType.BROWSER_INTERNET_CACHE):
                            AddCacheFolder(Path.Combine(edgeDefault, "Cache"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(edgeDefault, "File System"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(edgeDefault, "GPUCache"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(edgeDefault, "Media Cache"), CacheType.BROWSER_INTERNET_CACHE);
                            AddCacheFolder(Path.Combine(edgeDefault, "Service Worker"), CacheType.BROWSER_INTERNET_CACHE);
                            break;
                        case nameof(CacheType.BROWSER_SESSION):
                            AddCacheFolder(Path.Combine(edgeDefault, "Session Storage"), CacheType.BROWSER_SESSION);
                            AddCacheFolder(Path.Combine(edgeDefault, "Sessions"), CacheType.BROWSER_SESSION);
                            AddCacheFolder(Path.Combine(edgeDefault, "Extension State"), CacheType.BROWSER_SESSION);
                            break;
                    }
                });
            }
        }
    }
}
