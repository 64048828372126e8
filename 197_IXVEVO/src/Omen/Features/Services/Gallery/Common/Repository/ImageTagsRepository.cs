/*
 * Keeps image tag records in the "ImageTags" collection of a LiteDB store opened as
 * "omen_gallery", or "omen_galleryTest" through the boolean constructor. Writes replace what is
 * stored, and every call logs before it touches the store.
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
    public class ImageTagsRepository : LiteDbRespository, IImageTagsRepository
    {
        private const string IMAGE_TAGS_TABLE = "ImageTags";

        public ImageTagsRepository() : base("omen_gallery")
        {
        }

        public ImageTagsRepository(bool testMode) : base("omen_galleryTest")
        {
        }

        public bool AddImageTags(ImageTags imageUploadTags)
        {
            this.LogInfo("Gallery.Common:AddImageTags()- Inserts images tags in liteDB", nameof(AddImageTags));
            // Existing tags are cleared before the upsert. The delete result is ignored, so an
            // empty collection, which makes it return false, does not block the write.
            DeleteAllImageTags();
            return UpdateOrInsert(IMAGE_TAGS_TABLE, imageUploadTags);
        }

        public bool DeleteAllImageTags()
        {
            this.LogInfo("Gallery.Common:DeleteAllImageTags()- Delete images tags in liteDB", nameof(DeleteAllImageTags));
            // True only when at least one record was removed, so clearing an already empty
            // collection gives false.
            return DeleteItems<ImageTags>(IMAGE_TAGS_TABLE) > 0;
        }

        public List<ImageTags> GetImageTags()
        {
            this.LogInfo("Gallery.Common:GetImageTags()- Retrieve images tags in liteDB", nameof(GetImageTags));
            return GetValues<ImageTags>(IMAGE_TAGS_TABLE).ToList();

        }

    }
}
