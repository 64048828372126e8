using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace IXVEVO.Omen.ImageGalleryCommonLib.Config
{
    /// <summary>
    /// Create gallery config.
    /// </summary>
    public class ImageGalleryConfig
    {
        /// <summary>
        /// Gallery config file name.
        /// </summary>
        internal static readonly string GALLERY_CONFIG_FILE_NAME = "omengh-gallery-config-1.0";

        /// <summary>
        /// Config service endpoint.
        /// </summary>
        internal static readonly string GALLERY_CONFIG_SERVICE_URL = "https://content.wallpaper-gallery.example/config";

        /// <summary>
        /// The gallery cache refresh rate
        /// </summary>
        public static readonly string GALLERY_CACHE_REFRESH_RATE = "CACHE_REFRESH_FREQUENCY_MINS";

        /// <summary>
        /// Disabled feature array.
        /// </summary>
        public static readonly string GALLERY_DISABLE_FEATURES = "GALLERY_DISABLE_FEATURES";

        /// <summary>
        /// The WALLPAPER_TITLE_MAX_LENGTH constant.
        /// </summary>
        internal static readonly string GALLERY_WALLPAPER_TITLE_MAX_LENGTH =
            "GALLERY_WALLPAPER_TITLE_MAX_LENGTH";

        /// <summary>
        /// The GALLERY_IMAGE_FILTER_STRING constant.
        /// </summary>
        internal static readonly string GALLERY_IMAGE_FILTER_STRING =
            "GALLERY_IMAGE_FILTER_STRING";

        /// <summary>
        /// The GALLERY_SUPPORTED_IMAGE_FORMATS constant.
        /// </summary>
        internal static readonly string GALLERY_SUPPORTED_IMAGE_FORMATS =
            "GALLERY_SUPPORTED_IMAGE_FORMATS";

        /// <summary>
        /// The GALLERY_UPLOAD_IMAGE_MAX_SIZE constant.
        /// </summary>
        internal static readonly string GALLERY_UPLOAD_IMAGE_MAX_SIZE =
            "GALLERY_UPLOAD_IMAGE_MAX_SIZE";

        /// <summary>
        /// The GALLERY_LIKE_UPDATE_DURATION constant.
        /// </summary>
        internal static readonly string GALLERY_LIKE_UPDATE_DURATION =
            "GALLERY_LIKE_UPDATE_DURATION";

        /// <summary>
        /// The UPLOAD_CONSUMPTION_LIMIT constant parameter.
        /// </summary>
        internal static readonly string UPLOAD_CONSUMPTION_LIMIT =
            "UPLOAD_CONSUMPTION_LIMIT";

        /// <summary>
        /// The Game Name Max Limit constant parameter.
        /// </summary>
        internal static readonly string GALLERY_GAME_NAME_MAX_LENGTH =
            "GALLERY_GAME_NAME_MAX_LENGTH";

        /// <summary>
        /// The UPLOAD_QUALITY constant.
        /// </summary>
        internal static readonly string UPLOAD_QUALITY_PARAMS = "UPLOAD_QUALITY_PARAMS";

        /// <summary>
        /// The IMAGE_WIDTH constant.
        /// </summary>
        public static readonly string IMAGE_WIDTH = "IMAGE_WIDTH";

        /// <summary>
        /// The IMAGE_HEIGHT constant.
        /// </summary>
        public static readonly string IMAGE_HEIGHT = "IMAGE_HEIGHT";

        /// <summary>
        /// The IMAGE_RATIO_MIN constant.
        /// </summary>
        public static readonly string IMAGE_RATIO_MIN = "IMAGE_RATIO_MIN";

        /// <summary>
        /// The IMAGE_RATIO_MAX constant.
        /// </summary>
        public static readonly string IMAGE_RATIO_MAX = "IMAGE_RATIO_MAX";

        /// <summary>
        /// The OASIS_WALLPAPER_ID constant parameter.
        /// </summary>
        internal static readonly string OASIS_WALLPAPER_ID = "OASIS_WALLPAPER_ID";

        /// <summary>
        /// The GALLERY_RULES_URL constant.
        /// </summary>
        internal static readonly string GALLERY_RULES_URL =
            "GALLERY_RULES_URL";

        /// <summary>
        /// The upload banner URL constant.
        /// </summary>
        internal static readonly string UPLOAD_BANNER_URL =
            "UPLOAD_BANNER_URL";

        /// <summary>
        /// The upload banner title constant.
        /// </summary>
        internal static readonly string UPLOAD_BANNER_TITLE =
            "UPLOAD_BANNER_TITLE";

        /// <summary>
        /// The upload banner button text constant.
        /// </summary>
        internal static readonly string UPLOAD_BANNER_BUTTON_TEXT =
            "UPLOAD_BANNER_BUTTON_TEXT";

        /// <summary>
        /// The upload banner button parameter constant.
        /// </summary>
        internal static readonly string UPLOAD_BANNER_BUTTON_PARAMETER =
            "UPLOAD_BANNER_BUTTON_PARAMETER";

        /// <summary>
        /// The upload banner description constant.
        /// </summary>
        internal static readonly string UPLOAD_BANNER_DESCRIPTION =
            "UPLOAD_BANNER_DESCRIPTION";

        /// <summary>
        /// The UPLOAD_EXIF_REMOVAL_ARRAY constant.
        /// </summary>
        internal static readonly string UPLOAD_EXIF_REMOVAL_ARRAY =
            "UPLOAD_EXIF_REMOVAL_ARRAY";

        /// <summary>
        /// The GAME_NAME_SYNC_DAYS constant.
        /// </summary>
        internal static readonly string GAME_NAME_SYNC_DAYS =
            "GAME_NAME_SYNC_DAYS";

        /// <summary>
        /// Prevents a default instance of the <see cref="ImageGalleryConfig"/> class from being created.
        /// </summary>
        protected ImageGalleryConfig()
        {
        }

        /// <summary>
        /// Retrieves the cache refresh rate.
        /// </summary>
        /// <returns> Cache refresh rate.</returns>
        public static int GetRefreshRate() => ImageGalleryConfigAccess.GetRefreshRate();

        /// <summary>
        /// Disable Features Collection.
        /// </summary>
        /// <returns>ICollection.</returns>
        public static ICollection<string> GalleryDisabledFeatures() => ImageGalleryConfigAccess.LazyDisabledFeatures.Value;

        /// <summary>
        /// Retrieves the wallpaper title max length.
        /// </summary>
        /// <returns>Wallpaper title max length.</returns>
        [ExcludeFromCodeCoverage]
        public static int GetWallpaperTitleMaxLength() => ImageGalleryConfigAccess.GetWallpaperTitleMaxLength();

        /// <summary>
        /// Retrieves the GameName max length.
        /// </summary>
        /// <returns>GameName max length.</returns>
        public static int GetGameNameMaxLength() => ImageGalleryConfigAccess.GetGameNameMaxLength();

        /// <summary>
        /// Retrieves the image filter string.
        /// </summary>
        /// <returns>The image filter string.</returns>
        public static string GetImageFilterString() => ImageGalleryConfigAccess.GetImageFilterString();

        /// <summary>
        /// Retrieves the supported image formats.
        /// </summary>
        /// <returns>List of supported image formats.</returns>
        public static string GetSupportedImageFormats() => ImageGalleryConfigAccess.GetSupportedImageFormats();

        /// <summary>
        /// Retrieves the supported image file size in bytes.
        /// </summary>
        /// <returns>The supported image size in bytes.</returns>
        public static long GetSupportedImageSizeInBytes() => ImageGalleryConfigAccess.GetSupportedImageSizeInBytes();


        /// <summary>
        /// Retrieves the Gallery like toggle update delayed duration.
        /// </summary>
        /// <returns>Like Update Duration.</returns>
        public static int GetGalleryLikeUpdateDuration() => ImageGalleryConfigAccess.GetGalleryLikeUpdateDuration();

        /// <summary>
        /// Retrieves the gallery Upload Consumption Limit.
        /// </summary>
        /// <returns>Upload Consumption Space.</returns>
        public static long GetGalleryUploadLimit() => ImageGalleryConfigAccess.GetGalleryUploadLimit();


        /// <summary>
        /// Retrieves the Exif removal array.
        /// </summary>
        /// <returns> Exif removal array.</returns>
        public static int[] GetExIfRemovalArray() => ImageGalleryConfigAccess.GetExIfRemovalArray();

        /// <summary>
        /// Retrieves the oasis wallpaper id.
        /// </summary>
        /// <returns> Oasis wallpaper id.</returns>
        public static string GetOasisWallpaperId() => ImageGalleryConfigAccess.GetOasisWallpaperId();

        /// <summary>
        /// Retrieves the gallery rules URL.
        /// </summary>
        /// <returns>Gallery rules URL.</returns>
        public static string GetGalleryRulesURL() => ImageGalleryConfigAccess.GetGalleryRulesURL();

        /// <summary>
        /// Retrieves the upload banner URL.
        /// </summary>
        /// <returns>Upload banner URL.</returns>
        public static string GetUploadBannerURL() => ImageGalleryConfigAccess.GetUploadBannerURL();

        /// <summary>
        /// Retrieves the upload banner title.
        /// </summary>
        /// <returns>Upload banner title.</returns>
        public static string GetUploadBannerTitle() => ImageGalleryConfigAccess.GetUploadBannerTitle();

        /// <summary>
        /// Retrieves the upload banner button text.
        /// </summary>
        /// <returns>Upload banner Button Text.</returns>
        public static string GetUploadBannerButtonText() => ImageGalleryConfigAccess.GetUploadBannerButtonText();

        /// <summary>
        /// Retrieves the upload banner button parameter.
        /// </summary>
        /// <returns>Upload banner Button Parameter.</returns>
        public static string GetUploadBannerButtonParameter() => ImageGalleryConfigAccess.GetUploadBannerButtonParameter();

        /// <summary>
        /// Retrieves the upload banner description.
        /// </summary>
        /// <returns>Upload banner description.</returns>
        public static string GetUploadBannerDescription() => ImageGalleryConfigAccess.GetUploadBannerDescription();

        /// <summary>
        /// Retrieves the Game Name Sync days.
        /// </summary>
        /// <returns>Game Name Sync.</returns>
        public static int GetGameNameSyncDays() => ImageGalleryConfigAccess.GetGameNameSyncDays();

        /// <summary>
        /// Reset Gallery config from registry.
        /// </summary>
        public static void ResetGalleryConfigInRegistry() => ImageGalleryConfigAccess.ResetGalleryConfigInRegistry();
    }
}
