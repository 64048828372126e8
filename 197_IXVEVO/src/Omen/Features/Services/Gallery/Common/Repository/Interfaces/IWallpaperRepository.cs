using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// SQLite-backed storage contract for gallery wallpapers, partitioned by section such as GLOBAL
    /// or COMMUNITY.
    /// </summary>
    public interface IWallpaperRepository
    {
        /// <summary>
        /// adds wallpapers to the DB
        /// </summary>
        /// <param name="wallpapers">list of wallpaper objects that are going to be written to the DB</param>
        /// <returns>returns true if all the wallpapers have been persisted</returns>
        bool AddWallpapers(List<Wallpaper> wallpapers);

        /// <summary>
        /// adds a wallpaper to the DB
        /// </summary>
        /// <param name="wallpapers">wallpaper objects that is going to be written to the DB</param>
        /// <returns>true if wallpaper has been persisted</returns>
        bool AddWallpaper(Wallpaper wallpaper);

        /// <summary>
        /// Fetch all the wallpaper(s) based on the section
        /// </summary>
        List<Wallpaper> GetAllWallpapers();

        /// <summary>
        /// Fetch all the wallpapers based on the description (LikeCounts > 0)
        /// </summary>
        List<Wallpaper> GetAllWallpapersLikeCount();

        /// <summary>
        /// gets a wallpaper object by id from the DB
        /// </summary>
        /// <param name="id">id that is used to get values from the DB</param>
        /// <returns>returns a wallpaper object</returns>
        Wallpaper GetWallpaperByID(string id);

        /// <summary>
        /// fetches all the wallpaper objects stored in the DB in a specific order by applying sorting 
        /// </summary>
        /// <param name="sortColumn">database column where the sorting needs to be applied</param>
        /// <param name="sortMethod">Ascending or Descending</param>
        /// <param name="section">GLOBAL, COMMUNITY</param>
        /// <returns></returns>
        List<Wallpaper> GetAllWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL", bool thenBy = false);

        /// <summary>
        /// fetches a few wallpaper objects stored in the DB in a specific order by applying sorting 
        /// </summary>
        /// <param name="sortColumn">database column where the sorting needs to be applied</param>
        /// <param name="sortMethod">Ascending or Descending</param>
        /// <param name="recordsToFetch">number of records to fetch</param>
        /// <param name="section">GLOBAL, COMMUNITY</param>
        /// <returns></returns>
        List<Wallpaper> GetXWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", int recordsToFetch = 5, string section = "GLOBAL");

        /// <summary>
        /// Gets the count of wallpapers bsed on section
        /// </summary>
        /// <param name="section">GLOBAL, COMMUNITY</param>
        /// <returns></returns>
        int GetWallpapersCountBySection(string section = "GLOBAL");

        /// <summary>
        /// Updates the image path of wallpaper
        /// </summary>
        /// <param name="wallpaperId">Wallpaper Id</param>
        /// <param name="downloadPath">New download path</param>
        /// <returns></returns>
        bool UpdateDownloadPathByWallpaperId(string wallpaperId, string downloadPath = "");

        /// <summary>
        /// Deletes the wallpaper metadata if the value in Sqlite is older than 14 days
        /// </summary>
        /// <returns></returns>
        bool ShouldDeleteAll();

        /// <summary>
        /// Deletes specific wallpapers based on id passed in the list
        /// </summary>
        /// <param name="wallpaperIds">list of ids</param>
        /// <returns></returns>
        bool Delete(List<string> wallpaperIds);

        /// <summary>
        /// Writes the user's like flag and the like count for one wallpaper together, so the two
        /// stay consistent.
        /// </summary>
        bool HasUserLikedAndUpdateCount(string wallpaperId, bool isUserLiked, long likeCount);


        /// <summary>
        /// Updates user like count to sqlite
        /// </summary>
        /// <param name="wallpaperIdList">List of wallpaper Ids</param>
        /// <param name="isUserLiked">Value of "is user liked"</param>
        /// <returns></returns>
        bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked);

        /// <summary>
        /// Updates the like count to sqlite
        /// </summary>
        /// <param name="wallpaperId">Wallpaper Id</param>
        /// <param name="likeCount">Value of like count</param>
        /// <returns></returns>
        bool UpdateLikeCount(string wallpaperId, long likeCount);

        /// <summary>
        /// Changes a wallpaper's status together with its temporary download path.
        /// </summary>
        bool UpdateStatus(string wallpaperId, string status, string downloadPathTemp);

        /// <summary>
        /// Pair with UpdateStatus: status strings must match exactly the values written there.
        /// </summary>
        List<Wallpaper> GetAllWallpapersByStatus(string status);

        /// <summary>
        /// Defaults to the GLOBAL section, like the other section queries.
        /// </summary>
        bool IsDataAvailable(string section = "GLOBAL");

        /// <summary>
        /// Picks one wallpaper from the section whose time precedes targetDateTime. Callers should
        /// allow for nothing being found.
        /// </summary>
        Wallpaper GetRandomWallpaperBeforeTargetTime(string section, DateTime targetDateTime);
    }
}
