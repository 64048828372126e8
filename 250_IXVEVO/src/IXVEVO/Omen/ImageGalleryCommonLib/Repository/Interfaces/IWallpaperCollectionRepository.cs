using System.Collections.Generic;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// Interface for wallpaper collection repository.
    /// </summary>
    public interface IWallpaperCollectionRepository
    {
        /// <summary>
        /// Add the wallpaper collections.
        /// </summary>
        /// <param name="wallpaperCollections">WallpaperCollection Model.</param>
        /// <returns>True if data has added to the WallpaperCollection table.</returns>
        bool AddWallpaperCollections(List<WallpaperCollection> wallpaperCollections);

        /// <summary>
        /// Add the wallpaper collection.
        /// </summary>
        /// <param name="wallpaperCollection">WallpaperCollection Model.</param>
        /// <returns>True if data has added to the WallpaperCollection table.</returns>
        bool AddWallpaperCollection(WallpaperCollection wallpaperCollection);

        /// <summary>
        /// Get the list of all wallpaper collections in wallpaper cache.
        /// </summary>
        /// <returns>list of wallpaper collections.</returns>
        List<WallpaperCollection> GetAllWallpaperCollections();

        /// <summary>
        /// Get the wallpaper collection by ID from Wallpaper Cache.
        /// </summary>
        /// <param name="id">ID field of wallpaper collection to be fetched from Cache.</param>
        /// <returns>Wallpaper collection if found else null.</returns>
        WallpaperCollection GetWallpaperCollectionByID(string id);

        /// <summary>
        /// Update a wallpaper collection by Id in Wallpaper Cache.
        /// </summary>
        /// <param name="wallpaperCollection">WallpaperCollection Model.</param>
        /// <param name="wallpaperCollectionId">The wallpaper collection identifier.</param>
        /// <returns>True if the operation succeeded else false.</returns>
        bool UpdateWallpaperCollectionById(string wallpaperCollectionId, WallpaperCollection wallpaperCollection);

        /// <summary>
        /// Clears the cache if collection Id is not found in response.
        /// </summary>
        /// <returns>True if operation is successful , False otherwise.</returns>
        bool ShouldDeleteAll();

        /// <summary>
        /// Delete the wallpaper Collections by Id.
        /// </summary>
        /// <param name="wallpaperCollectionIds">The wallpaper collection Ids.</param>
        /// <returns>Bool.</returns>
        bool Delete(List<string> wallpaperCollectionIds);

        /// <summary>
        /// Get the list of all wallpaper collections by sort column and sort method.
        /// </summary>
        /// <param name="sortColumn">The sort column.</param>
        /// <param name="sortMethod">The sort method.</param>
        /// <returns>The list of wallpaper collections.</returns>
        List<WallpaperCollection> GetAllWallpaperCollections(string sortColumn, string sortMethod);
    }
}
