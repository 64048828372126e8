using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using ImageGalleryCommonLib.Models;
using ImageGalleryCommonLib.Repository.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ImageGalleryCommonLib.Repository
{
    /// <summary>
    /// Repository implementation for managing user upload consumed space details.
    /// </summary>
    public class OmenUserUploadInfoRepository : LiteDbRespository, IOmenUserUploadInfoRepository
    {
        /// <summary>
        /// Every method uses this collection name. Both constructors share it and differ only in
        /// the database; the testMode value is never read.
        /// </summary>
        private const string OMEN_USER_UPLOAD_INFO = "OmenUserUploadInfo";

        /// <summary>
        /// Initializes a new instance of the OmenUserUploadInfoRepository class.
        /// </summary>
        public OmenUserUploadInfoRepository() : base("omen_gallery")
        {
        }

        /// <summary>
        /// Constructor to use omen_galleryTest database.
        /// </summary>
        /// <param name="testMode">Indicate to use the test liteDB.</param>
        public OmenUserUploadInfoRepository(bool testMode) : base("omen_galleryTest")
        {
        }

        /// <summary>
        /// Adds or updates space details in the repository.
        /// </summary>
        /// <param name="consumedSpaceDetails">The user uploaded consumed space details to add or update.</param>
        /// <returns>True if the space details were added or updated successfully; otherwise, false.</returns>
        public bool AddOrUpdate(OmenUserUploadInfo consumedSpaceDetails)
        {
            // consumedSpaceDetails must not be null, because this log line reads it before the
            // store call.
            this.LogInfo($" UserUploadConsumedSpaceRepository:AddConsumedSpaceDetails() {consumedSpaceDetails.uploadConsumedQuota}");
            return base.UpdateOrInsert(OMEN_USER_UPLOAD_INFO, consumedSpaceDetails);
        }

        /// <summary>
        /// Deletes consumed space details from the repository.
        /// </summary>
        /// <returns>True if the user uploaded consumed space details were deleted successfully; otherwise, false.</returns>
        public bool Delete()
        {
            this.LogInfo($"UserUploadConsumedSpaceRepository:DeleteConsumedSpaceDetails()- Delete consumed space details from liteDB");
            // Returns false when nothing was there to delete.
            return DeleteItems<OmenUserUploadInfo>(OMEN_USER_UPLOAD_INFO) > 0;
        }

        /// <summary>
        /// Gets consumed space details from the repository.
        /// </summary>
        /// <returns>A list of consumed space details.</returns>
        public List<OmenUserUploadInfo> Get()
        {
            // ToList never returns null, so an empty store yields an empty list.
            List<OmenUserUploadInfo> consumedDetails = GetValues<OmenUserUploadInfo>(OMEN_USER_UPLOAD_INFO).ToList();

            // Logs only the first record's quota, along with the record count.
            if (consumedDetails != null && consumedDetails.Count > 0)
                this.LogInfo($"UserUploadConsumedSpaceRepository:GetConsumedSpaceDetails() - {consumedDetails[0].uploadConsumedQuota} #{consumedDetails.Count}");

            return consumedDetails;
        }
    }
}
