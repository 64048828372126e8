/*
 * Loads image tag metadata from the gallery service into a local repository and reads it back,
 * either as a key-sorted tag dictionary or as the stored record's id, which ImageLastUpdatedUtil
 * uses to check the tag language.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utils
{
    public class ImageTagsUtils
    {
        #region constructors
        private readonly ImageTagsRepository _imageTagsRepository;
        private readonly ImageGalleryServiceControl _imageGalleryHttpService;
        public ImageTagsUtils()
        {
            _imageTagsRepository = new ImageTagsRepository();
            _imageGalleryHttpService = new ImageGalleryServiceControl();
        }

        #endregion

        public bool InsertImageTagsMetadata()
        {
            this.LogInfo($"Galllery.Common:InsertImageTagsMetadata()- Inserts images tags in liteDB");
            try
            {
                // Returns true only when a non-null response was stored; a null response or any
                // exception is logged and gives false.
                var response = _imageGalleryHttpService.GetImageTagsMetadata();
                this.LogInfo($"Gallery.Common:InsertImageTagsMetadata()- API Respnose Received");
                if (response != null)
                {
                    _imageTagsRepository.AddImageTags(response);
                    return true;
                }
                else
                {
                    this.LogInfo($"Gallery.Common:InsertImageTagsMetadata()- API Respnose Processed");
                }
            }
            catch (Exception ex)
            {
                this.LogInfo($"Gallery.Common:InsertImageTagsMetadata()- Failed to get image tags. Reason: " + ex.Message);
            }
            return false;
        }

        public Dictionary<string, string> GetImgTagsMetadataFromDB()
        {
            Dictionary<string, string> dictImgTags = new Dictionary<string, string>();
            List<Models.ImageTags> tagsList = _imageTagsRepository.GetImageTags();
            // Only the first stored record is read, and with none stored the result is an empty
            // dictionary; entries are added in key order.
            if (tagsList.Count > 0)
            {
                var sortedTags = tagsList[0].Tags.OrderBy(item => item.Key);
                foreach (var tag in sortedTags)
                {
                    dictImgTags.Add(tag.Key, tag.Value);
                }
            }
            return dictImgTags;
        }
        public string GetImageTagId()
        {
            var list = _imageTagsRepository.GetImageTags();
            // Null when the repository holds no tags record, which the language check treats as a
            // mismatch.
            return list.FirstOrDefault()?._id;
        }
    }
}
