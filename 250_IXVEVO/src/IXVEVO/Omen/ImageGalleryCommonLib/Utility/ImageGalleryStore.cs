using IXVEVO.Omen.Core.Utilities.Settings;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Utility
{
    /// <summary>
    /// The gallery store with the per-section paging keys and like-refresh times this library
    /// keeps; everything else comes from the Gallery.Common store.
    /// </summary>
    public class ImageGalleryStore : IXVEVO.Omen.Features.Services.Gallery.Common.Utility.ImageGalleryStore
    {
        private const string GALLERY_ARTWORK_LAST_EVALUATED_KEY_V3 = "GalleryArtworkLastEvaluatedKey_v3";
        private const string GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY_V3 = "GalleryFeaturedCollectionLastEvaluatedKey_v3";
        private const string GALLERY_GLOBAL_LAST_EVALUATED_KEY_V3 = "GalleryGlobalLastEvaluatedKey_v3";
        private const string GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_ARTWORK = "GalleryLikeUpdateLastTimestampArtwork";
        private const string GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_GLOBAL = "GalleryLikeUpdateLastTimestampGlobal";
        private const string GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_COLLECTION = "GalleryLikeUpdateLastTimestampCollection";

        public virtual string ArtworkCollectionLastEvaluatedKey_V3 => ReadString(GALLERY_ARTWORK_LAST_EVALUATED_KEY_V3);

        public virtual string FeaturedCollectionLastEvaluatedKey_V3 => ReadString(GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY_V3);

        public virtual string GlobalCollectionLastEvaluatedKey_V3 => ReadString(GALLERY_GLOBAL_LAST_EVALUATED_KEY_V3);

        /// <summary>
        /// Stores the key of a section; names other than the three sections are ignored.
        /// </summary>
        public virtual void SetLastEvaluatedKey_V3(string sectionName, string lastEvaluatedKey)
        {
            switch (sectionName)
            {
                case "COMMUNITY_ARTWORK":
                    OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_ARTWORK_LAST_EVALUATED_KEY_V3, lastEvaluatedKey);
                    break;
                case "FEATURE_COLLECTION":
                    OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY_V3, lastEvaluatedKey);
                    break;
                case "GLOBAL":
                    OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_GLOBAL_LAST_EVALUATED_KEY_V3, lastEvaluatedKey);
                    break;
            }
        }

        public virtual long GalleryLikeUpdateLastTimestampArtwork
        {
            get => ReadLong(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_ARTWORK);
            set => OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_ARTWORK, value);
        }

        public virtual long GalleryLikeUpdateLastTimestampGlobal
        {
            get => ReadLong(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_GLOBAL);
            set => OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_GLOBAL, value);
        }

        public virtual long GalleryLikeUpdateLastTimestampCollection
        {
            get => ReadLong(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_COLLECTION);
            set => OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_COLLECTION, value);
        }

        private static string ReadString(string keyName)
        {
            return OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out string value, (string)null) ? value : string.Empty;
        }

        private static long ReadLong(string keyName)
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out long value, 0L);
            return value;
        }
    }
}
