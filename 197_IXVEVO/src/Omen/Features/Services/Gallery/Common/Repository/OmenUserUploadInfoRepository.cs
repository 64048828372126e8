/*
 * Keeps the user's upload-quota record in the "OmenUserUploadInfo" collection of a LiteDB store
 * named "omen_gallery", or "omen_galleryTest" through the boolean constructor. It offers an
 * upsert, a delete of all records and a read of all records, and logs each one with the quota
 * involved.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    public class OmenUserUploadInfoRepository : LiteDbRespository, IOmenUserUploadInfoRepository
    {
        private const string OMEN_USER_UPLOAD_INFO = "OmenUserUploadInfo";

        public OmenUserUploadInfoRepository() : base("omen_gallery")
        {

        }

        public OmenUserUploadInfoRepository(bool testMode) : base("omen_galleryTest")
        {

        }

        public bool AddOrUpdate(OmenUserUploadInfo consumedSpaceDetails)
        {
            // The quota is logged before the write, so the log shows the attempted value whatever
            // the upsert returns.
            this.LogInfo($" UserUploadConsumedSpaceRepository:AddConsumedSpaceDetails() {consumedSpaceDetails.uploadConsumedQuota}");
            return UpdateOrInsert(OMEN_USER_UPLOAD_INFO, consumedSpaceDetails);
        }

        public bool Delete()
        {
            this.LogInfo("UserUploadConsumedSpaceRepository:DeleteConsumedSpaceDetails()- Delete consumed space details from liteDB");
            // True only when at least one record was deleted; an empty collection gives false.
            return DeleteItems<OmenUserUploadInfo>(OMEN_USER_UPLOAD_INFO) > 0;
        }

        public List<OmenUserUploadInfo> Get()
        {
            var list = GetValues<OmenUserUploadInfo>(OMEN_USER_UPLOAD_INFO).ToList();

            // Only the first record's quota is logged, together with the record count. Nothing is
            // logged for an empty list, which is still returned.
            if (list != null && list.Count > 0)
            {
                this.LogInfo($"UserUploadConsumedSpaceRepository:GetConsumedSpaceDetails() - {list[0].uploadConsumedQuota} #{list.Count}");
            }

            return list;
        }
    }
}
