/*
 * Describes Internet Explorer for the browser cleaner, reading its cache location from the current
 * user's shell folder settings. CheckInstall reports it as installed without checking, and
 * ReloadCacheFolders does not consult Info.IsInstall. For each requested cache type name, it
 * passes the internet cache folder, two DOMStore folders for cookies, or the recovery folder for
 * history to AddCacheFolder. It also points cacheDefault at the inetcookies folder. Errors are
 * logged, and CleanFolders is returned.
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
    public class IE : Browser
    {
        public IE() : base(null)
        {
            Info.DisplayName = "Internet Explore";
            Info.Publisher = "Microsoft";
            Info.CategoryName = SystemCleanup2.Browser_IE.ToString();

            // Only cookies get file names; the other categories are handled through folders in
            // ReloadCacheFolders.
            junkFiles_Dictionary = new Dictionary<string, List<string>>() {
                { CacheType.BROWSER_COOKIES.ToString(),         new List<string>(){ ".cookie", "deprecated.cookie" } },
            };
        }

        public override bool CheckInstall()
        {
            Info.IsInstall = true;
            // DisplayIcon is a fixed path under Program Files (x86), and the file's existence is
            // not checked.
            Info.DisplayIcon = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Internet Explorer", "iexplore.exe");
            return true;
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            string str_IECachePath;
            CleanFolders = new Dictionary<string, string>() { };

            try
            {
                // User Shell Folders holds the per-user shell paths; the using block disposes the
                // key when the work is done.
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\User Shell Folders"))
                {
                    string regPath = "Cache";
                    // GetValue with no options expands environment variables in REG_EXPAND_SZ
                    // values, giving an absolute path. The as cast yields null for a value that is
                    // not a string.
                    str_IECachePath = rk.GetValue(regPath) as string;

                    // An empty registry value falls back to INetCache under the user profile.
                    if (str_IECachePath == string.Empty)
                    {
                        str_IECachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Microsoft\Windows\INetCache");
                    }
                    // Set regardless of which cache types were requested.
                    cacheDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Microsoft\Windows\inetcookies");

                    _cacheType.ForEach(type =>
                    {
                        switch (type)
                        {
                            case nameof(CacheType.BROWSER_INTERNET_CACHE):
                                AddCacheFolder(str_IECachePath, CacheType.BROWSER_INTERNET_CACHE);
                                break;
                            case nameof(CacheType.BROWSER_COOKIES):
                                // Keeps a BROWSER_COOKIES entry in junkFiles_Dictionary before the
                                // DOMStore folders are added, creating an empty list if the entry
                                // was removed after construction.
                                if (!junkFiles_Dictionary.ContainsKey(nameof(CacheType.BROWSER_COOKIES)))
                                {
                                    junkFiles_Dictionary.Add(nameof(CacheType.BROWSER_COOKIES), new List<string>());
                                }
                                AddCacheFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\LocalLow\Microsoft\Internet Explorer\DOMStore"), CacheType.BROWSER_COOKIES);
                                AddCacheFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Microsoft\Internet Explorer\DOMStore"), CacheType.BROWSER_COOKIES);
                                break;
                            case nameof(CacheType.BROWSER_HISTORY):
                                AddCacheFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Local\Microsoft\Internet Explorer\Recovery\Last Active"), CacheType.BROWSER_HISTORY);
                                break;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                this.LogError("[ReloadCacheFolders] Can't get IE Cache Path. " + ex.Message);
            }
            return CleanFolders;
        }
    }
}
