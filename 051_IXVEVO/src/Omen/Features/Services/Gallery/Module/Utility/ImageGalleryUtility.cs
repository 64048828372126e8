using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using Windows.Storage;
using GalleryRepo = IXVEVO.Omen.Features.Services.Gallery.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// ImageGalleryUtility class to contain utility methods
    /// </summary>
    public class ImageGalleryUtility
    {
        /// <summary>
        /// Image gallery store.
        /// </summary>
        #pragma warning disable CA1416
        public static ImageGalleryStore _imageGalleryStore = new ImageGalleryStore();

        /// <summary>
        /// Variable to support - to navigate to uploadnewwallpaper page when
        /// clicking on upload button in the notification.
        /// </summary>
         public static bool LoadUploadnewWallpaper { get; set; } = false;

        /// <summary>
        /// Check for existing image file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="hash">Hashvalue.</param>
        /// <returns>true/false</returns>
        public static bool CheckExistingImageFile(string filePath, string hash)
        {
            // Returns true only when the path is non-empty, the file exists and CompareFileHash
            // reports a match; any failing step returns false without logging.
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            if (!File.Exists(filePath))
            {
                return false;
            }

            if (!CompareFileHash(hash, filePath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compare file hash.
        /// </summary>
        /// <param name="existingFileHash">Existing file hash.</param>
        /// <param name="filePath">filePath.</param>
        /// <returns>true/false</returns>
        public static bool CompareFileHash(string existingFileHash, string filePath)
        {
            // A file whose extension is not in the supported list never matches, whatever its
            // hash. The comparison with the stored hash is ordinal and case-sensitive against the
            // lowercase hex from GetHash, so a stored hash written in upper case never matches,
            // and an empty computed hash counts as a mismatch.
            if (IsFileTypeSupported(filePath))
            {
                if (File.Exists(filePath))
                {
                    using (FileStream stream = File.OpenRead(SecurityUtil.GetSafeFileName(filePath)))
                    {
                        var hash = GetHash(stream);
                        if (!string.IsNullOrEmpty(hash) && string.Equals(hash, existingFileHash))
                        {
                            stream.Dispose();
                            return true;
                        }

                        stream.Dispose();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get file hash.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <returns>Hash value</returns>
        public static string GetHash(Stream stream)
        {
            // Hashes the stream from its current position to its end with SHA-256 and writes each
            // of the 32 bytes as two lowercase hex digits, giving a 64-character string; the
            // caller keeps ownership of the stream.
            using (SHA256 sha512Hash = SHA256.Create())
            {
                byte[] bytes = sha512Hash.ComputeHash(stream);
                StringBuilder builder = new StringBuilder();

                for (int i = 0; i < bytes.Length; i++)
                {
                    builder.Append(bytes[i].ToString("x2"));
                }

                sha512Hash.Dispose();
                return builder.ToString();
            }
        }

        /// <summary>
        /// Check and get unique file name.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>File path</returns>
        public static string CheckAndGetUniqueFileName(string filePath)
        {
            // A free path is returned exactly as given, with no suffix added.
            if (!File.Exists(filePath))
            {
                return filePath;
            }

            var filePathTemp = filePath;
            // Suffixes -1 through -199 are tried in turn before the extension, so "photo.png"
            // becomes "photo-1.png", then "photo-2.png", and the first name not on disk wins.
            for (uint i = 1; i < 200; i++)
            {
                filePathTemp = Path.Combine(Path.GetDirectoryName(filePath), string.Format("{0}-{1}{2}", Path.GetFileNameWithoutExtension(filePath), i, Path.GetExtension(filePath)));
                if (!File.Exists(filePathTemp))
                {
                    return filePathTemp;
                }
            }

            // When every candidate up to -199 exists, the last one tried, the -199 name, is
            // returned even though it exists.
            return filePathTemp;
        }

        /// <summary>
        /// Convert to wallpaperViewModel.
        /// </summary>
        /// <param name="wallpaper">Wallpaper details.</param>
        /// <param name="isUserLoggedIn">userLoggedIn or not.</param>
        /// <param name="imageCollectionName">collectionName.</param>
        /// <param name="relatedkeywordType">related keyword type.</param>
        /// <param name="searchKeyword">search keyword.</param>
        /// <param name="searchedInCollection">is searched in collection.</param>
        /// <returns>image view model.</returns>
        public static WallpaperViewModel ConvertToWallpaperViewModel(Wallpaper wallpaper, bool isUserLoggedIn, string imageCollectionName = "GLOBAL", RelatedkeywordType relatedkeywordType = RelatedkeywordType.None, string searchKeyword = "", bool searchedInCollection = true)
        {
            // Resolution text is width, " x ", height, e.g. 1920 and 1080 give "1920 x 1080".
            // GlobalHost must be an absolute URI or the Uri constructor throws; it becomes the
            // base that CreateWallpaperModel puts in front of the preview, thumbnail and wallpaper
            // keys.
            StringBuilder builder = new StringBuilder();
            Uri uri = new Uri(wallpaper.GlobalHost);
            builder.Append(wallpaper.Width);
            builder.Append(" x ");
            builder.Append(wallpaper.Height);
            var wallpaperViewModel = CreateWallpaperModel(wallpaper, isUserLoggedIn, imageCollectionName, uri, builder, relatedkeywordType, searchKeyword);
            // SearchedInCollection is set after creation because CreateWallpaperModel takes no
            // such argument; it defaults to true here.
            wallpaperViewModel.SearchedInCollection = searchedInCollection;
            return wallpaperViewModel;
        }

        /// <summary>
        /// Is file type supported.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>true/false</returns>
        public static bool IsFileTypeSupported(string filePath)
        {
            // The extension is taken with its leading dot, e.g. ".PNG", and compared
            // case-insensitively with each '/'-separated entry of the configured format string, so
            // an entry matches only if it is written with the dot.
            FileInfo fileInfo = new FileInfo(filePath);
            string Ext = fileInfo.Extension;
            return new List<string>(ImageGalleryConfig.GetSupportedImageFormats().Split('/')).Any(x => x.Equals(Ext, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Url validation.
        /// </summary>
        /// <param name="wallpaperUrl">wallpaperUrl.</param>
        /// <param name="imageGalleryBaseUrl">baseUrl.</param>
        /// <returns>true/false</returns>
        public static bool UrlValidation(Uri wallpaperUrl, string imageGalleryBaseUrl)
        {
            var baseurl = new StringBuilder("https://");
            baseurl.Append(wallpaperUrl.Host);
            if (baseurl.ToString() != imageGalleryBaseUrl)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get wallpapers.
        /// </summary>
        /// <param name="wallpaper">wallpaper Item.</param>
        /// <param name="isUserLoggedIn">status.</param>
        /// <param name="imageCollectionName">collectionName.</param>
        /// <param name="baseUrl">base url.</param>
        /// <param name="builder">name.</param>
        /// <param name="relatedkeywordType">related keyword type.</param>
        /// <param name="searchKeyword">searchKeyword.</param>
        /// <returns>wallpaper view model.</returns>
        public static WallpaperViewModel CreateWallpaperModel(Wallpaper wallpaper, bool isUserLoggedIn, string imageCollectionName, Uri baseUrl, StringBuilder builder, RelatedkeywordType relatedkeywordType = RelatedkeywordType.None, string searchKeyword = "")
        {
            // Preview, thumbnail and wallpaper URIs are built by joining the base URI text and the
            // key as strings, not by Uri resolution. With a null baseUrl each key alone must be an
            // absolute URI or the Uri constructors throw, and wallpaper.Tags must be non-null for
            // the ObservableCollection copy. The download button always starts enabled.
            WallpaperViewModel wallpaperViewModel = new WallpaperViewModel()
            {
                Wallpaper = wallpaper,
                Author = wallpaper.Author,
                CreatedAt = wallpaper.CreatedAt,
                Section = wallpaper.Section,
                DownloadPath = wallpaper.DownloadPath,
                DownloadPathTemp = wallpaper.DownloadPathTemp,
                Extension = Path.GetExtension(wallpaper.Name),
                ID = wallpaper.ID,
                ImageCollectionId = wallpaper.ImageCollectionId,
                ImageCollectionName = imageCollectionName,
                IsDownloadButtonEnabled = true,
                IsUserLiked = wallpaper.IsUserLiked,
                IsAnonymousUserLiked = wallpaper.IsAnonymousUserLike,
                IsUserClicked = wallpaper.IsUserClicked,
                LikeCount = wallpaper.LikeCount,
                LikeCountTextReader = string.Format(Resources.LikeCountTextReader, wallpaper.Title, wallpaper.LikeCount),
                LikeIconTextReader = string.Format(Resources.LikeIconTextReader, wallpaper.Title),
                Name = wallpaper.Name,
                PreviewKey = new Uri(baseUrl?.ToString() + wallpaper.PreviewKey),
                PreviewUrl = baseUrl?.ToString() + wallpaper.PreviewKey,
                Resolution = builder.ToString(),
                Size = wallpaper.Size,
                ThumbnailFileHash = wallpaper.ThumbnailFileHash,
                ThumbnailUrl = new Uri(baseUrl?.ToString() + wallpaper.ThumbnailUrl).ToString(),
                Title = wallpaper.Title,
                UpdatedAt = wallpaper.UpdatedAt,
                WallpaperFileHash = wallpaper.WallpaperFileHash,
                WallpaperUrl = new Uri(baseUrl?.ToString() + wallpaper.WallpaperUrl),
                Tags = new ObservableCollection<string>(wallpaper.Tags),
                GameNameKey = wallpaper.GameNameKey,
                AvatarName = wallpaper.AvatarName
            };

            // RelatedKeyword records which field matched the search. For Tag, the first tag
            // containing the keyword case-insensitively gets a "#" prefix, e.g. keyword "rac" over
            // tags "Space" and "Racing" gives "#Racing"; when none contains it, FirstOrDefault
            // yields null and the result is "#" alone. A null tag or null keyword makes ToLower
            // throw in this branch.
            switch (relatedkeywordType)
            {
                case RelatedkeywordType.Tag:
                    wallpaperViewModel.RelatedKeyword = "#" + wallpaper.Tags.Where(x => x.ToLower().Contains(searchKeyword.ToLower())).FirstOrDefault();
                    break;
                case RelatedkeywordType.GameName:
                    wallpaperViewModel.RelatedKeyword = wallpaper.GameNameKey;
                    break;
                case RelatedkeywordType.WallpaperTitle:
                    wallpaperViewModel.RelatedKeyword = wallpaper.Title;
                    break;
                // For CollectionName the keyword is shown as typed, not the imageCollectionName
                // passed in.
                case RelatedkeywordType.CollectionName:
                    wallpaperViewModel.RelatedKeyword = searchKeyword;
                    break;
                default:
                    wallpaperViewModel.RelatedKeyword = string.Empty;
                    break;
            }

            return wallpaperViewModel;
        }

        /// <summary>
        /// Remove EXIF metadata.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>FilePath</returns>
        public static string RemoveEXIFmetadata(string filePath)
        {
            // Null or empty input returns "" at once without touching the disk.
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }

            // The cleaned copy gets a fresh GUID name in the temp upload folder with the source's
            // extension, so the source file is never modified and repeated calls do not collide.
            // Nothing here creates that folder.
            string destinationPth = Path.Combine(GetGalleryCacheTempDirPath(), Guid.NewGuid().ToString() + Path.GetExtension(filePath));
            try
            {
                // Property items are removed only from the cloned Bitmap, which the using block
                // disposes once it has been saved.
                using (Bitmap bitmap = (Bitmap)Image.FromFile(filePath).Clone())
                {
                    // Each configured property ID is removed on its own because RemovePropertyItem
                    // throws for an ID the image lacks; such misses are logged with the loop index
                    // i, not the ID itself, and the loop goes on to the next ID.
                    int[] dictionary = ImageGalleryConfig.GetExIfRemovalArray();

                    for (int i = 0; i < dictionary.Length; i++)
                    {
                        try
                        {
                            bitmap.RemovePropertyItem(dictionary[i]);
                        }
                        catch
                        {
                            OMENEventSource.Log.Error(string.Format("Property Not Found at {0}", i));
                        }
                    }

                    bitmap.Save(destinationPth);
                }

                // The saved copy then passes through CompressImageIfNeeded, so the caller receives
                // this path, the path of a re-encoded copy, or "" when the file stays over the
                // size limit.
                return CompressImageIfNeeded(destinationPth);
            }
            catch (Exception exe)
            {
                OMENEventSource.Log.Error("Failed to remove EXIF metadata from image with exception: " + exe.Message);
                // A copy over the destination is only made if a partial output exists. Either way
                // "" is returned, as SaveCroppedImage does on failure, so neither a missing file
                // nor the original with its metadata is handed on as the cleaned image.
                if (File.Exists((destinationPth)))
                {
                    string source = SecurityUtil.GetSafeFileName(filePath);
                    string destination = SecurityUtil.GetSafeFileName(destinationPth);
                    File.Copy(source, destination, true);
                }
                destinationPth = string.Empty;
            }

            return destinationPth;
        }

        /// <summary>
        /// Get image file format.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>Png/Jpeg</returns>
        public static ImageFormat GetImageFileFormat(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // Matching ignores case after lowercasing: .jpg, .jpeg, .jpe and .jfif give JPEG, and
            // every other extension, including .bmp, .gif or none, gives PNG.
            string extension = fileInfo.Extension.ToLower();
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".jpe" || extension == ".jfif")
            {
                return ImageFormat.Jpeg;
            }
            else
            {
                return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Save cropped image.
        /// </summary>
        /// <param name="appdataFilePath">Appdata file path.</param>
        /// <returns>Path</returns>
        public static string SaveCroppedImage(string appdataFilePath)
        {
            string destinationPath;
            try
            {
                // Re-encodes the image with GDI+ into a new GUID-named file in the temp upload
                // folder, taking JPEG or PNG from the source extension via GetImageFileFormat. A
                // load or save failure is logged at Info level and "" is returned, and the source
                // file stays where it is.
                var cropBmp = new Bitmap(appdataFilePath);
                destinationPath = Path.Combine(GetGalleryCacheTempDirPath(), Guid.NewGuid().ToString() + Path.GetExtension(appdataFilePath));
                cropBmp.Save(destinationPath, GetImageFileFormat(destinationPath));
                cropBmp.Dispose();
            }
            catch (Exception exp)
            {
                OMENEventSource.Log.Info("Failed to save cropped image with error message: " + exp.Message);
                destinationPath = string.Empty;
            }

            return destinationPath;
        }

        /// <summary>
        /// Resets action required image Id.
        /// </summary>
        internal static void ResetActionRequiredImageId()
        {
            // Clears the shared ImageGalleryConstants.ActionRequiredImageId so that no image stays
            // marked as needing action.
            ImageGalleryConstants.ActionRequiredImageId = null;
        }

        /// <summary>
        /// Create GalleryUploadData.
        /// </summary>
        /// <param name="wallpaper">Wallpaper.</param>
        /// <param name="wallpapersRepo">wallpaper Repo.</param>
        /// <param name="hostURL">host URL.</param>
        /// <param name="isUserLoggedIn">user login or not.</param>
        /// <param name="wallpapers">Wallpaper item.</param>
        /// <returns>gallery upload data.</returns>
        public static GalleryUploadData CreateGalleryUploadData(WallpaperUploads wallpaper, GalleryRepo.WallpapersRepository wallpapersRepo, Uri hostURL, bool isUserLoggedIn, Wallpaper wallpapers = null)
        {
            // Resolution uses the same "W x H" text as ConvertToWallpaperViewModel.
            StringBuilder builder = new StringBuilder();
            builder.Append(wallpaper.Width);
            builder.Append(" x ");
            builder.Append(wallpaper.Height);

            // The catalogue record is fetched only when the caller passed none; it supplies the
            // like state, and a missing record leaves IsUserLiked false and LikeCount 0.
            if (wallpapers == null)
            {
                wallpapers = GetWallpapers(wallpapersRepo, wallpaper.ID);
            }

            // IsUserLiked is true only when the user is logged in and the record says liked.
            // LikeCount comes from the catalogue record, while the screen-reader text is formatted
            // from the upload's own LikeCount. wallpaper.checksStatus and its _avCheck must be
            // non-null, or this initializer throws.
            GalleryUploadData galleryUploadObj = new GalleryUploadData()
            {
                Author = wallpaper.Author,
                ID = wallpaper.ID,
                Name = wallpaper.Name,
                Title = wallpaper.Title,
                IsUserLiked = isUserLoggedIn && wallpapers != null && wallpapers.IsUserLiked,
                State = wallpaper.State,
                CreatedAt = wallpaper.CreatedAt,
                LikeCount = wallpapers != null ? wallpapers.LikeCount : 0,
                UploadWallpaperTags = wallpaper.Tags,
                GameName = wallpaper.GameName,
                UpdatedAt = wallpaper.UpdatedAt,
                Size = wallpaper.Size,
                Resolution = builder.ToString(),
                IsVirusInfect = wallpaper.checksStatus._avCheck.StatusAvCheck,
                LikeCountTextReader = string.Format(Resources.LikeCountTextReader, wallpaper.Title, wallpaper.LikeCount),
                LikeIconTextReader = string.Format(Resources.LikeIconTextReader, wallpaper.Title)
            };

            // The ordinal, case-sensitive match on "INFECTED" also sets IsAvCheckInfect; any other
            // status leaves that flag at its default and only passes the status text through
            // IsVirusInfect.
            if (wallpaper.checksStatus._avCheck.StatusAvCheck == "INFECTED")
            {
                galleryUploadObj.IsVirusInfect = "INFECTED";
                galleryUploadObj.IsAvCheckInfect = true;
            }

            // State must be non-null. For ACTIVE or APPROVED uploads the preview and thumbnail
            // keys are resolved against hostURL by relative Uri resolution and used remotely as
            // they are.
            if (wallpaper.State.Equals("ACTIVE") || wallpaper.State.Equals("APPROVED"))
            {
                galleryUploadObj.PreviewKey = new Uri(hostURL, wallpaper.PreviewKey);
                galleryUploadObj.ThumbnailKey = new Uri(hostURL, wallpaper.ThumbnailKey);
            }
            else
            {
                // Uploads in any other state get local cached copies downloaded on a thread-pool
                // task. The object is returned before PreviewKey and ThumbnailKey are set; the
                // continuation assigns them later on a pool thread, so callers cannot expect them
                // to be set on return.
                Task.Run(() =>
                {
                    // The cache file name passed to GetImageURL is the wallpaper ID followed
                    // directly by its Name.
                    var previewKey = GetImageURL(wallpaper.ID + wallpaper.Name, new Uri(hostURL, wallpaper.PreviewKey).ToString());
                    var thumbnail = GetImageURL(wallpaper.ID + wallpaper.Name, new Uri(hostURL, wallpaper.ThumbnailKey).ToString());
                    return new Tuple<Uri, Uri>(previewKey, thumbnail);
                }).ContinueWith((task) =>
                {
                    // task.Result rethrows as AggregateException when the download task faulted;
                    // that exception stays inside the continuation task and both keys stay unset.
                    galleryUploadObj.PreviewKey = task.Result.Item1;
                    galleryUploadObj.ThumbnailKey = task.Result.Item2;
                });
            }

            return galleryUploadObj;
        }

        /// <summary>
        /// Get all wallpapers.
        /// </summary>
        /// <param name="wallpapersRepo">wallpaper repo.</param>
        /// <param name="imageId">image id.</param>
        /// <returns>wallpaper.</returns>
        internal static Wallpaper GetWallpapers(GalleryRepo.WallpapersRepository wallpapersRepo, string imageId)
        {
            // Returns whatever the repository gives for the ID; CreateGalleryUploadData treats a
            // null result as "no record".
            return wallpapersRepo.GetWallpaperByID(imageId);
        }

        /// <summary>
        /// Get image url.
        /// </summary>
        /// <param name="wallpaperName">wallpaper Name.</param>
        /// <param name="url">url.</param>
        /// <returns>image URL.</returns>
        internal static Uri GetImageURL(string wallpaperName, string url)
        {
            // This fallback URI is returned whenever the path check fails, the download throws, or
            // the file is still missing after downloading.
            Uri newPath = new Uri("file:///pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/Default.png");
            try
            {
                string previewThumbnailsPath = GetGalleryCachePreviewThumbnailsPath();
                // The cache file is the caller's wallpaperName inside the preview-thumbnails
                // folder. The containment check rejects names that resolve outside it, such as
                // ones with ".." segments or a rooted path, which Path.Combine would otherwise
                // return unchanged.
                string destPath = Path.Combine(previewThumbnailsPath, wallpaperName);
                if (!IsPathInsideFolder(destPath, previewThumbnailsPath))
                {
                    OMENEventSource.Log.Error("GetImageURL Error for " + wallpaperName + ": target path is outside the preview thumbnails folder");
                    return newPath;
                }

                // An existing file is reused without checking its age or content, so each name is
                // downloaded at most once. The folder must already exist before DownloadFile can
                // write into it.
                if (!File.Exists(destPath))
                {
                    WebClient client = new WebClient();
                    // DownloadFile blocks until the transfer ends and throws on network or write
                    // errors, which the catch below logs.
                    client.DownloadFile(url, destPath);
                    if (File.Exists(destPath))
                    {
                        newPath = new Uri("file:///" + destPath);
                    }

                    client.Dispose();
                }
                else
                {
                    newPath = new Uri("file:///" + destPath);
                }
            }
            catch (Exception e)
            {
                // The message and stack trace are logged and the fallback URI is returned; nothing
                // is rethrown to the caller.
                OMENEventSource.Log.Error("GetImageURL Error for " + wallpaperName + " and " + url + ": " + e.Message + " \n " + e.StackTrace);
            }

            return newPath;
        }

        /// <summary>
        /// Checks whether a path lies inside the given folder.
        /// </summary>
        /// <param name="path">Path to check.</param>
        /// <param name="folder">Folder path.</param>
        /// <returns>true/false</returns>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            // Both paths are made absolute and the folder gets exactly one trailing separator, so
            // a sibling such as "PreviewThumbnailsOld" does not pass as inside
            // "PreviewThumbnails", and the folder path itself does not count as inside. A null or
            // empty folder means the current directory, and the prefix test ignores case.
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compress Image If Needed.
        /// </summary>
        /// <param name="appdataFilePath">Appdata file path.</param>
        /// <returns>File path.</returns>
        public static string CompressImageIfNeeded(string appdataFilePath)
        {
            // FileInfo.Length is read outside the try, so a missing file throws to the caller.
            // Files at or below the configured byte limit are returned unchanged.
            FileInfo imageFile = new FileInfo(appdataFilePath);

            if (imageFile.Length > ImageGalleryConfig.GetSupportedImageSizeInBytes())
            {
                try
                {
                    // ImageMagick's optimizer rewrites the file in place without loss. Refresh is
                    // required because FileInfo caches the Length it read first and would
                    // otherwise report the old size.
                    var optimizer = new ImageMagick.ImageOptimizer();
                    optimizer.LosslessCompress(imageFile);
                    imageFile.Refresh();

                    if (imageFile.Length > ImageGalleryConfig.GetSupportedImageSizeInBytes())
                    {
                        // When lossless compression cannot bring the file under the limit the path
                        // becomes "", which callers treat as failure; the oversized file is left
                        // on disk.
                        appdataFilePath = string.Empty;
                    }
                }
                catch (Exception)
                {
                    // When the optimizer throws, the image is re-encoded by SaveCroppedImage into
                    // a new file and that path is returned without another size check.
                    return SaveCroppedImage(appdataFilePath);
                }
            }

            return appdataFilePath;
        }

        /// <summary>
        /// Is invalid image size.
        /// </summary>
        /// <param name="pixelWidth">pixelWidth.</param>
        /// <param name="pixelHeight">pixelHeight.</param>
        /// <returns>true/false.</returns>
        public static bool IsInvalidImageSize(int pixelWidth, int pixelHeight)
        {
            // Returns false, meaning acceptable, only when the config has entries and the size
            // equals IMAGE_WIDTH by IMAGE_HEIGHT exactly; any other size, larger ones included,
            // and an empty config both count as invalid. A non-empty config lacking either key
            // throws KeyNotFoundException, and non-numeric values make Convert.ToInt32 throw.
            Dictionary<string, string> imageQualityParameters = ImageGalleryConfigAccess.GetImageQualityParameters();
            if (imageQualityParameters.Count > 0 && pixelWidth == Convert.ToInt32(imageQualityParameters["IMAGE_WIDTH"]) &&
                                                    pixelHeight == Convert.ToInt32(imageQualityParameters["IMAGE_HEIGHT"]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Is valid image ratio.
        /// </summary>
        /// <param name="width">width.</param>
        /// <param name="height">height.</param>
        /// <returns>true/false.</returns>
        public static bool IsValidImageRatio(double width, double height)
        {
            // A zero or negative width or height returns false without logging.
            if (width > 0 && height > 0)
            {
                Dictionary<string, string> imageQualityParameters = ImageGalleryConfigAccess.GetImageQualityParameters();
                // The ratio is lowered by 0.005 before rounding to two places, which mostly
                // truncates instead of rounding: 1920 by 1080 gives 1.7777…, minus 0.005 is
                // 1.7727…, which rounds to 1.77, not 1.78.
                var testWidth = height > 0 ? Math.Round((width / height) - 0.005, 2) : 0;
                // The lowered ratio must lie between IMAGE_RATIO_MIN and IMAGE_RATIO_MAX
                // inclusive; an empty config fails every ratio and is logged as an invalid one.
                if (imageQualityParameters.Count > 0 && testWidth >= Convert.ToDouble(imageQualityParameters["IMAGE_RATIO_MIN"]) && testWidth <= Convert.ToDouble(imageQualityParameters["IMAGE_RATIO_MAX"]))
                {
                    return true;
                }
                else
                {
                    OMENEventSource.Log.Info("Invalid image ratio: " + testWidth);
                }
            }

            return false;
        }

        /// <summary>
        /// Is valid image dimentions.
        /// </summary>
        /// <param name="width">width.</param>
        /// <param name="height">height.</param>
        /// <returns>true/false.</returns>
        public static bool IsValidImageDimentions(int width, int height)
        {
            Dictionary<string, string> imageQualityParameters = ImageGalleryConfigAccess.GetImageQualityParameters();
            if (imageQualityParameters.Count > 0)
            {
                // Both sides must be at least the configured values, so with a 1920 by 1080
                // minimum, 2560 by 1440 passes and 1920 by 1000 fails. An empty config returns
                // false without logging.
                if (width >= Convert.ToInt32(imageQualityParameters["IMAGE_WIDTH"]) && height >= Convert.ToInt32(imageQualityParameters["IMAGE_HEIGHT"]))
                {
                    return true;
                }
                else
                {
                    OMENEventSource.Log.Info("Invalid image dimentions: " + width + "x" + height);
                }
            }

            return false;
        }

        /// <summary>
        /// Is image quality good.
        /// </summary>
        /// <param name="fileName">filename.</param>
        /// <returns>true/false.</returns>
        public static bool IsImageQualityGood(string fileName)
        {
            try
            {
                // The file is loaded with GDI+ only to read its pixel size and disposed right
                // after; a missing or unreadable file is logged and reported as not good.
                Bitmap image = new Bitmap(fileName);
                bool fIsImageQualityGood = IsValidImageDimentions(image.Width, image.Height);
                image.Dispose();
                return fIsImageQualityGood;
            }
            catch (Exception excp)
            {
                OMENEventSource.Log.Error("Failed to load image with exception: " + excp.Message);
            }

            return false;
        }

        /// <summary>
        /// Is image quality good.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <returns>true/false.</returns>
        public static bool IsImageQualityGood(Bitmap image)
        {
            try
            {
                // The caller keeps ownership of the bitmap; reading the size of a disposed bitmap
                // throws, which is logged and gives false.
                return IsValidImageDimentions(image.Width, image.Height);
            }
            catch (Exception excp)
            {
                OMENEventSource.Log.Error("Failed to load image with exception: " + excp.Message);
            }

            return false;
        }

        /// <summary>
        /// Get ratio.
        /// </summary>
        /// <param name="image">image.</param>
        /// <returns>ratio.</returns>
        internal static double GetRatio(Bitmap image)
        {
            // Applies the same lowered rounding as IsValidImageRatio, e.g. 1920 by 1080 gives
            // 1.77; a zero or negative height returns 0 instead of dividing.
            if (image.Height <= 0)
            {
                return 0;
            }

            return Math.Round(((double)image.Width / (double)image.Height) - 0.005, 2);
        }

        /// <summary>
        /// Get gallery cache temp directory path.
        /// </summary>
        /// <returns>Directory path.</returns>
        public static string GetGalleryCacheTempDirPath()
        {
            try
            {
                // ApplicationData.Current throws when the process has no package identity; the
                // catch then falls back to a fixed folder under the user's local application data.
                // Neither branch creates the directory.
                return Path.Combine(ApplicationData.Current.LocalFolder.Path, "GalleryCache", "TempUploads");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Failed to GetGalleryCacheTempDirPath with exception: " + e.Message);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices", "GalleryCache", "TempUploads");
            }
        }

        /// <summary>
        /// Get gallery cache preview thumbnails directory path.
        /// </summary>
        /// <returns>path.</returns>
        public static string GetGalleryCachePreviewThumbnailsPath()
        {
            try
            {
                // Same pattern as the temp upload path; this is the folder GetImageURL caches into
                // and checks paths against.
                return Path.Combine(ApplicationData.Current.LocalFolder.Path, "GalleryCache", "PreviewThumbnails");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Failed to GetGalleryCachePreviewThumbnailsPath with exception: " + e.Message);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices", "GalleryCache", "PreviewThumbnails");
            }
        }

        /// <summary>
        /// Get gallery quality warning dialog message.
        /// </summary>
        /// <returns>Image parameters.</returns>
        public static string GetImageQualityWarningDialogMsg()
        {
            // Gives the configured minimum as "W x H" text, e.g. "1920 x 1080", for the warning
            // dialog. No Count check is made here, so an empty config throws KeyNotFoundException.
            Dictionary<string, string> imageQualityParameters = ImageGalleryConfigAccess.GetImageQualityParameters();
            string width = imageQualityParameters["IMAGE_WIDTH"];
            string height = imageQualityParameters["IMAGE_HEIGHT"];
            StringBuilder builder = new StringBuilder();
            builder.Append(width);
            builder.Append(" x ");
            builder.Append(height);
            return builder.ToString();
        }

        /// <summary>
        /// Jpeg encoder.
        /// </summary>
        /// <param name="fullFilePath">Existing file path.</param>
        /// <param name="jpgExtensionPath">Extension path.</param>
        /// <returns>true/false.</returns>
        public static bool JpegEncoder(string fullFilePath, string jpgExtensionPath)
        {
            // Re-encodes any GDI+-readable image as JPEG at quality 60 on the 0–100 scale into the
            // given path. Only an empty source path returns false; load or save failures throw to
            // the caller, and success returns true.
            if (string.IsNullOrEmpty(fullFilePath))
            {
                return false;
            }

            Bitmap image = new Bitmap(fullFilePath);
            var imageCodecInfo = GetEncoder(ImageFormat.Jpeg);
            var encoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters encoderParameters = new EncoderParameters(1);
            EncoderParameter encoderParameter = new EncoderParameter(encoder, 60L);
            encoderParameters.Param[0] = encoderParameter;
            image.Save(jpgExtensionPath, imageCodecInfo, encoderParameters);
            image.Dispose();
            OMENEventSource.Log.Info("##BG## inside main check condition, converted and saved  file name2 : " + jpgExtensionPath);
            return true;
        }

        /// <summary>
        /// Get image encoder.
        /// </summary>
        /// <param name="format">image format.</param>
        /// <returns>image encoder.</returns>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Scans the installed GDI+ encoders for one whose FormatID equals the format's Guid
            // and returns the first match, or null when none matches.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }

            return null;
        }

        /// <summary>
        /// Verify transcoded wallpaper.
        /// </summary>
        /// <param name="isTranscodedWallpaperValid">Is transcoded wallpaper valid.</param>
        /// <returns>istranscoded wallpaper valid</returns>
        public static bool VerifyTranscodedWallpaper(bool isTranscodedWallpaperValid)
        {
             // Looks only in the current user's roaming Themes folder and checks the size of the
             // second entry returned by Directory.GetFiles.
             String pathAppDir = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "Themes");
             OMENEventSource.Log.Info("##BG## inside VerifyTranscodedWallpaper() " + pathAppDir);
             // Any exception while listing or reading, including a folder holding fewer than two
             // files, is logged and the caller's flag is returned unchanged.
             try
             {
                 string[] files = Directory.GetFiles(pathAppDir);
                 OMENEventSource.Log.Info("##BG## file 0: " + files[0]);
                 OMENEventSource.Log.Info("##BG## file 1: " + files[1]);

                 if (files != null)
                 {
                     OMENEventSource.Log.Info(string.Format("##BG##  file is not null: {0}", (object)files));

                     FileInfo fi = new FileInfo(files[1]);
                     long size = fi.Length;
                     OMENEventSource.Log.Info(string.Format("##BG## file size: {0}", size));

                     // 20MB in bytes
                     if (size > 20971520)
                     {
                         // Over the limit the result is forced to false; at or under it the method
                         // returns the flag it was given, so it never turns false into true.
                         isTranscodedWallpaperValid = false;
                         OMENEventSource.Log.Info(string.Format("##BG## returning _isTranscodedWallpaperValid = {0} ", isTranscodedWallpaperValid));
                         return isTranscodedWallpaperValid;
                     }
                 }
             }
             catch (Exception e)
             {
                 OMENEventSource.Log.Error("exception occured inside VerifyTranscodedWallpaper(): " + e.StackTrace + " " );
             }

             return isTranscodedWallpaperValid;
        }

        #pragma warning restore CA1416

        /// <summary>
        /// WallpaperCollectionModel model to viewmodel convertor.
        /// </summary>
        /// <param name="spotlightCollections">spotlightCollections.</param>
        /// <param name="isHighContrastOn">isHighContrastOn.</param>
        /// <param name="relatedkeywordType">relatedkeywordType.</param>
        /// <returns>WallpaperCollectionModel.</returns>
        public static List<WallpaperCollectionModel> WallpaperCollectionModelConvertor(List<WallpaperCollection> spotlightCollections, bool isHighContrastOn = false, RelatedkeywordType relatedkeywordType = RelatedkeywordType.None)
        {
            // Maps each WallpaperCollection one to one, in input order; a null list throws when
            // enumerated. ImageCollectionID repeats ID, and the cover fields come from
            // CoverPictureURL and CoverPicture.
            List<WallpaperCollectionModel> wallpaperCollectionModels = new List<WallpaperCollectionModel>();
            foreach (var spotlightCollection in spotlightCollections)
            {
                var wallpaperCollection = new WallpaperCollectionModel()
                {
                    ID = spotlightCollection.ID,
                    Name = spotlightCollection.Name,
                    VisibilityStartDate = spotlightCollection.VisibilityStartDate,
                    VisibilityEndDate = spotlightCollection.VisibilityEndDate,
                    Type = spotlightCollection.Type,
                    Author = spotlightCollection.Author,
                    CreatedAt = spotlightCollection.CreatedAt,
                    UpdatedAt = spotlightCollection.UpdatedAt,
                    DeleteDate = spotlightCollection.DeleteDate,
                    ImageCount = spotlightCollection.ImageCount,
                    TitleTileColor = spotlightCollection.TitleTileColor,
                    ImageCollectionID = spotlightCollection.ID,
                    ThumbnailUrl = spotlightCollection.CoverPictureURL,
                    CoverID = spotlightCollection.CoverPicture,
                };

                if (isHighContrastOn)
                {
                    // In high-contrast mode the tile color is replaced by the system window color,
                    // written as WPF Color text in "#AARRGGBB" form.
                    wallpaperCollection.TitleTileColor = System.Windows.SystemColors.WindowColor.ToString();
                }

                // Only CollectionName searches carry a related keyword, the collection name; every
                // other type clears it.
                if (relatedkeywordType == RelatedkeywordType.CollectionName)
                {
                    wallpaperCollection.Relatedkeyword = spotlightCollection.Name;
                }
                else
                {
                    wallpaperCollection.Relatedkeyword = string.Empty;
                }

                wallpaperCollectionModels.Add(wallpaperCollection);
            }

            return wallpaperCollectionModels;
        }

        /// <summary>
        /// Update image like details.
        /// </summary>
        /// <param name="latestWallpapers">Latest wallpapers.</param>
        /// <param name="wallpapers">Old wallpapers.</param>
        internal static void UpdateImageLikeDetails(Dictionary<string, Wallpaper> latestWallpapers, ObservableCollection<WallpaperViewModel> wallpapers)
        {
            // Updates the shown view models in place instead of replacing them, so the collection
            // raises no add or remove changes; only like count, author and liked flag change.
            // Items without a fresh record keep their values, and a view model with a null ID
            // makes TryGetValue throw.
            OMENEventSource.Log.Info("LikeLog UpdateImageLikeDetails: Start");
            foreach (var wallpaper in wallpapers)
            {
                latestWallpapers.TryGetValue(wallpaper.ID, out Wallpaper latestWallpaper);

                if (latestWallpaper != null)
                {
                    wallpaper.LikeCount = latestWallpaper.LikeCount;
                    wallpaper.Author = latestWallpaper.Author;
                    wallpaper.IsUserLiked = latestWallpaper.IsUserLiked;
                }
            }
        }

        /// <summary>
        /// Reset unseen wallpaper count.
        /// </summary>
        #pragma warning disable CA1416
        public static void ResetUnseenWallPaperCount()
        {
            // Asks the notifications repository for the newest GALLERY_NEW_IMAGE_COUNT
            // notification in GALLERY; the shared store's count is reset to 0 only when none
            // exists, and left as it is otherwise.
            OMENEventSource.Log.Info("Method: ResetUnseenWallPaperCount and started");
            NotificationsRepository notificationRepo = new NotificationsRepository(true);

            if (notificationRepo.GetLatestNotificationBySubCategory("GALLERY_NEW_IMAGE_COUNT", "GALLERY") == null)
            {
                _imageGalleryStore.NewlyAddedImageCount = 0;
            }
        }

        /// <summary>
        /// Regroup for searching.
        /// </summary>
        /// <typeparam name="T">WallpaperViewModel.</typeparam>
        /// <param name="list">List.</param>
        /// <param name="sortColumn">sortColumn.</param>
        /// <param name="sortOrder">sortOrder.</param>
        /// <returns>List.</returns>
        public static List<T> Regroup<T>(List<T> list, int sortColumn, int sortOrder) where T : WallpaperViewModel
        {
            // Sorts search results by GameNameKey (sortColumn 2) or Title (3) and returns them
            // grouped; any other column returns the same list object, neither sorted nor copied.
            // The four working lists hold blank keys, keys whose initial is neither digit nor A-Z,
            // digit initials and A-Z initials, in that order.
            List<T> xlist;
            List<T> letterlist;
            List<T> numlist;
            List<T> symlist;

            List<T> sortList = new List<T>();
            switch (sortColumn)
            {
                case 2:
                    // Items are ordered by group (blank, digit, A-Z, other initial) first, so that each
                    // group is one contiguous run, then by upper-cased key. ToUpper throws on a null
                    // GameNameKey, so every item must have a non-null key before sorting; ties are
                    // broken newest-first by CreatedAt.
                    list = list.OrderBy(l => IsNullOrEmpty(l.GameNameKey) ? 0 : RegExp(0, l.GameNameKey) ? 1 : RegExp(1, l.GameNameKey) ? 2 : 3).ThenBy(l => l.GameNameKey.ToUpper()).ThenByDescending(l => l.CreatedAt).ToList();
                    // Reversing makes each group run Z to A with oldest first, and also flips the
                    // order of the groups, which the final concatenation rearranges into a fixed
                    // layout.
                    if (sortOrder != 0)
                    {
                        list.Reverse();
                    }

                    // Whitespace-only keys count as blank here, and the group order above keeps them
                    // together with truly empty keys.
                    int nullIndexFirst = list.FindIndex(l => IsNullOrEmpty(l.GameNameKey));
                    int nullIndexLast = list.FindLastIndex(l => IsNullOrEmpty(l.GameNameKey));
                    xlist = SplitList(nullIndexFirst, nullIndexLast, list);

                    // Because the list is sorted by group first, each group (blank, letter, digit,
                    // other) occupies one contiguous run, which SplitList takes as everything
                    // between the first and last match.
                    int letterIndexFirst = list.FindIndex(l => !IsNullOrEmpty(l.GameNameKey) && !RegExp(1, l.GameNameKey) && !RegExp(0, l.GameNameKey));
                    int letterIndexLast = list.FindLastIndex(l => !IsNullOrEmpty(l.GameNameKey) && !RegExp(1, l.GameNameKey) && !RegExp(0, l.GameNameKey));
                    letterlist = SplitList(letterIndexFirst, letterIndexLast, list);

                    // RegExp looks only at the upper-cased first character of the untrimmed key,
                    // so "apex" joins the A-Z group and a key starting with a space joins the
                    // group that is neither digit nor A-Z.
                    int numIndexFirst = list.FindIndex(l => RegExp(0, l.GameNameKey));
                    int numIndexLast = list.FindLastIndex(l => RegExp(0, l.GameNameKey));
                    numlist = SplitList(numIndexFirst, numIndexLast, list);

                    int symIndexFirst = list.FindIndex(l => RegExp(1, l.GameNameKey));
                    int symIndexLast = list.FindLastIndex(l => RegExp(1, l.GameNameKey));
                    symlist = SplitList(symIndexFirst, symIndexLast, list);
                    break;
                case 3:
                    // Ordered by group first for the same reason; Title must be non-null for every
                    // item, and ties are broken newest-first by CreatedAt.
                    list = list.OrderBy(l => IsNullOrEmpty(l.Title) ? 0 : RegExp(0, l.Title) ? 1 : RegExp(1, l.Title) ? 2 : 3).ThenBy(l => l.Title.ToUpper()).ThenByDescending(l => l.CreatedAt).ToList();
                    if (sortOrder != 0)
                    {
                        list.Reverse();
                    }

                    int nullFirst = list.FindIndex(l => IsNullOrEmpty(l.Title));
                    int nullLast = list.FindLastIndex(l => IsNullOrEmpty(l.Title));
                    xlist = SplitList(nullFirst, nullLast, list) ?? (new List<T>());

                    int letterFirst = list.FindIndex(l => !IsNullOrEmpty(l.Title) && !RegExp(1, l.Title) && !RegExp(0, l.Title));
                    int letterLast = list.FindLastIndex(l => !IsNullOrEmpty(l.Title) && !RegExp(1, l.Title) && !RegExp(0, l.Title));
                    letterlist = SplitList(letterFirst, letterLast, list);

                    int numFirst = list.FindIndex(l => RegExp(0, l.Title));
                    int numLast = list.FindLastIndex(l => RegExp(0, l.Title));
                    numlist = SplitList(numFirst, numLast, list);

                    int symFirst = list.FindIndex(l => RegExp(1, l.Title));
                    int symLast = list.FindLastIndex(l => RegExp(1, l.Title));
                    symlist = SplitList(symFirst, symLast, list);
                    break;
                default:
                    return list;
            }

            // Ascending (sortOrder 0) gives digits, A-Z, blank, other initials; any non-zero
            // sortOrder gives other initials, blank, A-Z, digits. Example: "7 Days", "Apex", "",
            // "Ωmega" ascending stays in that order, and descending comes out as "Ωmega", "",
            // "Apex", "7 Days".
            if (sortOrder != 0)
            {
                sortList.AddRange(letterlist);
                sortList.AddRange(xlist);
                sortList.AddRange(symlist);
                sortList.AddRange(numlist);
            }
            else
            {
                sortList.AddRange(numlist);
                sortList.AddRange(symlist);
                sortList.AddRange(xlist);
                sortList.AddRange(letterlist);
            }

            return sortList;
        }

        /// <summary>
        /// Regroup for featured collections.
        /// </summary>
        /// <typeparam name="T">WallpaperCollectionModel.</typeparam>
        /// <param name="list">List.</param>
        /// <param name="sortOrder">sortOrder.</param>
        /// <returns>List.</returns>
        public static List<T> FeaturedCollectionRegroup<T>(List<T> list, int sortOrder) where T : WallpaperCollectionModel
        {
            // The result is always digits, A-Z, blank, then other initials, whatever the
            // sortOrder; a non-zero sortOrder only reverses the order inside each group. The list
            // named result is the digit group itself, and numlist ends up holding the A-Z group.
            List<T> xlist;
            List<T> letterlist;
            List<T> numlist;
            // Ordered by group (blank, digit, A-Z, other initial) first, so that each group is one
            // contiguous run; Name must be non-null on every collection; ties are broken by most
            // recently updated first.
            list = list.OrderBy(l => IsNullOrEmpty(l.Name) ? 0 : RegExp(0, l.Name) ? 1 : RegExp(1, l.Name) ? 2 : 3).ThenBy(l => l.Name.ToUpper()).ThenByDescending(l => l.UpdatedAt).ToList();
            if (sortOrder != 0)
            {
                list.Reverse();
            }

            int nullFirst = list.FindIndex(l => IsNullOrEmpty(l.Name));
            int nullLast = list.FindLastIndex(l => IsNullOrEmpty(l.Name));
            xlist = SplitList(nullFirst, nullLast, list);

            int letterFirst = list.FindIndex(l => !IsNullOrEmpty(l.Name) && !RegExp(1, l.Name) && !RegExp(0, l.Name));
            int letterLast = list.FindLastIndex(l => !IsNullOrEmpty(l.Name) && !RegExp(1, l.Name) && !RegExp(0, l.Name));
            letterlist = SplitList(letterFirst, letterLast, list);

            int numFirst = list.FindIndex(l => RegExp(0, l.Name));
            int numLast = list.FindLastIndex(l => RegExp(0, l.Name));
            List<T> result = SplitList(numFirst, numLast, list);

            int symFirst = list.FindIndex(l => RegExp(1, l.Name));
            int symLast = list.FindLastIndex(l => RegExp(1, l.Name));
            numlist = SplitList(symFirst, symLast, list);

            // Appending to the digit group builds the final list without a separate copy.
            result.AddRange(numlist);
            result.AddRange(xlist);
            result.AddRange(letterlist);
            return result;
        }

        #pragma warning restore CA1416

        /// <summary>
        /// Is Null or empty.
        /// </summary>
        /// <param name="str">Character.</param>
        /// <returns>True/false.</returns>
        public static bool IsNullOrEmpty(string str)
        {
            // Whitespace-only strings count as empty, e.g. "  " gives true, unlike
            // string.IsNullOrEmpty alone; the second check sees the trimmed text.
            return string.IsNullOrEmpty(str) || string.IsNullOrEmpty(str.Trim());
        }

        /// <summary>
        /// Reg Exp.
        /// </summary>
        /// <param name="patternIndex">Pattern Index.</param>
        /// <param name="str">Character.</param>
        /// <returns>True/false.</returns>
        public static bool RegExp(int patternIndex, string str)
        {
            // Index 0 tests for a digit initial and index 1 for an A-Z initial; any other index
            // throws IndexOutOfRangeException. A new Regex is built on every call, and blank
            // strings are tested as "" and never match.
            string[] pattern =
            {
                "[0-9]",
                "[A-Z]",
            };

            Regex regex = new Regex(pattern[patternIndex]);
            return regex.IsMatch(ReturnInitialLetter(str));
        }

        /// <summary>
        /// Returns initial letter.
        /// </summary>
        /// <param name="str">Character.</param>
        /// <returns>Initial.</returns>
        private static string ReturnInitialLetter(string str)
        {
            // Blank input gives ""; otherwise the first character, untrimmed, is upper-cased with
            // the current culture, so a leading space stays the initial.
            if (IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            return str[0].ToString().ToUpper();
        }

        /// <summary>
        /// Split list.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="fristIndex">Frist index.</param>
        /// <param name="lastIndex">Last Index.</param>
        /// <param name="lists">Lists.</param>
        /// <returns>Lists.</returns>
        public static List<T> SplitList<T>(int fristIndex, int lastIndex, List<T> lists)
        {
            // Returns the items from fristIndex to lastIndex inclusive as a new list, e.g. 2 and 5
            // give the four items at positions 2 to 5; a first index of -1 gives an empty list. It
            // relies on the matches being contiguous and never returns null.
            List<T> targetList = new List<T>();

            if (fristIndex == -1)
            {
                return targetList;
            }
            else if (fristIndex == 0)
            {
                // Starting at 0 needs no Skip; lastIndex + 1 items are taken from the front.
                targetList = lists.Take(lastIndex + 1).ToList();
            }
            else
            {
                targetList = lists.Skip(fristIndex).Take(lastIndex - fristIndex + 1).ToList();
            }

            return targetList;
        }

        /// <summary>
        /// Get length with i18n string.
        /// </summary>
        /// <param name="str">String.</param>
        /// <returns>Length.</returns>
        public static int GetLength(string str)
        {
            // Counts display width: characters from U+4E00 to U+9FA5 count 2 and every other
            // UTF-16 unit counts 1, e.g. "ab中" gives 4 and a surrogate pair gives 2. A null string
            // throws.
            if (str.Length == 0)
            {
                return 0;
            }

            int length = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] >= '\u4E00' && str[i] <= '\u9FA5')
                {
                    length += 2;
                }
                else
                {
                    ++length;
                }
            }

            return length;
        }
    }
}
