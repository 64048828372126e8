using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// Image tags repository interface.
    /// </summary>
    public interface IImageTagsRepository
    {
        /// <summary>
        /// Add the images upload tags.
        /// </summary>
        /// <param name="imageUploadTags">ImageUpload tags Model.</param>
        /// <returns>True if data has added to the ImageUploadTags table.</returns>
        bool AddImageTags(ImageTags imageUploadTags);

        /// <summary>
        /// Delete the image upload tags list.
        /// </summary>
        /// <returns>Bool.</returns>
        bool DeleteAllImageTags();

        /// <summary>
        /// Gets the Image upload tags.
        /// </summary>
        /// <returns>List.</returns>
        List<ImageTags> GetImageTags();
    }
}
