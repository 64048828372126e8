using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utility
{
    /// <summary>
    /// Values shared by the gallery UI, the gallery background task and the notifications.
    /// </summary>
    public static class ImageGalleryConstants
    {
        /// <summary>
        /// Names of the cross-process mutexes that keep one cache refresh, one user-action sync and
        /// one schema migration running at a time.
        /// </summary>
        public const string GALLERY_MUTEX_GUID = "Global\\{6B0F3F9E-2D4A-4C1B-9E7A-3F5D8C21A4B7}";
        public const string FETCHUSERACTIONS_MUTEX_GUID = "Global\\{A3C7E1D2-58B4-4F0E-8B6D-1E9F2A7C4D35}";
        public const string WALLPAPER_REPOSITORY_MUTEX_GUID = "Global\\{D41E8B7A-0C3F-4A96-B25E-7F1C9D3E6A08}";

        public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// EXIF property ids removed from uploads when the config names none: the GPS tags and the
        /// GPS IFD pointer.
        /// </summary>
        public static readonly int[] DEFAULT_EXIF_REMOVAL_ARRAY = { 0x0000, 0x0001, 0x0002, 0x0003, 0x0004, 0x0005, 0x0006, 0x0007, 0x001D, 0x8825 };

        /// <summary>
        /// Id of the uploaded image a notification asked the user to act on; null when none.
        /// </summary>
        public static string ActionRequiredImageId { get; set; }
    }
}
