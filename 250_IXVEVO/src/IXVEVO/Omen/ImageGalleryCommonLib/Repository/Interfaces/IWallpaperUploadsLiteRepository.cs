using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// IWallpaperUploadsRepository
    /// </summary>
    public interface IWallpaperUploadsLiteRepository
    {
        /// <summary>
        /// Add the wallpaper details list.
        /// </summary>
        /// <param name="wallpapers">The wallpapers.</param>
        /// <returns>True if data has added to the Wallpaper table.</returns>
        int AddWallpaperUploads(List<WallpaperUploads> wallpapers);

        /// <summary>
        /// Gets the list of user wallpapers.
        /// </summary>
        /// <returns>The user wallpapers.</returns>
        List<WallpaperUploads> GetUserWallpapers();

        /// <summary>
        /// Delete the Wallpapers.
        /// </summary>
        /// <returns>Bool.</returns>
        bool DeleteWallpapers();
    }
}
