/*
 * Gathers Windows temp, cache, log and download folders into one cleanable item that is always
 * counted as installed. The constructor takes an optional list of CacheType names.
 * ReloadCacheFolders maps each name it knows to one or more fixed system folders and records them
 * in CleanFolders, and CleanAsync later empties those that exist. The Downloads folder comes from
 * the shell known-folder API, with the profile's Downloads subfolder as fallback.
 * ReloadCacheFolders must run before CleanAsync, which works only from the folders recorded.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading.Tasks;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    public class TempFile : CleanObject
    {
        /// <summary>
        /// Names of the CacheType values to collect; null means every value, and the full list is
        /// filled in on the first ReloadCacheFolders call.
        /// </summary>
        private List<string> _cacheFilter;
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid id, int flags, IntPtr token, out IntPtr path);
        /// <summary>
        /// Known-folder id for the user's Downloads folder, passed to SHGetKnownFolderPath.
        /// </summary>
        private static Guid FolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        /// <summary>
        /// Returns the shell's Downloads path, or an empty string when the call throws. The native
        /// buffer is released in finally, and freeing a zero pointer does nothing.
        /// </summary>
        public static string GetDownloadsPath()
        {
            IntPtr pathPtr = IntPtr.Zero;
            try
            {
                SHGetKnownFolderPath(FolderDownloads, 0, IntPtr.Zero, out pathPtr);
                // The string is copied out before finally frees the native buffer, so the returned
                // value stays valid.
                return Marshal.PtrToStringUni(pathPtr);
            }
            catch (Exception ex)
            {
                ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error("Temp Files - GetDownloadsPath exception " + ex.Message);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pathPtr);
            }
            return string.Empty;
        }

        /// <summary>
        /// Passing null, or leaving the argument out, selects every CacheType name.
        /// </summary>
        public TempFile(List<String> cacheFilter = null)
        {
            Info.IsInstall = true;
            Info.DisplayName = "Temp File";
            Info.Publisher = "N/A";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.System_WindowsTempFiles.ToString();
            _cacheFilter = cacheFilter;
        }

        public override bool CheckInstall()
        {
            return Info.IsInstall;
        }

        public override async void CleanAsync()
        {
            await Task.Run(() =>
            {
                // The keys are copied to an array, so the loop works on a snapshot of CleanFolders
                // taken when the task runs.
                string[] paths = CleanFolders.Keys.ToArray();
                foreach (string dir in paths)
                {
                    if (System.IO.Directory.Exists(dir))
                    {
                        // Each existing folder goes to the shared emptying helper. Missing folders
                        // are skipped, so one absent path does not stop the rest.
                        FileOperationUtility.EmptyDirectoryByAccessDate(new System.IO.DirectoryInfo(dir), false);
                    }
                }
            });
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>();
            // The default list is stored in the field, so later calls reuse the full name list
            // instead of rebuilding it.
            if (_cacheFilter == null)
                _cacheFilter = Enum.GetNames(typeof(CacheType)).ToList();

            try
            {
                // Names that match no case below are ignored, so filter entries such as
                // DOWNLOAD_CACHE add nothing here.
                foreach (string value in _cacheFilter)
                {
                    switch (value)
                    {
                        case "WINDOWS_SYSTEM_TEMP":
                        {
                            // Both the per-user temp folder and the Windows temp folder are
                            // recorded under the same cache type.
                            string tmpPath1 = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
                            AddCacheFolder(tmpPath1, CacheType.WINDOWS_SYSTEM_TEMP);

                            string tmpPath2 = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Temp");
                            AddCacheFolder(tmpPath2, CacheType.WINDOWS_SYSTEM_TEMP);
                        }
                        break;
                        case "WINDOWS_INSTALLER_TEMP":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Package cache");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_INSTALLER_TEMP);
                        }
                        break;
                        case "WINDOWS_DEFAULT_DOWNLOAD_FOLDER":
                        {
                            string tmpPath = GetDownloadsPath();
                            // An empty result from the shell lookup falls back to the profile's
                            // Downloads subfolder; a profile at C:\Users\a gives
                            // C:\Users\a\Downloads.
                            if (tmpPath == string.Empty)
                                tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

                            AddCacheFolder(tmpPath, CacheType.WINDOWS_DEFAULT_DOWNLOAD_FOLDER);
                        }
                        break;
                        case "DOWNLOAD_INSTALLER":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"SoftwareDistribution\Download");
                            AddCacheFolder(tmpPath, CacheType.DOWNLOAD_INSTALLER);
                        }
                        break;
                        case "WINDOWS_RECENT_FILES":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Windows\Recent");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_RECENT_FILES);
                        }
                        break;
                        case "WINDOWS_ERROR_REPORT":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Microsoft\Windows\WER");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_ERROR_REPORT);
                        }
                        break;
                        case "WINDOWS_SYSTEM_LOGS":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"LOGS");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_LOGS);
                        }
                        break;
                        case "WINDOWS_SYSTEM_CACHES":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft\Windows\Notifications\wpnidm");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_CACHES);

                            tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft\TokenBroker\Cache");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_CACHES);

                        }
                        break;
                        case "WINDOWS_SYSTEM_LOCAL_SERVICE":
                        {
                            // All three service-profile folders are built from the Windows
                            // directory, so with it at C:\Windows the last one is
                            // C:\Windows\ServiceProfiles\NetworkService\AppData\Local\Temp.
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"SysWOW64\config\systemprofile\AppData\LocalLow\Microsoft\CryptnetUrlCache\Content");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_LOCAL_SERVICE);

                            tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"System32\config\systemprofile\AppData\LocalLow\Microsoft\CryptnetUrlCache");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_LOCAL_SERVICE);

                            tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"ServiceProfiles\NetworkService\AppData\Local\Temp");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_LOCAL_SERVICE);
                        }
                        break;
                        case "WINDOWS_SYSTEM_EXPIRED_FILES":
                        {
                            string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\HTML HELP");
                            AddCacheFolder(tmpPath, CacheType.WINDOWS_SYSTEM_EXPIRED_FILES);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // One failing folder lookup ends the whole loop, and folders added before it stay
                // in the returned map.
                this.LogError($"Temp Files - [ReloadCacheFolders] Can't get Cache Path.{ex}");
            }

            return CleanFolders;
        }


    }
}
