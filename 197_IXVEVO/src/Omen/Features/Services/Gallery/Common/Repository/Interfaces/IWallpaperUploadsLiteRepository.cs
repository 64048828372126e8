using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Lightweight cache of the user's uploaded wallpapers, replaced as a whole.
    /// </summary>
    public interface IWallpaperUploadsLiteRepository
    {
        /// <summary>
        /// Persists the UploadWallpapersLite
        /// </summary>
        int AddWallpaperUploads(List<WallpaperUploads> wallpapers);

        /// <summary>
        /// Returns the list UploadWallpapersLite
        /// </summary>
        List<WallpaperUploads> GetUserWallpapers();

        /// <summary>
        /// Deletes all the data
        /// </summary>
        bool DeleteWallpapers();
    }
}
