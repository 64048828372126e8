/*
 * Fetches image tag metadata from the gallery service and stores it in a local repository, then
 * reads it back as a list of tag names. InsertImageTagsMetadata must have stored data before
 * GetImgTagsMetadataFromDB can return anything. Otherwise the read returns an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Services;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Utils
{
    /// <summary>
    /// Each instance creates its own repository and service client.
    /// </summary>
    public class ImageTagsUtils
    {
        private readonly ImageTagsRepository _imageTagsRepository;
        private readonly ImageGalleryServiceControl _imageGalleryHttpService;

        public ImageTagsUtils()
        {
            _imageTagsRepository = new ImageTagsRepository();
            _imageGalleryHttpService = new ImageGalleryServiceControl();
        }

        public void InsertImageTagsMetadata()
        {
            this.LogInfo(message: "ImageGalleryCommonLib:InsertImageTagsMetadata()- Inserts images tags in liteDB");

            try
            {
                var imgTagsMetaData = _imageGalleryHttpService.GetImageTagsMetadata();
                this.LogInfo(message: "ImageGalleryCommonLib:InsertImageTagsMetadata()- API Respnose Received");

                // A null response from the service skips the insert, so existing stored tags stay
                // as they are.
                if (imgTagsMetaData != null)
                {
                    _imageTagsRepository.AddImageTags(imgTagsMetaData);
                }
                this.LogInfo(message: "ImageGalleryCommonLib:InsertImageTagsMetadata()- API Respnose Processed");
            }
            catch (System.Exception ex)
            {
                // Failures are logged and swallowed, so callers cannot tell whether the insert
                // happened.
                this.LogInfo(message: "ImageGalleryCommonLib:InsertImageTagsMetadata()- Failed to get image tags. Reason: " + ex.Message);
            }
        }

        public List<string> GetImgTagsMetadataFromDB()
        {
            this.LogInfo(message: "ImageGalleryCommonLib:GetImgTagsMetadata()- Retrieve images tags in liteDB");

            List<string> imgTags = new List<string>();

            var imgTagsMetadata = _imageTagsRepository.GetImageTags();

            // Only the first stored record is used, and no stored records yields an empty list.
            if (imgTagsMetadata.Count > 0)
            {
                // Sorting by key fixes the output order. For example, keys b and a with values x
                // and y produce y, x. Only the values are returned.
                var sortedTags = imgTagsMetadata[0].Tags.OrderBy(item => item.Key);
                foreach (var keyValuepair in sortedTags)
                {
                    imgTags.Add(keyValuepair.Value);
                }
            }

            return imgTags;
        }
    }
}
