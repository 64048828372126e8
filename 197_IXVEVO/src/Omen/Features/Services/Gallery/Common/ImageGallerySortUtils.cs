namespace IXVEVO.Omen.Features.Services.Gallery.Common
{
    /// <summary>
    /// Values of the sort settings kept as int in ImageGalleryStore. Order 0 is the store's
    /// default and lists newest first (SQL DESC); column 0 is the creation time.
    /// </summary>
    public static class ImageGallerySortUtils
    {
        public enum FeaturedCollectionsSortOrder
        {
            DESC = 0
        }

        public enum GlobalWallpapersSortColumn
        {
            CREATED_AT = 0
        }

        public enum GlobalWallpapersSortOrder
        {
            DESC = 0
        }
    }
}
