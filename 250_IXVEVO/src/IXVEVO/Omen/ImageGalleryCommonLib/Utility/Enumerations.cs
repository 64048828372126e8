using System;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Utility
{
    /// <summary>
    /// The Wallpaper Image Upload status constants.
    /// </summary>
    public enum WallPaperUploadStatus
    {
        /// <summary>
        /// Image upload is not yet started.
        /// </summary>
        NOT_STARTED,

        /// <summary>
        /// Image upload is in progress.
        /// </summary>
        INPROGRESS,

        /// <summary>
        /// Image upload is complete.
        /// </summary>
        COMPLETED,

        /// <summary>
        /// Image upload has failed.
        /// </summary>
        FAILED
    }

    /// <summary>
    /// The Wallpaper State constants.
    /// </summary>
    public enum WallPaperState
    {
        /// <summary>
        /// State is Pending.
        /// </summary>
        PENDING,

        /// <summary>
        /// State id Active.
        /// </summary>
        ACTIVE,

        /// <summary>
        /// State is Published.
        /// </summary>
        PUBLISHED,

        /// <summary>
        /// State is Rejected.
        /// </summary>
        REJECTED,

        /// <summary>
        /// State is Manual Approval Needed.
        /// </summary>
        MANUAL_APPROVAL_NEEDED,

        /// <summary>
        /// State is Deleted.
        /// </summary>
        DELETED,

        /// <summary>
        /// State is Denied.
        /// </summary>
        DENIED,

        /// <summary>
        /// State is Approved.
        /// </summary>
        APPROVED,

        /// <summary>
        /// State is Deactivate.
        /// </summary>
        DEACTIVATED,

        /// <summary>
        /// State is Upload Failed.
        /// </summary>
        UPLOAD_FAILED,

        /// <summary>
        /// State is Action Required.
        /// </summary>
        ACTION_REQUIRED
    }

    /// <summary>
    /// User Actions enum.
    /// </summary>
    public enum OmenUserActions
    {
        /// <summary>
        /// User has completed login.
        /// </summary>
        Login_Complete,

        /// <summary>
        /// User has completed upload.
        /// </summary>
        Upload_Complete,

        /// <summary>
        /// User has completed delete.
        /// </summary>
        Delete_Complete
    }

    /// <summary>
    /// Analytics Event categories
    /// </summary>

    public enum AnalyticsEventCategoryNames
    {
        /// <summary>
        /// These explicit numbers are the codes that identify events. Changing one makes events no
        /// longer match the codes used elsewhere.
        /// </summary>
        Gallery = 25
    }

    /// <summary>
    /// Analytics Event Labels
    /// </summary>
    public enum AnalyticsEventLabelNames
    {
        /// <summary>
        /// The values are not contiguous, and some names appear in more than one enum with
        /// different numbers. UploadFailed is 58 here and 238 as an action. Always cast from the
        /// enum that matches the field.
        /// </summary>
        NA = 3,
        upload_image_resolution = 4,
        ShowAll = 51,
        Pending = 52,
        Published = 53,
        Denied = 54,
        ActionRequired = 55,
        MaxLimitReached = 56,
        RemoveImagesLinkClicked = 57,
        UploadFailed = 58

    }

    /// <summary>
    /// Add new members with an explicit value. Without one, a new member takes the previous value
    /// plus one and can collide with a code already in use.
    /// </summary>
    public enum AnalyticsEventActionNames
    {
        Launch = 45,
        Like = 168,
        Unlike = 169,
        SetAsBackground = 171,
        DownloadImage = 172,
        LaunchPreview = 173,
        LaunchPriorPreview = 174,
        LaunchNextPreview = 175,
        UploadTabClicked = 229,
        UploadStatusTabClicked = 230,
        InitiateUpload = 231,
        SubmitImageForUpload = 232,
        Browse = 234,
        GalleryGuidelinesandUserConductRules = 235,
        GameNameTooltip = 236,
        UploadSuccessful = 237,
        UploadFailed = 238,
        ClickImage = 239,
        DeleteUploadedImage = 240,
        UploadLimit = 247,
        UploadFailedImgQuality = 248,
        WallpaperTitleTooltip = 249
    }

}
