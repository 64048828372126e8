/*
 * Holds the numeric and name-only codes used for gallery analytics actions, categories and labels,
 * plus enums for upload progress, wallpaper state and user actions. In each analytics enum, the
 * explicitly numbered members come first, and the name-only members after them take implicit
 * values continuing from the last explicit one.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utility
{
    /// <summary>
    /// Source order does not set these numbers: LaunchPriorPreview is 174 even though it is listed
    /// after LaunchNextPreview at 175. All values in this enum are distinct, so casting an int back
    /// yields a single name.
    /// </summary>
    public enum AnalyticsEventActionNames
    {
        Launch = 45,
        Like = 168,
        Unlike = 169,
        SetAsBackground = 171,
        DownloadImage = 172,
        LaunchPreview = 173,
        LaunchNextPreview = 175,
        LaunchPriorPreview = 174,
        UploadTabClicked = 229,
        UploadStatusTabClicked = 230,
        InitiateUpload = 231,
        SubmitImageForUpload = 232,
        GalleryTabClicked = 233,
        Browse = 234,
        GalleryGuidelinesandUserConductRules = 235,
        GameNameTooltip = 236,
        UploadSuccessful = 237,
        UploadFailed = 238,
        ClickImage = 239,
        DeleteUploadedImage = 240,
        UploadLimit = 247,
        UploadFailedImgQuality = 248,
        WallpaperTitleTooltip = 249,
        UploadRetry = 250,
        UploadRemove = 251,
        PleaseResizeError = 252,
        CropClicked = 253,
        LikeLoggedIn = 254,
        LikeNonLoggedIn = 255,
        UnlikeLoggedIn = 256,
        UnlikeNonLoggedIn = 257,

        // Names the gallery module (051) reports by name only (ToString / nameof); they have no fixed analytics id.
        AUTHOR_IMAGELIKE,
        /// <summary>
        /// Members without an initializer continue from the previous value, so AUTHOR_IMAGELIKE
        /// above is 258, this one is 259, and the run ends at WallpaperSetAsBackground = 294.
        /// Inserting or reordering a name here shifts every later value.
        /// </summary>
        AUTHOR_IMAGEUNLIKE,
        AUTHOR_LEFT_ARROW_CLICK,
        AUTHOR_MYPAGE_IMAGELIKE_ACCOUNTSTATUS,
        AUTHOR_RIGHT_ARROW_CLICK,
        Banner,
        BrowseBtnPressed,
        BrowseMultipleImagesClicked,
        Click,
        DeleteClick,
        GalleryImageDownloadSuccessView,
        GalleryMainWallpaperView,
        GalleryModuleLaunchPreview,
        HPOGUploadsGameTitleToolTipEnter,
        HPOGUploadsWallpaperTitleToolTipEnter,
        HP_Wallpaper_Liked,
        HeartClick,
        HeartUnclick,
        LearnMoreAboutGalleryAndNotAWinnerMessageClicked,
        OMENGalleryNavigateBackwardClick,
        OMENGalleryNavigateForwardClick,
        OpenWallpaperFromOCC,
        PreviewClicked,
        PreviewLeftClicked,
        PreviewRightClicked,
        SelectImageFirstFailure,
        ShowUploadLimitPopup,
        UWP_Wallpaper_Liked,
        UploadFailedToSave,
        UploadGuidelineClick,
        UploadPopup,
        ViewDetailsClick,
        WALLPAPER_DOWNLOAD_FINISHED,
        WALLPAPER_SET_AS_BACKGROUND,
        WallpaperGalleryGameNameMouseHover,
        WallpaperGalleryTitleMouseHover,
        WallpaperSetAsBackground
    };

    public enum AnalyticsEventCategoryNames
    {
        Gallery = 25,

        // Names the gallery module (051) reports by name only (ToString / nameof); they have no fixed analytics id.
        GalleryModuleEvents,
        /// <summary>
        /// GalleryModuleEvents above follows Gallery = 25 and so is 26, making this member 27, with
        /// WallpaperGallery ending at 35.
        /// </summary>
        GalleryUploadImage,
        GalleryUserActions,
        HPOGUploads,
        IMAGE_GALLERY,
        PictureUpload,
        SERVICES,
        UWP_Wallpaper_Gallery,
        Wallpaper,
        WallpaperGallery
    }

    public enum AnalyticsEventLabelNames
    {
        NA = 3,
        upload_image_resolution = 4,
        ShowAll = 51,
        Pending = 52,
        Published = 53,
        Denied = 54,
        ActionRequired = 55,
        MaxLimitReached = 56,
        RemoveImagesLinkClicked = 57,
        UploadFailed = 58,

        // Names the gallery module (051) reports by name only (ToString / nameof); they have no fixed analytics id.
        ApplicationGameToolTip,
        /// <summary>
        /// ApplicationGameToolTip above follows UploadFailed = 58 and so is 59. This Gallery label
        /// is therefore 60, not the category value 25.
        /// </summary>
        Gallery,
        GalleryBrowseButton,
        Gallery_Upload_ActionRequiredTab,
        Gallery_Upload_DeniedTab,
        Gallery_Upload_PendingTab,
        Gallery_Upload_PublishedTab,
        Gallery_Upload_ShowAllTab,
        HoverEvent,
        Multiple,
        OMENMainWallpaperView,
        UploadGuideline,
        UploadWallpaperGuidelinesLink,
        Versioned,
        WallpaperGalleryGameInfo
    };

    /// <summary>
    /// No explicit values, so NOT_STARTED is 0 and FAILED is 3, and default(WallPaperUploadStatus)
    /// is NOT_STARTED.
    /// </summary>
    public enum WallPaperUploadStatus
    {
        NOT_STARTED,
        INPROGRESS,
        COMPLETED,
        FAILED
    };

    /// <summary>
    /// Values follow declaration order from PENDING = 0 to ACTION_REQUIRED = 10, so inserting a
    /// member renumbers all the ones after it.
    /// </summary>
    public enum WallPaperState
    {
        PENDING,
        ACTIVE,
        PUBLISHED,
        REJECTED,
        MANUAL_APPROVAL_NEEDED,
        DELETED,
        DENIED,
        APPROVED,
        DEACTIVATED,
        UPLOAD_FAILED,
        ACTION_REQUIRED

    };

    public enum OmenUserActions
    {
        Login_Complete = 0,
        Upload_Complete = 1,
        Delete_Complete = 2
    }
}
