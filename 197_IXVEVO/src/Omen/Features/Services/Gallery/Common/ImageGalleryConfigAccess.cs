using System;
using System.Collections.Generic;
using System.Net;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common
{
    /// <summary>
    /// Cache of the remote gallery config: read from the stored copy when one exists, else
    /// downloaded once and stored. Missing keys fall back to built-in defaults.
    /// </summary>
    public class ImageGalleryConfigAccess
    {
        private const string IMAGEGALLERY_CONFIG = "GetImageGalleryConfigDetails";
        private static readonly object ConfigLock = new object();
        private static JObject GalleryConfig;

        private static readonly ICollection<string> DefaultDisabledFeatures = new HashSet<string> { "USER_UPLOADS", "MY_SCREENSHOTS" };

        internal static readonly Lazy<ICollection<string>> _lazyDisabledFeatures = new Lazy<ICollection<string>>(() =>
        {
            GetValue(ImageGalleryConfig.GALLERY_DISABLE_FEATURES, out HashSet<string> disabledFeatures);
            return (ICollection<string>)disabledFeatures ?? DefaultDisabledFeatures;
        });

        protected ImageGalleryConfigAccess()
        {
        }

        internal static string GetConfigFileName()
        {
            switch (new OCCCommonStore().CurrentStack)
            {
                case ServerStack.Dev:
                    return ImageGalleryConfig.GALLERY_CONFIG_FILE_NAME + "-dev";
                case ServerStack.Staging:
                    return ImageGalleryConfig.GALLERY_CONFIG_FILE_NAME + "-stg";
                default:
                    return ImageGalleryConfig.GALLERY_CONFIG_FILE_NAME;
            }
        }

        /// <summary>
        /// Clears the stored copy so the next load downloads the config again.
        /// </summary>
        internal static void ResetGalleryConfigInRegistry()
        {
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(IMAGEGALLERY_CONFIG, string.Empty);
            LoadConfig(true);
        }

        private static void LoadConfig(bool reset)
        {
            lock (ConfigLock)
            {
                if (GalleryConfig != null && !reset)
                {
                    return;
                }

                try
                {
                    if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(IMAGEGALLERY_CONFIG, out string galleryConfig, (string)null) &&
                        !string.IsNullOrEmpty(galleryConfig))
                    {
                        GalleryConfig = JObject.Parse(galleryConfig);
                    }
                    else
                    {
                        GalleryConfig = DownloadConfig();
                    }
                }
                catch (Exception ex)
                {
                    typeof(ImageGalleryConfigAccess).LogError("Failed to load the gallery config. Exception: " + ex.Message);
                }
            }
        }

        private static JObject DownloadConfig()
        {
            if (!Networking.IsInternetAvailable)
            {
                return null;
            }

            var config = HttpRequestHelper.DownloadType<JObject>(new HttpRequestBuilder
            {
                Endpoint = ImageGalleryConfig.GALLERY_CONFIG_SERVICE_URL + "/" + GetConfigFileName()
            }, out HttpStatusCode statusCode);
            if (statusCode != HttpStatusCode.OK || config == null)
            {
                return null;
            }

            OmenCommandCenterSettingsProvider.TrySetValueToSettings(IMAGEGALLERY_CONFIG, config.ToString());
            return config;
        }

        internal static bool GetValue<T>(string key, out T value)
        {
            value = default;
            try
            {
                LoadConfig(false);
                if (GalleryConfig != null && GalleryConfig.TryGetValue(key, out var contentValue) && contentValue != null)
                {
                    value = contentValue.ToObject<T>();
                    return true;
                }
            }
            catch (Exception ex)
            {
                typeof(ImageGalleryConfigAccess).LogError("Failed to read gallery config key " + key + ". Exception: " + ex.Message);
            }

            return false;
        }

        private static int GetPositive(string key, int defaultValue)
        {
            GetValue(key, out int value);
            return value <= 0 ? defaultValue : value;
        }

        private static string GetString(string key, string defaultValue = null)
        {
            GetValue(key, out string value);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        internal static int GetRefreshRate()
        {
            GetValue(ImageGalleryConfig.GALLERY_CACHE_REFRESH_RATE, out int refreshRate);
            return refreshRate;
        }

        internal static int GetWallpaperTitleMaxLength() => GetPositive(ImageGalleryConfig.GALLERY_WALLPAPER_TITLE_MAX_LENGTH, 40);

        internal static int GetGameNameMaxLength() => GetPositive(ImageGalleryConfig.GALLERY_GAME_NAME_MAX_LENGTH, 64);

        internal static string GetImageFilterString() => GetString(ImageGalleryConfig.GALLERY_IMAGE_FILTER_STRING,
            "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png;");

        internal static string GetSupportedImageFormats() => GetString(ImageGalleryConfig.GALLERY_SUPPORTED_IMAGE_FORMATS);

        public static long GetSupportedImageSizeInBytes()
        {
            GetValue(ImageGalleryConfig.GALLERY_UPLOAD_IMAGE_MAX_SIZE, out long imageMaxSize);
            return imageMaxSize;
        }

        internal static int GetGalleryLikeUpdateDuration() => GetPositive(ImageGalleryConfig.GALLERY_LIKE_UPDATE_DURATION, 300);

        internal static long GetGalleryUploadLimit()
        {
            GetValue(ImageGalleryConfig.UPLOAD_CONSUMPTION_LIMIT, out long uploadLimit);
            // 2 GiB when unset.
            return uploadLimit <= 0 ? 2147483648L : uploadLimit;
        }

        internal static int[] GetExIfRemovalArray()
        {
            GetValue(ImageGalleryConfig.UPLOAD_EXIF_REMOVAL_ARRAY, out int[] exifArray);
            return exifArray == null || exifArray.Length == 0 ? ImageGalleryConstants.DEFAULT_EXIF_REMOVAL_ARRAY : exifArray;
        }

        internal static string GetOasisWallpaperId()
        {
            GetValue(ImageGalleryConfig.OASIS_WALLPAPER_ID, out string oasisWallpaperId);
            // Anything but a 36-character id falls back to the stack's default wallpaper.
            if (string.IsNullOrEmpty(oasisWallpaperId) || oasisWallpaperId.Length != 36)
            {
                oasisWallpaperId = new OCCCommonStore().CurrentStack == ServerStack.Production
                    ? "17c22b0a-2852-4981-bbb2-c83653617ffc"
                    : "fb12bd51-8b3b-4662-9de3-d79496cb08c6";
            }

            return oasisWallpaperId;
        }

        public static Dictionary<string, string> GetImageQualityParameters()
        {
            GetValue(ImageGalleryConfig.UPLOAD_QUALITY_PARAMS, out JObject imageQualityParams);
            var keys = new[] { ImageGalleryConfig.IMAGE_HEIGHT, ImageGalleryConfig.IMAGE_WIDTH, ImageGalleryConfig.IMAGE_RATIO_MIN, ImageGalleryConfig.IMAGE_RATIO_MAX };
            var defaults = new[] { 1080.ToString(), 1920.ToString(), 1.77.ToString(), 1.78.ToString() };
            var imagesDimension = new Dictionary<string, string>();
            for (int i = 0; i < keys.Length; i++)
            {
                imagesDimension.Add(keys[i], imageQualityParams == null ? defaults[i] : imageQualityParams[keys[i]].ToString());
            }

            return imagesDimension;
        }

        internal static string GetGalleryRulesURL() => GetString(ImageGalleryConfig.GALLERY_RULES_URL, "https://community.gallery-host.example/documents/communityRules");

        internal static string GetUploadBannerURL() => GetString(ImageGalleryConfig.UPLOAD_BANNER_URL);

        internal static string GetUploadBannerTitle() => GetString(ImageGalleryConfig.UPLOAD_BANNER_TITLE);

        internal static string GetUploadBannerButtonText() => GetString(ImageGalleryConfig.UPLOAD_BANNER_BUTTON_TEXT);

        internal static string GetUploadBannerButtonParameter() => GetString(ImageGalleryConfig.UPLOAD_BANNER_BUTTON_PARAMETER);

        internal static string GetUploadBannerDescription() => GetString(ImageGalleryConfig.UPLOAD_BANNER_DESCRIPTION);

        internal static int GetGameNameSyncDays() => GetPositive(ImageGalleryConfig.GAME_NAME_SYNC_DAYS, 15);
    }
}
