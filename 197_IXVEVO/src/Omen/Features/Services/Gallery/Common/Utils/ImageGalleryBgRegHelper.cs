using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utils
{
    /// <summary>
    /// Reads the last evaluated key stored for each gallery section.
    /// </summary>
    public class ImageGalleryBgRegHelper
    {
        internal ImageGalleryStore _imageGalleryStore;

        public ImageGalleryStore ImageGalleryStoreAccess
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }
                return _imageGalleryStore;
            }
            set
            {
                _imageGalleryStore = value;
            }
        }

        public string GetLastEvaluatedKey(string section)
        {
            switch (section)
            {
                case "COMMUNITY_ARTWORK":
                    return ImageGalleryStoreAccess.ArtworkCollectionLastEvaluatedKey;
                case "FEATURE_COLLECTION":
                    return ImageGalleryStoreAccess.FeaturedCollectionLastEvaluatedKey;
                case "GLOBAL":
                    return ImageGalleryStoreAccess.GlobalCollectionLastEvaluatedKey;
                case "GAME_NAME":
                    return ImageGalleryStoreAccess.GameNameCollectionLastEvaluatedKey;
                case "DYNAMIC_ALL":
                    return ImageGalleryStoreAccess.DynamicLastEvaluatedKey_V4;
                case "FEATURE_COLLECTION_SET":
                    return ImageGalleryStoreAccess.FeatureCollectionSetLastEvaluatedKey_V4;
                case "IMAGE_TAGS":
                    return ImageGalleryStoreAccess.ImageTagsLastEvaluatedKey_V4;
                case "USER_ACTION":
                    return ImageGalleryStoreAccess.UserActionsLastEvaluatedKey_V4;
                case "USER_IMAGE":
                    return ImageGalleryStoreAccess.UserImagesLastEvaluatedKey_V4;
                default:
                    return null;
            }
        }
    }
}
