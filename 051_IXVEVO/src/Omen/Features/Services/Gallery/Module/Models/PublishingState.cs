namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    /// <summary>
    /// Publishing states of an uploaded wallpaper as the gallery service writes them in WallpaperUploads.State.
    /// </summary>
    public static class PublishingState
    {
        public const string PENDING = "PENDING";
        public const string ACTIVE = "ACTIVE";
        public const string APPROVED = "APPROVED";
        public const string REJECTED = "REJECTED";
        public const string DEACTIVATED = "DEACTIVATED";
        public const string MANUAL_APPROVAL_NEEDED = "MANUAL_APPROVAL_NEEDED";
        public const string ACTION_REQUIRED = "ACTION_REQUIRED";
    }
}
