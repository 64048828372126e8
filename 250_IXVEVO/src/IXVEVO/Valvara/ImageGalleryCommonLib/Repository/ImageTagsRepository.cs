/*
 * Keeps one set of image tags in the LiteDB collection ImageTags. Saving deletes whatever is
 * stored and then writes the new set, and reading returns whatever the collection holds.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{
    public class ImageTagsRepository : LiteDbRespository, IImageTagsRepository
    {
        private const string IMAGE_TAGS_TABLE = "ImageTags";
        /// <summary>
        /// The parameterless constructor opens the regular database. The testMode constructor opens
        /// a separate test database and ignores the flag's value.
        /// </summary>
        public ImageTagsRepository() : base(dbName: "valvara_gallery")
        {
        }

        public ImageTagsRepository(bool testMode) : base(dbName: "valvara_galleryTest")
        {
        }

        public bool AddImageTags(ImageTags imageUploadTags)
        {
            this.LogInfo("ImageGalleryCommonLib:AddImageTags()- Inserts images tags in liteDB", "AddImageTags");
            // Clearing first leaves the collection holding only the set being saved, even when its
            // id differs from the stored one.
            DeleteAllImageTags();
            return UpdateOrInsert(IMAGE_TAGS_TABLE, imageUploadTags);
        }

        public bool DeleteAllImageTags()
        {
            this.LogInfo("ImageGalleryCommonLib:DeleteAllImageTags()- Delete images tags in liteDB", "DeleteAllImageTags");
            // Returns false when nothing was deleted, for example on an empty collection;
            // AddImageTags ignores this result.
            return DeleteItems<ImageTags>(IMAGE_TAGS_TABLE) > 0;
        }

        public List<ImageTags> GetImageTags()
        {
            this.LogInfo("ImageGalleryCommonLib:GetImageTags()- Retrieve images tags in liteDB", "GetImageTags");
            var result = GetValues<ImageTags>(IMAGE_TAGS_TABLE).ToList();
            return result;
        }
    }
}
