using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Logger;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Config
{
    /// <summary>
    /// Static facade over ImageGalleryConfigAccess. Every getter forwards, so parsing, defaults and
    /// caching live there.
    /// </summary>
    public class ImageGalleryConfig
    {
        // Consts use to map the values from the config file to this class
        public static readonly string GALLERY_CACHE_REFRESH_RATE = "CACHE_REFRESH_FREQUENCY_MINS";
        /// <summary>
        /// The key strings below must match the key names in the remote config exactly. Renaming a
        /// key's value breaks the lookup.
        /// </summary>
        public static readonly string GALLERY_DISABLE_FEATURES = "GALLERY_DISABLE_FEATURES";
        internal const string GALLERY_CONFIG_FILE_NAME = "omengh-gallery-config-1.0";
        internal const string GALLERY_CONFIG_SERVICE_URL = "https://content.gallery-config.example/config";
        internal const string GALLERY_WALLPAPER_TITLE_MAX_LENGTH = "GALLERY_WALLPAPER_TITLE_MAX_LENGTH";
        internal const string GALLERY_IMAGE_FILTER_STRING = "GALLERY_IMAGE_FILTER_STRING";
        internal const string GALLERY_SUPPORTED_IMAGE_FORMATS = "GALLERY_SUPPORTED_IMAGE_FORMATS";
        internal const string GALLERY_UPLOAD_IMAGE_MAX_SIZE = "GALLERY_UPLOAD_IMAGE_MAX_SIZE";
        internal const string GALLERY_LIKE_UPDATE_DURATION = "GALLERY_LIKE_UPDATE_DURATION";
        internal const string UPLOAD_CONSUMPTION_LIMIT = "UPLOAD_CONSUMPTION_LIMIT";
        internal const string GALLERY_GAME_NAME_MAX_LENGTH = "GALLERY_GAME_NAME_MAX_LENGTH";
        internal const string UPLOAD_QUALITY_PARAMS = "UPLOAD_QUALITY_PARAMS";
        public const string IMAGE_WIDTH = "IMAGE_WIDTH";
        public const string IMAGE_HEIGHT = "IMAGE_HEIGHT";
        public const string IMAGE_RATIO_MIN = "IMAGE_RATIO_MIN";
        public const string IMAGE_RATIO_MAX = "IMAGE_RATIO_MAX";
        internal const string OASIS_WALLPAPER_ID = "OASIS_WALLPAPER_ID";
        internal const string GALLERY_RULES_URL = "GALLERY_RULES_URL";
        internal const string UPLOAD_BANNER_URL = "UPLOAD_BANNER_URL";
        internal const string UPLOAD_BANNER_TITLE = "UPLOAD_BANNER_TITLE";
        internal const string UPLOAD_BANNER_BUTTON_TEXT = "UPLOAD_BANNER_BUTTON_TEXT";
        internal const string UPLOAD_BANNER_BUTTON_PARAMETER = "UPLOAD_BANNER_BUTTON_PARAMETER";
        internal const string UPLOAD_BANNER_DESCRIPTION = "UPLOAD_BANNER_DESCRIPTION";
        internal const string UPLOAD_EXIF_REMOVAL_ARRAY = "UPLOAD_EXIF_REMOVAL_ARRAY";
        internal const string GAME_NAME_SYNC_DAYS = "GAME_NAME_SYNC_DAYS";

        /// <summary>
        /// Protected, so the class can be derived from but not created directly, since all members
        /// are static.
        /// </summary>
        protected ImageGalleryConfig()
        {

        }

        /// <summary>
        /// Refresh interval in minutes, per the CACHE_REFRESH_FREQUENCY_MINS key.
        /// </summary>
        public static int GetRefreshRate()
        {
            return ImageGalleryConfigAccess.GetRefreshRate();
        }

        /// <summary>
        /// Read through a Lazy, so the value is computed on first use and then reused for the
        /// process lifetime.
        /// </summary>
        public static ICollection<string> GalleryDisabledFeatures()
        {
            return ImageGalleryConfigAccess._lazyDisabledFeatures.Value;
        }

        /// <summary>
        /// Gets the WallpaperTitleMaxLength
        /// </summary>
        /// <returns> Returns the maximum number of characters allowed for wallpaper title while uploading </returns>
        public static int GetWallpaperTitleMaxLength()
        {
            return ImageGalleryConfigAccess.GetWallpaperTitleMaxLength();
        }

        /// <summary>
        /// Gets the GameNameMaxLength
        /// </summary>
        /// <returns> Returns the maximum number of characters allowed for Game Name while uploading </returns>
        public static int GetGameNameMaxLength()
        {
            return ImageGalleryConfigAccess.GetGameNameMaxLength();
        }

        /// <summary>
        /// Gets the WallpaperTitleMaxLength
        /// </summary>
        /// <returns> Returns the FILTER STRING for Open File Dialog box</returns>
        public static string GetImageFilterString()
        {
            return ImageGalleryConfigAccess.GetImageFilterString();
        }

        /// <summary>
        /// Gets the supported Image formats for image while uploading 
        /// </summary>
        /// <returns> Returns the image formats supported for image upload </returns>
        public static string GetSupportedImageFormats()
        {
            return ImageGalleryConfigAccess.GetSupportedImageFormats();
        }

        /// <summary>
        /// Gets the Image max size allowed for upload 
        /// </summary>
        /// <returns> Returns the maximum image size in bytes supported for upload </returns>
        public static long GetSupportedImageSizeInBytes()
        {
            // The limit is in bytes, so compare it to the file length and not to kilobytes.
            return ImageGalleryConfigAccess.GetSupportedImageSizeInBytes();
        }

        /// <summary>
        /// Gets the duration in which gallery like update API has to be called 
        /// </summary>
        /// <returns> Returns the number of minutes in which consecutive like update API has to be called 
        /// to prevent request flooding towards Gallery</returns>
        public static int GetGalleryLikeUpdateDuration()
        {
            return ImageGalleryConfigAccess.GetGalleryLikeUpdateDuration();
        }

        /// <summary>
        /// Gets the gallery upload number of images limit 
        /// </summary>
        /// <returns> Returns the number of images user can upload per day</returns>
        public static long GetGalleryUploadLimit()
        {
            // Returned as long. It is the per-day image count, not a byte quota.
            return ImageGalleryConfigAccess.GetGalleryUploadLimit();
        }

        /// <summary>
        ///  Gets the EXIF array which defines which EXIF metadata has to 
        ///  be removed during gallery upload image processing
        /// </summary>
        /// <returns> Returns the EXIF array document in integer format</returns>
        public static int[] GetExIfRemovalArray()
        {
            // Each integer identifies EXIF metadata to strip during upload processing.
            return ImageGalleryConfigAccess.GetExIfRemovalArray();
        }

        /// <summary>
        ///  Gets the wallpaper ID of Omen Gaming Hub official wallpaper
        /// </summary>
        /// <returns> Returns the Omen Gaming Hub official wallpaper ID</returns>
        public static string GetOasisWallpaperId()
        {
            return ImageGalleryConfigAccess.GetOasisWallpaperId();
        }

        /// <summary>
        ///  Gets the gallery rules URL word document
        /// </summary>
        /// <returns> Returns the gallery rules URL in string format</returns>
        public static string GetGalleryRulesURL()
        {
            return ImageGalleryConfigAccess.GetGalleryRulesURL();
        }

        /// <summary>
        ///  Gets the Upload Banner URL
        /// </summary>
        /// <returns> Returns the Image URL to show in upload banner</returns>
        public static string GetUploadBannerURL()
        {
            return ImageGalleryConfigAccess.GetUploadBannerURL();
        }

        /// <summary>
        ///  Gets the Upload Banner Title
        /// </summary>
        /// <returns> Returns the Title to show in upload banner</returns>
        public static string GetUploadBannerTitle()
        {
            return ImageGalleryConfigAccess.GetUploadBannerTitle();
        }

        /// <summary>
        ///  Gets the Upload Banner Button Text
        /// </summary>
        /// <returns> Returns the Upload Banner button text to show in UI</returns>
        public static string GetUploadBannerButtonText()
        {
            return ImageGalleryConfigAccess.GetUploadBannerButtonText();
        }

        /// <summary>
        ///  Gets the Upload Banner Button Parameter
        /// </summary>
        /// <returns> Returns the Upload Banner button parameter</returns>
        public static string GetUploadBannerButtonParameter()
        {
            return ImageGalleryConfigAccess.GetUploadBannerButtonParameter();
        }

        /// <summary>
        ///  Gets the Upload Banner Description
        /// </summary>
        /// <returns> Returns the Upload Banner Description</returns>
        public static string GetUploadBannerDescription()
        {
            return ImageGalleryConfigAccess.GetUploadBannerDescription();
        }


        /// <summary>
        /// Number of days between game name list syncs.
        /// </summary>
        public static int GetGameNameSyncDays()
        {
            return ImageGalleryConfigAccess.GetGameNameSyncDays();
        }

        /// <summary>
        /// Resets the stored gallery config through the access class. Getters called afterwards
        /// depend on how that class reloads.
        /// </summary>
        public static void ResetGalleryConfigInRegistry()
        {
            ImageGalleryConfigAccess.ResetGalleryConfigInRegistry();
        }
    }
}
