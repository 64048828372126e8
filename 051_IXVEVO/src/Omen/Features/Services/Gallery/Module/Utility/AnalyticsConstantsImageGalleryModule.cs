namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// Module and view names the gallery reports to analytics (SetCurrentViewAndTrackView).
    /// </summary>
    public static class AnalyticsConstantsImageGalleryModule
    {
        public const string GalleryModule = "GalleryModule";
        public const string GalleryMainView = "GalleryMainView";
        public const string GalleryCommunityWallpaperView = "GalleryCommunityWallpaperView";
        public const string GalleryGlobalWallpaperView = "GalleryGlobalWallpaperView";
        public const string GalleryFeaturedCollectionView = "GalleryFeaturedCollectionView";
        public const string GallerySpotLightView = "GallerySpotLightView";
        public const string GalleryMyPageView = "GalleryMyPageView";
        public const string GalleryMyUploadView = "GalleryMyUploadView";
        public const string GalleryUploadShowAll = "GalleryUploadShowAll";
        public const string GalleryUploadApproved = "GalleryUploadApproved";
        public const string GalleryUploadPending = "GalleryUploadPending";
        public const string GalleryUploadUnapproved = "GalleryUploadUnapproved";
        public const string GalleryUploadActionRequired = "GalleryUploadActionRequired";
    }
}
