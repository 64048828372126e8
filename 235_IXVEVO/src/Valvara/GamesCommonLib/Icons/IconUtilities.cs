using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;


namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    /// <summary>
    /// Methods used for extracting and uploading new icons
    /// </summary>
    public static class IconUtilities
    {
        /// <summary>
        /// One shared store read once at type load; both cached folder paths below are fixed from
        /// it for the process lifetime.
        /// </summary>
        private static readonly OCCCommonStore _dataStore = new OCCCommonStore();
        private static readonly string _remoteIconFolder = _dataStore.RemoteIconCachePath;
        private static readonly string _localIconFolder = _dataStore.LocalIconCachePath;
        /// <summary>
        /// An event for users to subscribe; called when icons are done uploading
        /// </summary>
        public static event EventHandler<IconUploadedEventArgs> IconUploaded;

        /// <summary>
        /// Takes a list of icon filenames from the local icon folder and uploads any file that isn't on the cloud
        /// </summary>
        /// <returns>True if successful, false if not</returns>
        public static async Task<bool> UploadIconsAsync()
        {
            OMENEventSource.Log.Info("UploadIconsAsync()");
            // Every file in the local folder is offered; the comparison against the cloud list
            // happens in the overload.
            return await UploadIconsAsync(GetCachedIcons(_localIconFolder));
        }

        /// <summary>
        /// Takes a list of icon paths and filenames and uploads any that aren't on the cloud
        /// </summary>
        /// <param name="localIconsToSend">The filenames of the icons to upload</param>
        /// <returns>True if successful, false if not</returns>
        public static async Task<bool> UploadIconsAsync(List<string> localIconsToSend)
        {
            var remoteIcons = await Api.CloudAPI.GetIconsList();
            // Cloud names are matched against local file names only, so both sides must use the
            // same bare file name with extension.
            List<string> iconsToSend = GetNewIconsForUpload(remoteIcons, localIconsToSend);
            if (await Api.CloudAPI.UploadFilesToServer(iconsToSend))
            {
                OMENEventSource.Log.Info("finished uploading");
                // The event args carry the full local list, not just the files actually sent, and
                // the sender is a fresh object rather than a real source.
                IconUploaded?.Invoke(new object(), new IconUploadedEventArgs() { _iconsUploaded = localIconsToSend });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads an icon from the local or remote store
        /// </summary>
        /// <param name="appId">The appId of the icon you're looking for</param>
        /// <param name="isLocal">Whether the local or remote folder should be used</param>
        /// <param name="isUIThread">Whether you're calling from a UI element. Prevents a freeze error and some localization errors</param>
        public static BitmapImage GetIcon(string appId, bool isLocal, bool isUIThread = false)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return null;
            }

            BitmapImage iconImage = null;
            string iconPath = GetCachedIconPathByAppId(appId, isLocal);


            // An empty path means no cached file was found, and null is returned.
            if (iconPath.Length > 0)
            {
                try
                {
                    using (var stream = File.OpenRead(iconPath))
                    {
                        iconImage = new BitmapImage();
                        iconImage.BeginInit();
                        iconImage.StreamSource = stream;
                        // OnLoad reads the whole image during EndInit, so the stream can be closed
                        // by the using block without losing pixels.
                        iconImage.CacheOption = BitmapCacheOption.OnLoad;
                        iconImage.EndInit();
                    }

                    if (!isUIThread)
                    {
                        // A frozen image can be handed across threads; UI callers skip this so the
                        // image stays tied to their thread.
                        iconImage.Freeze();
                        using (iconImage.StreamSource)
                        {
                            // close the stream
                        }
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("IconUtilities.GetIcon(appId); " + e.Message + " :  " + appId);
                }
            }

            return iconImage;
        }

        /// <summary>
        /// Finds a cached icon based on the app's ID
        /// </summary>
        /// <param name="appId">A given app's ID - the ID is generated in data abstraction from the app's name</param>
        /// <param name="isLocal">Whether to look in the remote or local folder</param>
        /// <returns>The full path and filename of the requested icon</returns>
        public static string GetCachedIconPathByAppId(string appId, bool isLocal)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return string.Empty;
            }

            string iconFolder;
            if (isLocal)
            {
                iconFolder = _dataStore.LocalIconCachePath;
            }
            else
            {
                iconFolder = _dataStore.RemoteIconCachePath;
            }

            // Starts as folder plus bare ID; if no file matches the pattern, the extensionless
            // path is checked and usually fails.
            string iconPath = Path.Combine(iconFolder, appId);
            try
            {
                // When several files share the ID with different extensions, the first one the
                // file system returns wins.
                string[] iconFileArr = Directory.GetFiles(iconFolder, appId + ".*");
                if (iconFileArr.Length > 0)
                {
                    var ext = Path.GetExtension(iconFileArr[0]);
                    iconPath += ext;
                }

                if (File.Exists(iconPath))
                {
                    return iconPath;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("IconUtilities.GetCachedIconPathByAppId(appId), exception looking for file; " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Loops through a list of icons and calls a URI to download them
        /// </summary>
        /// <param name="iconIds">A list of icons to download</param>
        /// <returns>True when it's finished</returns>
        public static async Task<bool> DownloadIcons(List<string> iconIds)
        {
            var authProvider = new OCCAuthProvider();

            // Downloads run one after another; an exception from any call ends the loop and
            // propagates.
            foreach (string icon in iconIds)
            {
                await Api.CloudAPI.GetIcon(authProvider, authProvider.UserId, icon);
            }

            return true;
        }

        /// <summary>
        /// Gets a list of icon paths and filenames in the local icon store
        /// </summary>
        /// <param name="iconPath">The path to the local icon store, since the remote store is deleted when the OSS is closed</param>
        /// <returns>A list of absolute file paths</returns>
        public static List<string> GetCachedIcons(string iconPath)
        {
            // Throws if the folder does not exist; subfolders are not included.
            return new List<string>(Directory.GetFiles(iconPath));
        }

        /// <summary>
        /// If you're using the manual scan to create a list of applications, you should also call this to extract and preparethe .png icons.
        /// </summary>
        public static async Task PrepareIconsAsync(List<GameList.App> appList)
        {
            OMENEventSource.Log.Info("PrepareIconsAsync()");
            foreach (var app in appList)
            {
                try
                {
                    if (app.NodeType == Core.Model.AppIndexer.Models.NodeType.win32)
                    {
                        var win32App = new Win32App(app);
                        await win32App.SaveIconAsync();
                    }
                    else
                    {
                        var uwpApp = new UWPApp(app);
                        await uwpApp.SaveIconAsync();
                    }
                }
                catch
                {
                    OMENEventSource.Log.Error("Getting an icon failed; moving on to the next");
                }
            }
        }

        internal static List<string> GetNewIconsForUpload(List<string> remoteIcons, List<string> localIcons)
        {
            // Keys are file names after the last backslash; two local paths with the same file
            // name make ToDictionary throw.
            Dictionary<string, string> iconFiles = localIcons.ToDictionary(x => x.Substring(x.LastIndexOf("\\") + 1), x => x);
            var iconsToSend = new List<string>(iconFiles.Keys);
            // Except also drops duplicate names; the remaining names are mapped back to their full
            // local paths below.
            iconsToSend = iconsToSend.Except(remoteIcons).ToList();
            for (int i = 0; i < iconsToSend.Count; i++)
            {
                iconsToSend[i] = iconFiles[iconsToSend[i]];
            }
            return iconsToSend;
        }

        /// <summary>
        /// Takes the name of an icon and deletes it
        /// </summary>
        /// <param name="fileName">The name of the icon, with extension</param>
        public static async Task ResetIcon(string fileName)
        {
            await Api.CloudAPI.DeleteIconFromServer(fileName);
        }

        /// <summary>
        /// Takes a path to a folder and deletes it and all subfolders from disk
        /// </summary>
        /// <param name="directoryPath">The path we want to delete
        /// </param>
        public static void RemoveFolder(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                return;
            }

            // Files go first because Directory.Delete without recursion fails on a non-empty
            // folder.
            var files = Directory.GetFiles(directoryPath);
            foreach (var file in files)
            {
                File.Delete(file);
            }

            if (Directory.GetDirectories(directoryPath).Length > 0)
            {
                var directories = Directory.GetDirectories(directoryPath);
                foreach (var folder in directories)
                {
                    RemoveFolder(folder);
                }
            }

            // Runs after all children are removed; a locked file makes an earlier delete throw and
            // leaves the tree partly removed.
            Directory.Delete(directoryPath);
        }

        /// <summary>
        /// Removes the remote icons whenever the OSS closes, rather than waiting for OCC to do it
        /// </summary>
        public static void ClearRemoteIcons()
        {
            RemoveFolder(_dataStore.RemoteIconCachePath);
        }
    }
}
