using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Storage contract for tags offered when uploading an image.
    /// </summary>
    public interface IImageTagsRepository
    {
        /// <summary>
        /// Persists the image upload tags to the DB
        /// </summary>
        /// <param name="ImageUploadTags"> MODEL object of ImageTags that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool AddImageTags(ImageTags imageUploadTags);

        /// <summary>
        /// Deletes all Image upload tags data from persistence layer
        /// </summary>
        /// <returns>returns true if deletion is successful otherwise false</returns>
        bool DeleteAllImageTags();

        /// <summary>
        /// Gets all the Image upload tags from the DB
        /// </summary>
        /// <returns>List of ImageTags object upon successful retrieval otherwise empty List of ImageTags</returns>
        List<ImageTags> GetImageTags();
    }
}
