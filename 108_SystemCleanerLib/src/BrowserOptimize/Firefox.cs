/*
 * Describes Mozilla Firefox for the browser cleaner and locates its cache through the profile
 * files. ReloadCacheFolders is gated on the Info.IsInstall flag that CheckInstall sets. It reads
 * the first profile's path from profiles.ini through GetPrivateProfileString, then scans that
 * profile's prefs.js for a custom disk cache directory. If none is found, it uses the profile's
 * folder under local application data instead. Internet cache folders under that base are passed
 * to AddCacheFolder, the base is kept in a field between calls, and any failure is logged while
 * the collected CleanFolders is still returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;

namespace SystemCleanerLib.BrowserOptimize
{
    public class Firefox : Browser
    {
        private readonly List<string> junkFiles_Default = new List<string>()
        {
            "formhistory.sqlite", // Autocomplete form results
            "sessionCheckpoints.json" // Restore session
        };

        /// <summary>
        /// Holds the cache base from the latest ReloadCacheFolders. Each run that gets past reading
        /// prefs.js overwrites it, either with the value found there or with the fallback.
        /// </summary>
        string firefoxBaseLocation = string.Empty;


        /// <summary>
        /// Win32 INI reader with Unicode strings; the value is written into retVal, up to size
        /// characters including the terminating null.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public Firefox() : base(null)
        {
            Info.DisplayName = "Mozilla Firefox";
            Info.Publisher = "Mozilla";
            Info.CategoryName = SystemCleanup2.Browser_Firefox.ToString();

            // Only history and session file names are mapped; cookies and internet cache have no
            // file entries here.
            junkFiles_Dictionary = new Dictionary<string, List<string>>() {
                { CacheType.BROWSER_HISTORY.ToString(),         new List<string>(){  "formhistory.sqlite" } },
                { CacheType.BROWSER_SESSION.ToString(),         new List<string>(){ "sessionCheckpoints.json" } },
            };
        }

        public override bool CheckInstall()
        {
            FileOperationUtility.CheckAppInstalled(Info);
            return Info.IsInstall;
        }

        /// <summary>
        /// Reload Cache Path for the Firefox.
        /// </summary>
        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>() { };

            if (Info.IsInstall)
            {
                // profiles.ini sits in the roaming application data folder; without it, no folders
                // are collected.
                string ff_ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\profiles.ini");
                if (File.Exists(ff_ini))
                {
                    try
                    {
                        /* Firefox variables */
                        StringBuilder sb = new StringBuilder(255);
                        GetPrivateProfileString("Profile0", "Path", null, sb, 255, ff_ini);   // "Profile0" sometimes is not the correct section of the profile.ini file but it works fine for most cases such as one profile only.

                        // The INI value is joined as plain text between the roaming
                        // Mozilla\Firefox folder and prefs.js, so it is treated as a path relative
                        // to that folder.
                        string ff_prefjavascript = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\" + sb.ToString() + @"\prefs.js");

                        bool gotBaseLocation = false;
                        // If prefs.js is missing, the reader throws and control goes to the catch
                        // below with no folders added.
                        using (StreamReader reader = new StreamReader(ff_prefjavascript))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                // Example: for the line
                                // user_pref("browser.cache.disk.parent_directory", "D:\\Cache");
                                // the text after the first comma is  "D:\\Cache"); and dropping
                                // the last two characters leaves  "D:\\Cache". Trimming spaces and
                                // quotes then gives D:\\Cache, and collapsing the doubled
                                // backslashes gives D:\Cache.
                                if (line.IndexOf("browser.cache.disk.parent_directory", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    string s = line.Substring(line.IndexOf(",") + 1);
                                    // Count() is the string's length through LINQ, so this removes
                                    // the last two characters, the closing parenthesis and
                                    // semicolon of the user_pref form.
                                    s = s.Substring(0, s.Count() - 2);
                                    s = s.Trim().Trim('"').Replace(@"\\", @"\");
                                    firefoxBaseLocation = s;

                                    gotBaseLocation = true;
                                    break;
                                }
                            }
                        }

                        // Falls back to the profile folder under local rather than roaming
                        // application data; cacheDefault is set only on this path.
                        if (firefoxBaseLocation == string.Empty || !gotBaseLocation)
                        {
                            firefoxBaseLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Mozilla\Firefox\" + sb.ToString());
                            cacheDefault = firefoxBaseLocation;
                        }

                        // _cacheType is used as it is here, and only the internet cache name adds
                        // the five folders below under the base location.
                        _cacheType.ForEach(type =>
                        {
                            if (type == nameof(CacheType.BROWSER_INTERNET_CACHE))
                            {
                                AddCacheFolder(Path.Combine(firefoxBaseLocation, "Cache2"), CacheType.BROWSER_INTERNET_CACHE);
                                AddCacheFolder(Path.Combine(firefoxBaseLocation, "Cache"), CacheType.BROWSER_INTERNET_CACHE);
                                AddCacheFolder(Path.Combine(firefoxBaseLocation, "jumpListCache"), CacheType.BROWSER_INTERNET_CACHE);
                                AddCacheFolder(Path.Combine(firefoxBaseLocation, "thumbnails"), CacheType.BROWSER_INTERNET_CACHE);
                                AddCacheFolder(Path.Combine(firefoxBaseLocation, "startupCache"), CacheType.BROWSER_INTERNET_CACHE);
                            }
                        });

                    }
                    catch (Exception ex)
                    {
                        this.LogError("[ReloadCacheFolders] Can't get Firefox Cache Path. " + ex.Message);
                    }
                }
            }

            return CleanFolders;
        }
    }
}
