using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// SQLite-backed storage contract for wallpaper collections.
    /// </summary>
    public interface IWallpaperCollectionRepository
    {
        /// <summary>
        /// adds wallpaper collections to sqlite
        /// </summary>
        /// <param name="wallpaperCollections">list of wallpaper collection objects that are going to be added</param>
        /// <returns>returns true if all the objects have been written to the sqlite </returns>
        bool AddWallpaperCollections(List<WallpaperCollection> wallpaperCollections);

        /// <summary>
        /// adds a wallpaper collection object to sqlite
        /// </summary>
        /// <param name="wallpaperCollection">wallpaper collection object</param>
        /// <returns>returns true if the object has been written to sqlite</returns>
        bool AddWallpaperCollection(WallpaperCollection wallpaperCollection);

        /// <summary>
        /// Gets all wallpaper collections from sqlite
        /// </summary>
        /// <returns>returns a list of wallpaper collection objects</returns>
        List<WallpaperCollection> GetAllWallpaperCollections();

        /// <summary>
        /// gets a wallpaper collection object from sqlite by wallpaper collection id 
        /// </summary>
        /// <param name="id">wallpaper collection id or image collection id</param>
        /// <returns>returns a wallpaper collection object</returns>
        WallpaperCollection GetWallpaperCollectionByID(string id);

        /// <summary>
        /// updates a wallpaper collection object in sqlite
        /// </summary>
        /// <param name="wallpaperCollectionId">wallpaper collection id</param>
        /// <param name="wallpaperCollection">wallpaper collection object</param>
        /// <returns>returns true if the new wallpaper collection object has been written to sqlite</returns>
        bool UpdateWallpaperCollectionById(string wallpaperCollectionId, WallpaperCollection wallpaperCollection);

        /// <summary>
        /// Bulk cleanup hook. The bool result signals success, in the same manner as Delete.
        /// </summary>
        bool ShouldDeleteAll();

        /// <summary>
        /// Removes only the collections whose ids are in the list.
        /// </summary>
        bool Delete(List<string> wallpaperCollectionIds);

        /// <summary>
        /// Sorted fetch. sortColumn and sortMethod are passed as strings, so they must name a real
        /// column and direction. isThenBy applies the sort as a secondary ordering.
        /// </summary>
        List<WallpaperCollection> GetAllWallpaperCollections(string sortColumn, string sortMethod, bool isThenBy = false);
    }
}
