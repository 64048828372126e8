using System.Collections.Generic;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// Interface for Wallpaper repository.
    /// </summary>
    public interface IWallpaperRepository
    {
        /// <summary>
        /// Add the wallpaper details list.
        /// </summary>
        /// <param name="wallpapers">The wallpapers.</param>
        /// <returns>True if data has added to the Wallpaper table.</returns>
        bool AddWallpapers(List<Wallpaper> wallpapers);

        /// <summary>
        /// Add the wallpaper.
        /// </summary>
        /// <param name="wallpaper">The wallpaper.</param>
        /// <returns>True if data has added to the wallpaper table.</returns>
        bool AddWallpaper(Wallpaper wallpaper);

        /// <summary>
        /// Gets the list of all wallpapers.
        /// </summary>
        /// <returns>The all wallpapers.</returns>
        List<Wallpaper> GetAllWallpapers();

        /// <summary>
        /// Gets the list of all wallpapers sorted by LikeCount.
        /// </summary>
        /// <returns>List.</returns>
        List<Wallpaper> GetAllWallpapersLikeCount();

        /// <summary>
        /// Get the wallpaper by ID.
        /// </summary>
        /// <param name="id">ID field of wallpaper to be fetched from Cache.</param>
        /// <returns>Wallpaper if found else null.</returns>
        Wallpaper GetWallpaperByID(string id);

        /// <summary>
        /// Gets the list of wallpapers by section.
        /// </summary>
        /// <param name="sortColumn">The sort column.</param>
        /// <param name="sortMethod">The sort method.</param>
        /// <param name="section">The section.</param>
        /// <returns> List of wallpapers.</returns>
        List<Wallpaper> GetAllWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL");

        /// <summary>
        /// Gets the x wallpapers by section.
        /// </summary>
        /// <param name="sortColumn">The sort column.</param>
        /// <param name="sortMethod">The sort method.</param>
        /// <param name="recordsToFetch">The records to fetch.</param>
        /// <param name="section">The section.</param>
        /// <returns>List of wallpapers.</returns>
        List<Wallpaper> GetXWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", int recordsToFetch = 5, string section = "GLOBAL");

        /// <summary>
        /// Gets the wallpapers count by section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns>Int count.</returns>
        int GetWallpapersCountBySection(string section = "GLOBAL");

        /// <summary>
        /// Updates the download path by wallpaper id.
        /// </summary>
        /// <param name="wallpaperId">The wallpaper identifier.</param>
        /// <param name="downloadPath">The download path.</param>
        /// <returns>Bool.</returns>
        bool UpdateDownloadPathByWallpaperId(string wallpaperId, string downloadPath = "");

        /// <summary>
        /// Clears the cache if no response is received from service API Calls.
        /// </summary>
        /// <returns>True if operation is successful , False otherwise.</returns>
        bool ShouldDeleteAll();

        /// <summary>
        /// Delete the WallpaperIds.
        /// </summary>
        /// <param name="wallpaperIds">The WallpaperIds.</param>
        /// <returns>Bool.</returns>
        bool Delete(List<string> wallpaperIds);

        /// <summary>
        /// Wallpaper has user liked boolean and Update the wallpaper Count.
        /// </summary>
        /// <param name="wallpaperId">wallpaper Id.</param>
        /// <param name="isUserLiked">is User Liked value.</param>
        /// <param name="likeCount">Updated Like Count.</param>
        /// <returns>Bool.</returns>
        bool HasUserLikedAndUpdateCount(string wallpaperId, bool isUserLiked, long likeCount);

        /// <summary>
        /// Updates the user like.
        /// </summary>
        /// <param name="wallpaperIdList">Wallpaper Id List.</param>
        /// <param name="isUserLiked">Boolean user liked.</param>
        /// <returns>Bool.</returns>
        bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked);

        /// <summary>
        /// Updates the like count.
        /// </summary>
        /// <param name="wallpaperId">Wallpaper Id.</param>
        /// <param name="likeCount">Like count.</param>
        /// <returns>Bool.</returns>
        bool UpdateLikeCount(string wallpaperId, long likeCount);

        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <param name="wallpaperId">Wallpaper Id.</param>
        /// <param name="status">The status.</param>
        /// <param name="downloadPathTemp">The download object path added.</param>
        /// <returns>Bool.</returns>
        bool UpdateStatus(string wallpaperId, string status, string downloadPathTemp);

        /// <summary>
        /// Gets the list of all wallpapers by Status.
        /// </summary>
        /// <param name="status">Status.</param>
        /// <returns>List Wallpaper Model.</returns>
        List<Wallpaper> GetAllWallpapersByStatus(string status);
    }
}
