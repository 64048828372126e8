/*
 * Builds the addresses the image gallery uses to reach its cloud API. Each public property returns
 * a new ImageGalleryCloudUrl whose URL is a base address from a shared ImageGalleryStore plus a
 * fixed path, and most of them also carry VERSION_1. For most endpoints, BaseUrlCommon picks the
 * base from a configuration check on every read. Two user-image endpoints always use the no-cache
 * base. Nothing is cached here, so a change to the store's base addresses or to the
 * disabled-features list shows up on the next property read.
 */
namespace IXVEVO.Omen.ImageGalleryCommonLib.Utility
{
    public class ImageGalleryCloudUrl
    {
        public string URL { get; set; }
        public string Version { get; set; }
    }

    public static class CloudURLStore
    {
        /// <summary>
        /// One store instance is shared by every property, and the base addresses are read through
        /// it on each access rather than copied once.
        /// </summary>
        private static readonly ImageGalleryStore _store = new ImageGalleryStore();

        private static string BaseUrlNoCache
        {
            get { return _store.ImageGalleryBaseUrlNoCache; }
        }

        private static string BaseUrl
        {
            get { return _store.ImageGalleryBaseUrl; }
        }

        /// <summary>
        /// True unless "BASEURL_NO_CACHE" appears in the gallery's disabled-features list. The list
        /// is queried on every call, so a change to it applies to the next URL built.
        /// </summary>
        private static bool IsBaseUrlNoCacheConfigEnabled()
        {
            return !IXVEVO.Omen.ImageGalleryCommonLib.Config.ImageGalleryConfig.GalleryDisabledFeatures().Contains("BASEURL_NO_CACHE");
        }


        /// <summary>
        /// Picks the base for most endpoints: the no-cache base while that feature is enabled,
        /// otherwise the regular base. For example, with the feature listed as disabled,
        /// GetAllImagesMetadataUrl yields BaseUrl + "/api/imagegallery".
        /// </summary>
        private static string BaseUrlCommon
        {
            get 
            {
                if (IsBaseUrlNoCacheConfigEnabled())
                {
                    return BaseUrlNoCache;
                }
                else
                {
                    return BaseUrl;
                }
            }
        }

        /// <summary>
        /// Version tag attached to most endpoints. Properties that do not set it leave Version
        /// null.
        /// </summary>
        private static readonly string VERSION_1 = "1";

        public static ImageGalleryCloudUrl GetAllImagesMetadataUrl
        {
            get
            {
                // A new object is built on every read, so a caller that changes URL or Version
                // does not affect other callers.
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery",
                    Version = VERSION_1
                };
            }
        }

        /// <summary>
        /// These two entries set no Version. The section path ends with a slash, so text a caller
        /// appends becomes the last path segment.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllImagesMetadataBySectionV2Url { get { return new ImageGalleryCloudUrl() { URL = BaseUrlCommon + "/api/imagegallery/v2/images/by-section/" };  }}
        public static ImageGalleryCloudUrl GetAllGameNames { get { return new ImageGalleryCloudUrl() { URL = BaseUrlCommon + "/api/applist/games" }; } }

        /// <summary>
        /// The URL ends in "/like/id/", so an image ID appended to it becomes the final segment.
        /// DeleteUserUploadedImageUrl below follows the same pattern.
        /// </summary>
        public static ImageGalleryCloudUrl ImagesCountMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/useractions/image/like/id/",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl DeleteUserUploadedImageUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/useractions/image/id/",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl GetLastChangedUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/lastupdated",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl GetAllImagesUserActionMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/useractions/",
                    Version = VERSION_1
                };
            }
        }

        /// <summary>
        /// No Version is set here, unlike the neighbouring entries.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllImagesDynamiContentMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl() { URL = BaseUrlCommon + "/api/imagegallery/v3/images/dynamic-content" };
            }
        }

        public static ImageGalleryCloudUrl GetImageCollectionRecentTSUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/image-collections/lastupdated",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl GetAllImageCollectionsMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/image-collections",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl CreateUserImageMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/useractions/image",
                    Version = VERSION_1
                };
            }
        }

        /// <summary>
        /// Uses BaseUrlNoCache directly and skips the disabled-features check that BaseUrlCommon
        /// applies. GetUserImageMetadataUrl below does the same.
        /// </summary>
        public static ImageGalleryCloudUrl CreateUserImageEditMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlNoCache + "/api/imagegallery/useractions/image/id/",
                    Version = VERSION_1
                };
            }
        }

        public static ImageGalleryCloudUrl GetUserImageMetadataUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlNoCache + "/api/imagegallery/v3/useractions/image"
                };
            }
        }

        public static ImageGalleryCloudUrl GetImageTagsUrl
        {
            get
            {
                return new ImageGalleryCloudUrl()
                {
                    URL = BaseUrlCommon + "/api/imagegallery/tags",
                    Version = VERSION_1
                };
            }
        }
    }
}
