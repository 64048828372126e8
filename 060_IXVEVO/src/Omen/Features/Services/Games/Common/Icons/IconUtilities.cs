/*
 * Looks up and loads app icons that were cached on disk, and fills the local icon cache for a list
 * of apps. GetIcon asks GetCachedIconPathByAppId for a path in either the local or the remote
 * cache folder, then reads that file into a BitmapImage. An empty path string means no icon was
 * found, and GetIcon returns null in that case. PrepareIcons hands each app to Win32App or UWPApp,
 * which do the actual saving. RemoveFolder is a separate helper that deletes a whole directory
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Features.Services.Games.Common.Icons
{
    public static class IconUtilities
    {
        /// <summary>
        /// One store instance shared by every method here; it only supplies the local and remote
        /// cache folder paths.
        /// </summary>
        private static readonly OCCCommonStore _dataStore = new OCCCommonStore();

        /// <summary>
        /// Get icon
        /// </summary>
        /// <param name="appId">ID</param>
        /// <returns>Returns icon</returns>
        public static BitmapImage GetIcon(string appId, bool isLocal, bool isUIThread = false)
        {
            // The result is null when appId is empty, when no cached file exists, or when reading
            // the file throws; a thrown error is logged and not rethrown.
            if (string.IsNullOrEmpty(appId)) { return null; }
            
            BitmapImage iconBitmapImage = null;

            var filePath = GetCachedIconPathByAppId(appId, isLocal);

            // The path lookup returns an empty string for "not found", so the length test is what
            // skips loading.
            if (filePath.Length > 0)
            {
                try
                {
                    // Creating a stream instead of converting it directly to Bitmap Image from URIsource to prevent file lock
                    using (var fileStream = File.OpenRead(filePath))
                    {
                        iconBitmapImage = new BitmapImage();
                        iconBitmapImage.BeginInit();
                        iconBitmapImage.StreamSource = fileStream;
                        // OnLoad makes EndInit decode the whole image at once. The bitmap
                        // therefore stays usable after the using block disposes the stream, and
                        // the file is not held open.
                        iconBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        iconBitmapImage.EndInit();
                    }

                    // Freeze makes the image read-only so it can be handed to a thread other than
                    // the one that built it. A caller that says it is already on the UI thread
                    // gets an unfrozen image.
                    if (!isUIThread)
                    {
                        //Brings object to thread
                        iconBitmapImage.Freeze();
                        iconBitmapImage.StreamSource?.Close();
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"IconUtilities.GetIcon(appId); {e.Message} :  {appId}");
                }
            }
            return iconBitmapImage;
        }

        /// <summary>
        /// Get cached icon path
        /// </summary>
        /// <param name="appId">ID</param>
        /// <returns>Return icon path</returns>
        public static string GetCachedIconPathByAppId(string appId, bool isLocal)
        {
            // Null or empty ids give the same empty-string "not found" value that GetIcon tests
            // for.
            if (string.IsNullOrEmpty(appId))
            {
                return string.Empty;
            }

            // isLocal picks the folder. For example, id "2278" with isLocal true starts as
            // LocalIconCachePath\2278, with no extension yet.
            var folder = isLocal ? _dataStore.LocalIconCachePath : _dataStore.RemoteIconCachePath;

            // NOTE: File looks like "2278.png".
            var cachedIconPath = Path.Combine(folder, $"{appId}");
            //for some reason, we are saving as icon / png /bmp .. have to check which file exists
            try
            {
                // The pattern "2278.*" matches any extension, and the first match decides it: if
                // 2278.ico is found, the path becomes folder\2278.ico. With no match the path
                // keeps no extension, and File.Exists decides. A missing folder makes GetFiles
                // throw, which is logged and gives an empty string.
                var existingfiles = Directory.GetFiles(folder, $"{appId}.*");
                if (existingfiles.Length > 0)
                {
                    var existingExtension = Path.GetExtension(existingfiles[0]);
                    cachedIconPath += existingExtension;
                }

                if (File.Exists(cachedIconPath))
                {
                    return cachedIconPath;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"IconUtilities.GetCachedIconPathByAppId(appId), exception looking for file; {e.Message}");
            }

            return String.Empty;
        }
        
        /// <summary>
        /// This keeps the iconpaths relative.  We should solve the issue without this however
        /// </summary>
        /// <param name="appList"></param>
        public static void PrepareIcons(List<Common.GameList.App> appList)
        {
            "PrepareIcons".LogTrace(string.Empty, nameof(PrepareIcons));
            foreach (var app in appList)
            {
                // The try sits inside the loop, so an app that fails is logged and the remaining
                // apps are still processed.
                try
                {
                    // Only win32 nodes go to Win32App; every other NodeType value is treated as a
                    // UWP app.
                    if (app.NodeType == Core.Model.AppIndexer.Models.NodeType.win32)
                    {
                        var win32App = new Win32App(app);
                        win32App.SaveIcon();
                    }
                    else
                    {
                        var uwpApp = new UWPApp(app);
                        uwpApp.SaveIcon();
                    }
                }
                catch (Exception e)
                {
                    "PrepareIcons".LogException(e, string.Empty, nameof(PrepareIcons));
                }
            }
        }

        /// <summary>
        /// Deletes bottom-up. It removes the files, then each subdirectory recursively, then the
        /// now-empty directory, because Directory.Delete without the recursive flag fails on a
        /// non-empty folder. A missing path returns quietly. Nothing is caught here, so an error
        /// leaves the tree partly deleted.
        /// </summary>
        public static void RemoveFolder(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                return;

            var files = Directory.GetFiles(directoryPath);
            foreach (var file in files)
                File.Delete(file);

            if (Directory.GetDirectories(directoryPath).Length > 0)
            {
                var subDirs = Directory.GetDirectories(directoryPath);
                foreach (var subDir in subDirs)
                    RemoveFolder(subDir);
            }

            Directory.Delete(directoryPath);
          }
    }
}
