using ImageGalleryCommonLib.Models;
using System.Collections.Generic;


namespace ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// Interface for user upload info repository.
    /// </summary>
    public interface IOmenUserUploadInfoRepository
    {
        /// <summary>
        /// Add the OmenUserUploadInfo.
        /// </summary>
        /// <param name="consumedSpaceDetails">The consumedSpaceDetails.</param>
        /// <returns>True if data has added to the OmenUserUploadInfo table.</returns>
        bool AddOrUpdate(OmenUserUploadInfo consumedSpaceDetails);

        /// <summary>
        /// Delete the wallpaper upload details
        /// </summary>
        /// <returns>True if data has deleted.</returns>
        bool Delete();

        /// <summary>
        /// Gets the list of user wallpaper upload details
        /// </summary>
        /// <returns>List of UserWallpaperUploadDetails</returns>
        List<OmenUserUploadInfo> Get();
    }
}
