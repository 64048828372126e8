using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Local store of the user's own uploaded images, keyed by id and filtered by user id.
    /// </summary>
    public interface IMyUploadImageRepository
    {
        /// <summary>
        /// Persist the UploadImageEntity list to the DB
        /// </summary>
        /// <param name="List"> UploadImageEntity MODEL list that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool InsertImages(List<UploadImageEntity> list);

        /// <summary>
        /// Persist the UploadImageEntity object to the DB
        /// </summary>
        /// <param name="entity"> UploadImageEntity MODEL object that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool InsertImage(UploadImageEntity entity);

        /// <summary>
        /// Delete images from persistence layer
        /// </summary>
        /// <param name="list"> UploadImageEntity that is going to be deleted </param>
        /// <returns>Return true if the object is successfully deleted otherwise false</returns>
        bool DeleteImages(IList<UploadImageEntity> list);

        /// <summary>
        /// Deletes the image from persistence layer
        /// </summary>
        /// <param name="id"> Id of the entity </param>
        /// <returns>Return true if the object is successfully deleted otherwise false</returns>
        bool DeleteImage(string id);

        /// <summary>
        /// Get images that are of particular UserId
        /// </summary>
        /// <param name="userId"> UserId </param>
        /// <returns>Return list of UploadImageEntity by passing userid if retrieved otherwise returns empty list</returns>
        IList<UploadImageEntity> GetImagesByUserId(string userId);
    }
}
