using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Holds the user's upload consumption details. It is treated as a replaceable record, with no
    /// key taken by Delete.
    /// </summary>
    public interface IOmenUserUploadInfoRepository
    {
        /// <summary>
        /// Insert or update the OmenUserUploadInfo details to the DB
        /// </summary>
        /// <param name="consumedSpaceDetails"> OmenUserUploadInfo MODEL object that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool AddOrUpdate(OmenUserUploadInfo consumedSpaceDetails);

        /// <summary>
        /// Deletes the user upload details from the persistence layer
        /// </summary>
        /// <returns>Returns true upon successful deletion otherwise false</returns>
        bool Delete();

        /// <summary>
        /// Gets the OmenUserUploadInfo from the persistence layer
        /// </summary>
        /// <returns>List of OmenUserUploadInfo otherwise empty list</returns>
        List<OmenUserUploadInfo> Get();
    }
}
