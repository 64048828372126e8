/*
 * Builds the image gallery's cloud endpoint addresses. Each CloudURLStore property returns a new
 * ImageGalleryCloudUrl. The base address is read from an ImageGalleryStore on every access. Most
 * properties choose between a "/api/imagegallery/v4" path and an older unversioned, v2 or v3 path
 * according to IsBaseUrlV4ConfigEnabled; a few always use one form.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utility
{
	using System.Linq;

	/// <summary>
	/// Wraps one URL string; because every CloudURLStore property builds a new instance, changing
	/// one instance's URL does not affect another caller's.
	/// </summary>
	public class ImageGalleryCloudUrl
	{
		#region Constructor
		public ImageGalleryCloudUrl()
		{

		}
		#endregion

		#region Properties
		public string URL { get; set;}
		#endregion

	}

	public static class CloudURLStore
	{
		/// <summary>
		/// False when the gallery's disabled-feature list contains "BASEURL_V4". It is computed
		/// once, during static initialization, so later changes to that list don't switch paths;
		/// being public and not readonly, it can be reassigned, and the switched properties read it
		/// on each access.
		/// </summary>
		public static bool IsBaseUrlV4ConfigEnabled = !Config.ImageGalleryConfig.GalleryDisabledFeatures().Contains("BASEURL_V4");

		#region Fields
		private static readonly ImageGalleryStore _store = new ImageGalleryStore();
        /// <summary>
        /// Read from the store on every access, so no base address is cached here.
        /// </summary>
        private static string BaseUrlNoCache { get => _store.ImageGalleryBaseUrlNoCache; }
        /// <summary>
        /// Example: with a base of B, this yields B + "/api/imagegallery/v4".
        /// </summary>
        private static string BaseUrlNoCacheV4 { get => BaseUrlNoCache + "/api/imagegallery/v4"; }
        #endregion

        /// <summary>
        /// With the flag on this is B/api/imagegallery/v4/images/by-section/, otherwise
        /// B/api/imagegallery/v2/images/by-section/; the trailing slash lets a segment be appended
        /// directly.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllImagesMetadataBySectionV2Url => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/images/by-section/" : BaseUrlNoCache + "/api/imagegallery/v2/images/by-section/" };
        /// <summary>
        /// Always uses the v4 path, whatever the flag says.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllGameNames => new ImageGalleryCloudUrl() { URL = BaseUrlNoCacheV4 + "/applist/games" };

        public static ImageGalleryCloudUrl ImagesCountMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/image/like/id/" : BaseUrlNoCache + "/api/imagegallery/useractions/image/like/id/" };
        /// <summary>
        /// Always uses the unversioned guest path, even when the flag is on.
        /// </summary>
        public static ImageGalleryCloudUrl AnonymouseImagesCountMetadataUrl => new ImageGalleryCloudUrl() { URL = BaseUrlNoCache + "/api/imagegallery/guestactions/image/like/id/" };

        public static ImageGalleryCloudUrl DeleteUserUploadedImageUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/image/id/" : BaseUrlNoCache + "/api/imagegallery/useractions/image/id/" };
        public static ImageGalleryCloudUrl GetAllImagesUserActionMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/" : BaseUrlNoCache + "/api/imagegallery/useractions/" };

        /// <summary>
        /// With the flag off this uses the v3 path rather than an unversioned one.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllImagesDynamiContentMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/images/dynamic-content" : BaseUrlNoCache + "/api/imagegallery/v3/images/dynamic-content" };

        public static ImageGalleryCloudUrl GetImageCollectionRecentTSUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/image-collections/lastupdated" : BaseUrlNoCache + "/api/imagegallery/image-collections/lastupdated" };
        public static ImageGalleryCloudUrl GetAllImageCollectionsMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/image-collections" : BaseUrlNoCache + "/api/imagegallery/image-collections" };
        public static ImageGalleryCloudUrl CreateUserImageMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/image" : BaseUrlNoCache + "/api/imagegallery/useractions/image" };
        /// <summary>
        /// This and PatchUploadUrl ignore the flag and always use the unversioned path.
        /// </summary>
        public static ImageGalleryCloudUrl CreateUserMultipleImagesMetadataUrl => new ImageGalleryCloudUrl() { URL = BaseUrlNoCache + "/api/imagegallery/useractions/image/batch" };
        public static ImageGalleryCloudUrl PatchUploadUrl => new ImageGalleryCloudUrl() { URL = BaseUrlNoCache + "/api/imagegallery/useractions/image/uploadurls" };
		/// <summary>
		/// Resolves to the same address as DeleteUserUploadedImageUrl in both cases.
		/// </summary>
		public static ImageGalleryCloudUrl CreateUserImageEditMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/image/id/" : BaseUrlNoCache + "/api/imagegallery/useractions/image/id/" };
		/// <summary>
		/// With the flag on this matches CreateUserImageMetadataUrl; with it off it differs by its
		/// v3 segment.
		/// </summary>
		public static ImageGalleryCloudUrl GetUserImageMetadataUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/useractions/image" : BaseUrlNoCache + "/api/imagegallery/v3/useractions/image" };

        public static ImageGalleryCloudUrl GetImageTagsUrl => new ImageGalleryCloudUrl() { URL = IsBaseUrlV4ConfigEnabled ? BaseUrlNoCacheV4 + "/tags" : BaseUrlNoCache + "/api/imagegallery/tags" };

        /// <summary>
        /// This and the next property always use the v4 path.
        /// </summary>
        public static ImageGalleryCloudUrl GetAllLastupdatedV4Url => new ImageGalleryCloudUrl() { URL = BaseUrlNoCacheV4 + "/image-hash/lastupdated" };
        public static ImageGalleryCloudUrl GetAllUserLastupdatedV4Url => new ImageGalleryCloudUrl() { URL = BaseUrlNoCacheV4 + "/image-hash/user/lastupdated" };
    }
}
