/*
 * Loads the image gallery's JSON configuration once into a shared static object and serves typed
 * settings from it. Loading tries a copy cached in the registry first and otherwise downloads the
 * file for the current server stack, saving a successful download back to the registry. Every
 * getter reads through RetrieveConfigValue and GetValue, which trigger a reload when nothing is
 * loaded yet. Most getters replace a missing or invalid value with a built-in default, while some
 * return the type's default (null or 0) instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Config;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;

namespace IXVEVO.Omen.ImageGalleryCommonLib
{
    public class ImageGalleryConfigAccess
    {
        /// <summary>
        /// Gallery Config
        /// </summary>
        private static JObject GalleryConfig;

        /// <summary>
        /// One slot, so only one caller at a time can run the load inside GetConfig.
        /// </summary>
        private static readonly SemaphoreSlim Semaphores = new SemaphoreSlim(1);

        /// <summary>
        /// Registry key under which the downloaded config JSON is cached between runs.
        /// </summary>
        private const string IMAGEGALLERY_CONFIG = "GetImageGalleryConfigDetails";

        #region Feature For Disablement

        /// <summary>
        /// Fallback used when the config has no disable-features entry.
        /// </summary>
        private static readonly ICollection<string> DefaultDisabledFeatures = new HashSet<string> { "USER_UPLOADS", "MY_SCREENSHOTS" };

        /// <summary>
        /// Disabled Features of the image gallery
        /// </summary>
        public static readonly Lazy<ICollection<string>> LazyDisabledFeatures = new Lazy<ICollection<string>>(() =>
        {
            // Lazy runs this body only once, so the first caller blocks until a load finishes
            // rather than caching the defaults too early.
            if (GalleryConfig == null)
            {
                // The value is cached once, so wait for the config load to finish before reading it.
                Task.Run(() => GetConfig()).GetAwaiter().GetResult();
            }

            // A missing key leaves the out value null, which selects the defaults below.
            RetrieveConfigValue(ImageGalleryConfig.GALLERY_DISABLE_FEATURES, out HashSet<string> disabledFeaturesContent);

            ICollection<string> disabledFeatures = disabledFeaturesContent;

            // The result is cached for the life of the process, so a later reset or reload does
            // not change it.
            return disabledFeatures ?? DefaultDisabledFeatures;
        });

        #endregion Feature For Disablement

        protected ImageGalleryConfigAccess()
        {
            // Forces a reload (registry, then download) each time an instance is constructed.
            GetConfig(true);
        }

        public static JObject GalleryConfigFile => GalleryConfig;

        public static string GetConfigFileName()
        {
            OCCCommonStore commonStore = new OCCCommonStore();

            const string defaultGalleryConfig = "omengh-gallery-config-1.0";

            // The stack picks a suffix, for example Dev gives "omengh-gallery-config-1.0-dev".
            // Production and any unlisted stack use the bare name.
            switch (commonStore.CurrentStack)
            {
                case ServerStack.Dev:
                    return defaultGalleryConfig + "-dev";

                case ServerStack.Staging:
                    return defaultGalleryConfig + "-stg";

                case ServerStack.Production:
                    return defaultGalleryConfig;

                default:
                    return defaultGalleryConfig;
            }
        }

        /// <summary>
        /// Reset ImageGallery config in Registry 
        /// </summary>
        public static void ResetGalleryConfigInRegistry()
        {
            // Clearing the cached JSON makes the reload below skip the registry branch and
            // download the file again.
            OmenCommandCenterRegistry.TrySetValueToSettings(IMAGEGALLERY_CONFIG, string.Empty);
            OMENEventSource.Log.Info("Reset galleryConfig in registry");

            GetConfig(true);
        }

        /// <summary>
        /// Get ImageGallery config 
        /// </summary>
        public static async Task GetConfig(bool reset = false)
        {
            try
            {
                await Semaphores.RunFuncWithLockAsync(() =>
                {
                    // Without reset, an already loaded config is kept. With reset, the config is
                    // re-read even if one is loaded.
                    if (GalleryConfig == null || reset)
                    {
                        try
                        {
                            // The registry copy wins whenever it is present and non-empty, so a
                            // download only happens on first run or after
                            // ResetGalleryConfigInRegistry.
                            if (OmenCommandCenterRegistry.TryGetValueFromSettings(IMAGEGALLERY_CONFIG, out string galleryConfig) &&
                                !string.IsNullOrEmpty(galleryConfig))
                            {
                                GalleryConfig = JObject.Parse(galleryConfig);
                            }
                            else
                            {
                                OMENEventSource.Log.Info("GalleryConfig download started");
                                // GetConfigAsync returns an already completed task, so this wait
                                // does not block on I/O. A failed download yields null, which
                                // clears GalleryConfig.
                                GalleryConfig = GetConfigAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse failure leaves GalleryConfig at its previous value.
                            OMENEventSource.Log.Error("Failed to ImageGallery config file. Exception: $" + ex.Message);
                        }
                    }

                    // The result is unused; it only satisfies the lock helper's Task-returning
                    // delegate.
                    return Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Catches failures raised outside the inner try, such as those from taking the
                // lock, and also reports them as an event.
                OMENEventSource.Log.Error("Failed to ImageGallery config file. Exception: $" + ex.Message);
                VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", "GetConfig: Failed to ImageGallery config file. Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Get ImageGallery config 
        /// </summary>
        public static Task<JObject> GetConfigAsync()
        {
            JObject result = null;
            var watch = new Stopwatch();

            try
            {
                if (Networking.IsInternetAvailable)
                {
                    // The file name depends on the server stack, see GetConfigFileName.
                    var url = "https://content.gallery-host.example/config/" + GetConfigFileName();
                    OMENEventSource.Log.Info("GalleryConfig download URL : " + url);
                    watch.Start();
                    HttpStatusCode statusCode;
                    var callResult = HttpRequestHelper.DownloadType<JObject>(new HttpRequestBuilder()
                    {
                        Endpoint = url
                    }, out statusCode);
                    watch.Stop();
                    OMENEventSource.Log.Info("GalleryConfig download call complete with status code : " + statusCode.ToString());
                    OMENEventSource.Log.Info("GalleryConfig download call time elapsed : " + watch.ElapsedMilliseconds.ToString());
                    // Only an OK response is kept. Any other status returns null and leaves the
                    // registry untouched.
                    if (statusCode == HttpStatusCode.OK)
                    {
                        result = callResult;
                        OMENEventSource.Log.Info("GalleryConfig download complete");
                        // Save ImageGallery config in the registry
                        OmenCommandCenterRegistry.TrySetValueToSettings(IMAGEGALLERY_CONFIG, result.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to get gallery config. Exception: $" + ex.Message);
            }

            return Task.FromResult(result);
        }

        internal static int[] GetExIfRemovalArray()
        {
            RetrieveConfigValue("UPLOAD_EXIF_REMOVAL_ARRAY", out int[] exifArray);

            // An empty array counts as missing, so the built-in list is used.
            if (exifArray == null || exifArray.Length == 0)
            {
                exifArray = ImageGalleryConstants.DEFAULT_EXIF_REMOVAL_ARRAY;
            }

            return exifArray;
        }

        /// <summary>
        /// Sets value to default and returns false when no config is loaded, when the key is absent
        /// or null, or when the token cannot convert to T. Conversion errors are logged rather than
        /// thrown.
        /// </summary>
        public static bool GetValue<T>(string key, out T value)
        {
            value = default;

            try
            {
                if (GalleryConfig == null)
                {
                    // Starts a forced load when nothing has been loaded yet.
                    GetConfig(true);
                }

                if (GalleryConfig != null && GalleryConfig.TryGetValue(key, out var contentValue) && contentValue != null)
                {
                    value = contentValue.ToObject<T>();
                    return true;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to ImageGallery config file. Exception: $" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Retrieve the value, associated the key, from the ImageGallery config
        /// </summary>
        /// <typeparam name="T">type of the value to be retrieved</typeparam>
        /// <param name="key">configuration key</param>
        /// <param name="value">value returned from configuration</param>
        /// <returns>Returns true if the key is available, else false</returns>
        public static bool RetrieveConfigValue<T>(string key, out T value)
        {
            return GetValue(key, out value);
        }

        #region GET APIs

        public static int GetRefreshRate()
        {
            // No fallback, so a missing key returns 0.
            RetrieveConfigValue(ImageGalleryConfig.GALLERY_CACHE_REFRESH_RATE, out int refreshRate);
            return refreshRate;
        }

        [ExcludeFromCodeCoverage]
        public static int GetWallpaperTitleMaxLength()
        {
            RetrieveConfigValue("GALLERY_WALLPAPER_TITLE_MAX_LENGTH", out int wallpaperTitleMaxLength);
            // Zero or negative values, including a missing key, fall back to 40 characters.
            if (wallpaperTitleMaxLength <= 0)
            {
                wallpaperTitleMaxLength = 40;
            }
            return wallpaperTitleMaxLength;
        }

        public static int GetGameNameMaxLength()
        {
            RetrieveConfigValue("GALLERY_GAME_NAME_MAX_LENGTH", out int gameNameMaxLength);
            if (gameNameMaxLength <= 0)
            {
                gameNameMaxLength = 64;
            }
            return gameNameMaxLength;
        }

        public static string GetImageFilterString()
        {
            RetrieveConfigValue("GALLERY_IMAGE_FILTER_STRING", out string imageFilterString);
            if (string.IsNullOrEmpty(imageFilterString))
            {
                imageFilterString = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png;";
            }
            return imageFilterString;
        }

        public static string GetSupportedImageFormats()
        {
            // Returns null when the key is missing; callers must handle that.
            RetrieveConfigValue("GALLERY_SUPPORTED_IMAGE_FORMATS", out string supportedImageFormats);
            return supportedImageFormats;
        }

        public static long GetSupportedImageSizeInBytes()
        {
            // No fallback, so a missing key returns 0.
            RetrieveConfigValue("GALLERY_UPLOAD_IMAGE_MAX_SIZE", out long imageMaxSize);
            return imageMaxSize;
        }

        public static int GetGalleryLikeUpdateDuration()
        {
            RetrieveConfigValue("GALLERY_LIKE_UPDATE_DURATION", out int likeUpdateDuration);
            // The default applies to missing, zero or negative values.
            if (likeUpdateDuration <= 0)
            {
                likeUpdateDuration = 300;
            }
            return likeUpdateDuration;
        }

        public static long GetGalleryUploadLimit()
        {
            RetrieveConfigValue("UPLOAD_CONSUMPTION_LIMIT", out long uploadLimit);
            if (uploadLimit <= 0)
            {
                // Default limit used when the key is missing or non-positive.
                uploadLimit = 2147483648L;
            }
            return uploadLimit;
        }

        public static string GetOasisWallpaperId()
        {
            RetrieveConfigValue("OASIS_WALLPAPER_ID", out string oasisWallpaperId);
            // Only a 36-character value, the length of a hyphenated GUID string, is accepted.
            // Anything else is replaced per stack, and Production has its own id.
            if (string.IsNullOrEmpty(oasisWallpaperId) || oasisWallpaperId.Length != 36)
            {
                switch (new OCCCommonStore().CurrentStack)
                {
                    case ServerStack.Dev:
                        oasisWallpaperId = "fb12bd51-8b3b-4662-9de3-d79496cb08c6";
                        break;
                    case ServerStack.Staging:
                        oasisWallpaperId = "fb12bd51-8b3b-4662-9de3-d79496cb08c6";
                        break;
                    case ServerStack.Production:
                        oasisWallpaperId = "17c22b0a-2852-4981-bbb2-c83653617ffc";
                        break;
                    default:
                        oasisWallpaperId = "fb12bd51-8b3b-4662-9de3-d79496cb08c6";
                        break;
                }
            }

            return oasisWallpaperId;
        }

        public static Dictionary<string, string> GetImageQualityParameters()
        {
            // Always holds the same four keys, filled either from the config object or from fixed
            // defaults.
            Dictionary<string, string> imagesDimension = new Dictionary<string, string>();

            // The config entry is read as a nested JSON object whose four values are copied as
            // strings.
            RetrieveConfigValue("UPLOAD_QUALITY_PARAMS", out JObject imageQualityParams);

            if (imageQualityParams == null)
            {
                // Defaults describe 1920x1080 with an aspect ratio between 1.77 and 1.78, which
                // brackets 16:9 (about 1.778).
                imagesDimension.Add("IMAGE_HEIGHT", 1080.ToString());
                imagesDimension.Add("IMAGE_WIDTH", 1920.ToString());
                imagesDimension.Add("IMAGE_RATIO_MIN", 1.77.ToString());
                imagesDimension.Add("IMAGE_RATIO_MAX", 1.78.ToString());
            }
            else
            {
                imagesDimension.Add("IMAGE_HEIGHT", imageQualityParams["IMAGE_HEIGHT"].ToString());
                imagesDimension.Add("IMAGE_WIDTH", imageQualityParams["IMAGE_WIDTH"].ToString());
                imagesDimension.Add("IMAGE_RATIO_MIN", imageQualityParams["IMAGE_RATIO_MIN"].ToString());
                imagesDimension.Add("IMAGE_RATIO_MAX", imageQualityParams["IMAGE_RATIO_MAX"].ToString());
            }

            return imagesDimension;
        }

        public static string GetGalleryRulesURL()
        {
            RetrieveConfigValue("GALLERY_RULES_URL", out string galleryRulesURL);
            // Missing or empty values fall back to the built-in rules page.
            if (string.IsNullOrEmpty(galleryRulesURL))
            {
                galleryRulesURL = "https://community.gallery-host.example/documents/communityRules";
            }
            return galleryRulesURL;
        }

        public static string GetUploadBannerURL()
        {
            // The banner getters below have no defaults and return null when their key is missing.
            RetrieveConfigValue("UPLOAD_BANNER_URL", out string uploadBannerURL);
            return uploadBannerURL;
        }

        public static string GetUploadBannerTitle()
        {
            RetrieveConfigValue("UPLOAD_BANNER_TITLE", out string uploadBannerTitle);
            return uploadBannerTitle;
        }

        public static string GetUploadBannerButtonText()
        {
            RetrieveConfigValue("UPLOAD_BANNER_BUTTON_TEXT", out string uploadBannerButtonText);
            return uploadBannerButtonText;
        }

        public static string GetUploadBannerButtonParameter()
        {
            RetrieveConfigValue("UPLOAD_BANNER_BUTTON_PARAMETER", out string uploadBannerButtonParameter);
            return uploadBannerButtonParameter;
        }

        public static string GetUploadBannerDescription()
        {
            RetrieveConfigValue("UPLOAD_BANNER_DESCRIPTION", out string uploadBannerDescription);
            return uploadBannerDescription;
        }

        public static int GetGameNameSyncDays()
        {
            RetrieveConfigValue("GAME_NAME_SYNC_DAYS", out int gameNameSyncDays);
            // Missing or non-positive values default to 15 days.
            if (gameNameSyncDays <= 0)
            {
                gameNameSyncDays = 15;
            }

            return gameNameSyncDays;
        }

        #endregion GET APIs
    }
}
