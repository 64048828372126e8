/*
 * Keeps a user's uploaded wallpapers in a LiteDB collection named by USER_WALLPAPERS. The
 * constructor that is called decides which database name the base LiteDbRespository opens. Adds go
 * through UpdateOrInsert, so passing an item that already exists updates it instead of adding a
 * copy. Reads either fetch one record by ID or list the current user's uploads, newest first. Each
 * update method builds a partial WallpaperUploads holding the new field value, applies it to every
 * record a predicate matches, and reports true when at least one record changed.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{
    public class WallpaperUploadsLiteRepository : LiteDbRespository, IWallpaperUploadsLiteRepository
    {
        /// <summary>
        /// The collection name shared by every read, write and delete in this class.
        /// </summary>
        private const string USER_WALLPAPERS = "User_Wallpapers";

        public WallpaperUploadsLiteRepository() : base("valvara_gallery")
        {

        }

        /// <summary>
        /// Choosing this overload points the repository at the separate test database; the flag's
        /// value does not change anything else.
        /// </summary>
        public WallpaperUploadsLiteRepository(bool testMode) : base("valvara_galleryTest")
        {

        }

        public bool AddWallpaperUploads(WallpaperUploads wallpaper)
        {
            OMENEventSource.Log.Info($"WallpapersLiteRepository: Adding/Updating {wallpaper.Title} in the database");
            return UpdateOrInsert(USER_WALLPAPERS, wallpaper);
        }

        public int AddWallpaperUploads(List<WallpaperUploads> wallpapers)
        {
            OMENEventSource.Log.Info($"WallpapersLiteRepository: Adding/Updating {wallpapers.Count} wallpaper uploads in the database");
            // Returns the count that the base upsert reports for the whole batch.
            return UpdateOrInsert<WallpaperUploads>(USER_WALLPAPERS, wallpapers);
        }

        public List<WallpaperUploads> GetUserWallpapers()
        {
            var authProvider = new OCCAuthProvider();

            // Keeps only records whose UserId equals the user ID the auth provider reports when
            // the call is made, so uploads from other accounts in the same collection are left
            // out.
            var wallpapers = GetValues<WallpaperUploads>(USER_WALLPAPERS, x => x.UserId == authProvider.UserId).ToList();
            try
            {
                wallpapers.Sort((x, y) =>
                {
                    // Comparing y to x sorts by CreatedAt in descending order, so an upload
                    // created later comes before one created earlier.
                    return y.CreatedAt.CompareTo(x.CreatedAt);
                });
            }
            finally
            {
                if (wallpapers == null)
                {
                    wallpapers = new List<WallpaperUploads>();
                }
            }

            return wallpapers;
        }

        public bool DeleteWallpapers()
        {
            var result = DeleteItems<WallpaperUploads>(USER_WALLPAPERS);
            // DeleteItems returns how many records it removed. Zero, for example on an already
            // empty collection, gives false.
            return result > 0;
        }

        public bool DeleteWallpaperById(string wallpaperId)
        {
            // The record is fetched first and passed whole to DeleteItem. If no record has this
            // ID, the helper receives null.
            var wallpaper = GetUserWallpaperByid(wallpaperId);
            return DeleteItem<WallpaperUploads>(USER_WALLPAPERS, wallpaper);
        }

        public WallpaperUploads GetUserWallpaperByid(string id)
        {
            return GetValue<WallpaperUploads>(USER_WALLPAPERS, x => x.ID == id);
        }

        public bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked)
        {
            // The first lambda holds the new value and the second selects the targets. Only
            // records whose ID is in wallpaperIdList are matched.
            var response = Update<WallpaperUploads>(USER_WALLPAPERS,
                x => new WallpaperUploads()
                {
                    IsUserLiked = isUserLiked
                },
                y => wallpaperIdList.Contains(y.ID));
            return response > 0;
        }
        public bool UpdateAllUserLike()
        {
            // Only records that are currently liked are matched, so a call when nothing is liked
            // returns false.
            var response = Update<WallpaperUploads>(USER_WALLPAPERS,
                x => new WallpaperUploads()
                {
                    IsUserLiked = false
                },
                y => y.IsUserLiked);
            return response > 0;
        }

        public bool UpdateUploadStatus(string wallpaperId, WallPaperUploadStatus wallPaperUploadStatus)
        {
            var response = Update<WallpaperUploads>(USER_WALLPAPERS,
                x => new WallpaperUploads()
                {
                    UploadStatus = (int)wallPaperUploadStatus
                },
                y => y.ID.Equals(wallpaperId));
            return response > 0;
        }

        public int GetUploadStatus(string wallpaperId)
        {
            var wallpaper = GetValue<WallpaperUploads>(USER_WALLPAPERS, x => x.ID == wallpaperId);
            if (wallpaper != null)
            {
                return wallpaper.UploadStatus;
            }
            // -1 is returned when no record has the given ID.
            return -1;
        }
    }
}
