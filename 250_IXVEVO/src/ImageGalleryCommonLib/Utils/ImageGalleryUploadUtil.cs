using IXVEVO.Omen.ImageGalleryCommonLib;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ImageGalleryCommonLib.Utils
{
    /// <summary>
    /// Syncs the user's uploads from the service into the local database and formats the upload
    /// quota.
    /// </summary>
    public static class ImageGalleryUploadUtil
    {
        /// <summary>
        /// Retrieves the gallery upload limit in gigabytes (GB).
        /// </summary>
        /// <returns>The gallery upload limit in GB as a formatted string.</returns>
        public static string GetGalleryUploadLimitInGB()
        {
            // The limit is in bytes. FormatBytes picks the unit by size, so 5,368,709,120 gives "5
            // GB" but 524,288,000 gives "500 MB".
            var quotaSizeInBytes = ImageGalleryConfigAccess.GetGalleryUploadLimit();
            return FormatBytes(quotaSizeInBytes);
        }

        /// <summary>
        /// Converts a byte value to a human-readable format.
        /// </summary>
        /// <param name="bytes">The number of bytes to convert.</param>
        /// <returns>The human-readable string representing the byte value with appropriate size suffix.</returns>
        internal static string FormatBytes(long bytes)
        {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            int i;
            double dblSByte = bytes;

            // Each pass divides by 1024 and moves to the next suffix, so 1,572,864 becomes 1536 KB
            // and then 1.5 MB. Values under 1024, zero and negatives skip the loop and print in B.
            for (i = 0; i < Suffix.Length && bytes >= 1024; i++, bytes /= 1024)
            {
                // Works from the integer count truncated by the previous step, so 1,500,000
                // becomes 1464 KB before giving 1.43 MB.
                dblSByte = bytes / 1024.0;
            }

            // "0.##" keeps at most two decimals and drops trailing zeros, so 2.0 prints "2". The
            // decimal separator follows the current culture.
            return string.Format("{0:0.##} {1}", dblSByte, Suffix[i]);
        }

        /// <summary>
        /// Initiates a task to retrieve wallpapers from an API and update the local database.
        /// </summary>
        public static void GetWallpapersFromAPI()
        {
            // The repositories are created on the calling thread; only the fetch and the writes
            // run on the pool thread.
            WallpaperUploadsLiteRepository wallpaperUploadaLiteRepository = new WallpaperUploadsLiteRepository();
            WallpapersRepository wallpaperRepo = new WallpapersRepository(true);
            // The task is not returned, so callers cannot wait for the sync or observe its
            // exceptions.
            Task.Run(() =>
            {
                List<WallpaperUploads> allUserWallpapersFromAPI = GetAllUserImages();
                // A null result skips the update. An empty list passes through and writes nothing.
                if (allUserWallpapersFromAPI != null)
                {
                    UpdateUserWallpaperInLocalDB(allUserWallpapersFromAPI, wallpaperUploadaLiteRepository, wallpaperRepo);
                }
            });
        }

        /// <summary>
        /// Updates the local database with user wallpaper information.
        /// </summary>
        /// <param name="userImages">List of user wallpaper information.</param>
        /// <param name="wallpaperUploadaLiteRepository">Repository for user wallpaper data in the local database.</param>
        /// <param name="wallpapersRepository">Repository for wallpaper data in the local database.</param>
        public static void UpdateUserWallpaperInLocalDB(List<WallpaperUploads> userImages,
                                                        WallpaperUploadsLiteRepository wallpaperUploadaLiteRepository,
                                                        WallpapersRepository wallpapersRepository)
        {
            List<WallpaperUploads> wallpapers = new List<WallpaperUploads>();
            foreach (var wallpaper in userImages)
            {
                // State strings are compared exactly, so any other spelling or case falls through
                // to the else branch.
                if (wallpaper.State == "DELETED" || wallpaper.State == "UPLOAD_FAILED")
                {
                    // Delete from local db
                    wallpaperUploadaLiteRepository.DeleteWallpaperById(wallpaper.ID);
                }
                else
                {
                    var exitingWallpaperUplad = wallpaperUploadaLiteRepository.GetUploadStatus(wallpaper.ID);
                    // Only entries whose local status is -1, COMPLETED or FAILED are
                    // refreshed. Any other status keeps its local row and like count unchanged.
                    if (exitingWallpaperUplad == -1 || exitingWallpaperUplad == (int)IXVEVO.Omen.ImageGalleryCommonLib.Utility.WallPaperUploadStatus.COMPLETED || exitingWallpaperUplad == (int)IXVEVO.Omen.ImageGalleryCommonLib.Utility.WallPaperUploadStatus.FAILED)
                    {
                        wallpapers.Add(wallpaper);
                        // Like counts are written one at a time here, while the kept uploads are
                        // added in one batch afterwards.
                        wallpapersRepository.UpdateLikeCount(wallpaper.ID, wallpaper.LikeCount);
                    }
                }
            }
            PopulateImageMetaDataIntoLocalDB(wallpapers, wallpaperUploadaLiteRepository);
        }

        /// <summary>
        /// The same update for the gallery common library's (Gallery.Common) upload records and
        /// repositories.
        /// </summary>
        public static void UpdateUserWallpaperInLocalDB(List<IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperUploads> userImages,
                                                        IXVEVO.Omen.Features.Services.Gallery.Common.Repository.WallpaperUploadsLiteRepository wallpaperUploadaLiteRepository,
                                                        IXVEVO.Omen.Features.Services.Gallery.Common.Repository.WallpapersRepository wallpapersRepository)
        {
            var wallpapers = new List<IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperUploads>();
            foreach (var wallpaper in userImages)
            {
                if (wallpaper.State == "DELETED" || wallpaper.State == "UPLOAD_FAILED")
                {
                    wallpaperUploadaLiteRepository.DeleteWallpaperById(wallpaper.ID);
                }
                else
                {
                    var exitingWallpaperUplad = wallpaperUploadaLiteRepository.GetUploadStatus(wallpaper.ID);
                    if (exitingWallpaperUplad == -1 || exitingWallpaperUplad == (int)IXVEVO.Omen.Features.Services.Gallery.Common.Utility.WallPaperUploadStatus.COMPLETED || exitingWallpaperUplad == (int)IXVEVO.Omen.Features.Services.Gallery.Common.Utility.WallPaperUploadStatus.FAILED)
                    {
                        wallpapers.Add(wallpaper);
                        wallpapersRepository.UpdateLikeCount(wallpaper.ID, wallpaper.LikeCount);
                    }
                }
            }
            if (wallpapers.Any())
            {
                wallpaperUploadaLiteRepository.AddWallpaperUploads(wallpapers);
            }
        }

        /// <summary>
        /// Populates image metadata into the local database.
        /// </summary>
        /// <param name="wallpapersApi">List of wallpaper uploads obtained from the API.</param>
        /// <param name="wallpaperUploadaLiteRepository">Repository for wallpaper uploads in the local database.</param>
        public static void PopulateImageMetaDataIntoLocalDB(List<WallpaperUploads> wallpapersApi, WallpaperUploadsLiteRepository wallpaperUploadaLiteRepository)
        {
            // Null or empty input makes no repository call.
            if ((wallpapersApi != null) && (wallpapersApi.Any()))
            {
                // Add wallpaper list to local db.
                wallpaperUploadaLiteRepository.AddWallpaperUploads(wallpapersApi);
            }
        }

        /// <summary>
        /// Retrieves all user images from the API service.
        /// </summary>
        /// <returns>
        /// A List of WallpaperUploads that represents the user images retrieved from the API service
        /// </returns>
        public static List<WallpaperUploads> GetAllUserImages()
        {
            ImageGalleryServiceControl imageGalleryServiceControl = new ImageGalleryServiceControl();
            List<WallpaperUploads> userImages = imageGalleryServiceControl.GetAllImagesByUser();
            return userImages;
        }


    }
}
