/*
 * Stores and reads a user's wallpaper uploads in one collection, USER_WALLPAPERS, through helpers
 * inherited from LiteDbRespository. Adds are update-or-insert, reads filter by upload ID or by the
 * current user's ID, and each update method sets one field on the rows a predicate selects,
 * returning true when the helper's count is above zero.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    public class WallpaperUploadsLiteRepository : LiteDbRespository, IWallpaperUploadsLiteRepository
    {
        const string USER_WALLPAPERS = "User_Wallpapers";

        public WallpaperUploadsLiteRepository() : base("valvara_gallery")
        {
        }

        public WallpaperUploadsLiteRepository(bool testMode) : base("valvara_galleryTest")
        {
        }

        public bool AddWallpaperUploads(WallpaperUploads wallpaper)
        {
            OMENEventSource.Log.Info("WallpapersLiteRepository: Adding/Updating " + wallpaper.Title + " in the database");
            return UpdateOrInsert(USER_WALLPAPERS, wallpaper);
        }

        public int AddWallpaperUploads(List<WallpaperUploads> wallpapers)
        {
            OMENEventSource.Log.Info(string.Format("WallpapersLiteRepository: Adding/Updating {0} wallpaper uploads in the database", wallpapers.Count));
            return UpdateOrInsert<WallpaperUploads>(USER_WALLPAPERS, wallpapers);
        }

        public List<WallpaperUploads> GetUserWallpapers()
        {
            // Created outside the try block, so an exception from the constructor reaches the
            // caller instead of producing an empty list.
            var user = new OCCAuthProvider();
            try
            {
                var wallpapers = GetValues<WallpaperUploads>(USER_WALLPAPERS,
                    x => x.UserId == user.UserId).ToList();

                // Sorts newest first: comparing y to x reverses the order, so CreatedAt values
                // 100, 300, 200 come back as 300, 200, 100.
                wallpapers.Sort((x, y) => y.CreatedAt.CompareTo(x.CreatedAt));

                return wallpapers;
            }
            catch (Exception e)
            {
                Console.WriteLine("GetUserWallpapers," + e.Message);
                // Any query failure returns an empty list, which callers cannot tell apart from a
                // user with no uploads.
                return new List<WallpaperUploads>();
            }
        }

        public bool DeleteWallpapers()
        {
            return DeleteItems<WallpaperUploads>(USER_WALLPAPERS) > 0;
        }
        
        public bool DeleteWallpaperById(string wallpaperId)
        {
            var wallapapers = GetUserWallpaperByid(wallpaperId);
            return DeleteItem(USER_WALLPAPERS, wallapapers);
        }

        public WallpaperUploads GetUserWallpaperByid(string id)
        {
            // Matches on ID alone, without the current-user filter used by GetUserWallpapers.
            return GetValue<WallpaperUploads>(USER_WALLPAPERS, x => x.ID == id);
        }

        /// Update IsUserLiked for the given wallpaperIDs
        public bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked)
        {
            // The new-object expression names the single field to set, and the second lambda picks
            // rows whose ID is in the list; an empty list matches nothing.
            return Update<WallpaperUploads>(USER_WALLPAPERS, x => new WallpaperUploads { IsUserLiked = isUserLiked },
                y => wallpaperIdList.Contains(y.ID)) > 0;
        }

        public bool UpdateAllUserLike()
        {
            return Update<WallpaperUploads>(USER_WALLPAPERS, x => new WallpaperUploads { IsUserLiked = false},
                y => y.IsUserLiked) > 0;
        }

        public bool UpdateUploadStatus(string wallpaperId, WallPaperUploadStatus wallPaperUploadStatus)
        {
            // The status enum is stored as its int value.
            return Update<WallpaperUploads>(USER_WALLPAPERS, x => new WallpaperUploads { UploadStatus = (int)wallPaperUploadStatus},
                y => y.ID.Equals(wallpaperId)) > 0;
        }


        public int GetUploadStatus(string wallpaperId)
        {
            var wallpaperDetail = GetValue<WallpaperUploads>(USER_WALLPAPERS, x => x.ID == wallpaperId);
            // -1 marks an ID with no stored upload; otherwise the stored int status is returned.
            return wallpaperDetail == null? -1: wallpaperDetail.UploadStatus;
        }



    }

}
