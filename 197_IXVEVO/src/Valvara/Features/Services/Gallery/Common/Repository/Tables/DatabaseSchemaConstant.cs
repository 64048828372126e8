namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    /// <summary>
    /// Column names of the gallery tables, as the table classes declare them.
    /// </summary>
    public static class DatabaseSchemaConstant
    {
        public const string WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID = "ID";
        public const string WALLPAPERS_TABLE_COLUMN_NAME = "Name";
        public const string WALLPAPERS_TABLE_COLUMN_TITLE = "Title";
        public const string WALLPAPERS_TABLE_COLUMN_DESCRIPTION = "Description";
        public const string WALLPAPERS_TABLE_COLUMN_SIZE = "Size";
        public const string WALLPAPERS_TABLE_COLUMN_WIDTH = "Width";
        public const string WALLPAPERS_TABLE_COLUMN_HEIGHT = "Height";
        public const string WALLPAPERS_TABLE_COLUMN_AUTHOR = "Author";
        public const string WALLPAPERS_TABLE_COLUMN_SECTION = "Section";
        public const string WALLPAPERS_TABLE_COLUMN_GLOBAL_HOST = "GlobalHost";
        public const string WALLPAPERS_TABLE_COLUMN_CHINA_HOST = "ChinaHost";
        public const string WALLPAPERS_TABLE_COLUMN_THUMBNAIL_URL = "ThumbnailUrl";
        public const string WALLPAPERS_TABLE_COLUMN_THUMBNAIL_FILEHASH = "ThumbnailFileHash";
        public const string WALLPAPERS_TABLE_COLUMN_WALLPAPER_URL = "WallpaperUrl";
        public const string WALLPAPERS_TABLE_COLUMN_WALLPAPER_FILEHASH = "WallpaperFileHash";
        public const string WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH = "DownloadPath";
        public const string WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID = "ImageCollectionId";
        public const string WALLPAPERS_TABLE_COLUMN_CREATED_AT = "CreatedAt";
        public const string WALLPAPERS_TABLE_COLUMN_UPDATED_AT = "UpdatedAt";
        public const string WALLPAPERS_TABLE_COLUMN_USER_LIKE = "IsUserLiked";
        public const string WALLPAPERS_TABLE_COLUMN_LIKE_COUNT = "LikeCount";
        public const string WALLPAPERS_TABLE_COLUMN_PREVIEW_KEY = "PreviewKey";
        public const string WALLPAPERS_TABLE_COLUMN_STATUS = "Status";
        public const string WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH_TEMP = "DownloadPathTemp";
        public const string WALLPAPERS_TABLE_COLUMN_GAME_NAMEKEY = "GameNameKey";
        public const string WALLPAPERS_TABLE_COLUMN_USER_CLICKED = "IsUserClicked";
        public const string WALLPAPERS_TABLE_COLUMN_AVATAR_NAME = "AvatarName";
        public const string WALLPAPERS_TABLE_COLUMN_ANONYMOUS_USER_LIKE = "IsAnonymousUserLike";
        public const string TAGINFO_TABLE_COLUMN_TAG_KEY = "TagKey";
        public const string IMAGE_COLLECTION_COLUMN_COVER_PICTURE = "CoverPicture";
    }
}
