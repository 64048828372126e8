/*
 * Lists notification subcategories with implicit values 0 through 24 in declaration order, with
 * the gallery members forming the last block.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationSubCategory
    {
        VERSION_UPDATES,
        /// <summary>
        /// NotificationCategory also has a FEATURE_UPDATES member, numbered 2 there but 1 here, so
        /// compare values by enum type and not by name alone.
        /// </summary>
        FEATURE_UPDATES,
        STATE_CHANGE,
        RELATION_CHANGE,
        BLOCK,
        UNBLOCK,
        GAMERHANDLE_AVATAR_CHANGE,
        SOCIAL_PRIVACY_CHANGE,
        REMOVED,
        GAME_INFORMATION_PRIVACY_CHANGE,
        REQUEST_RECEIVED,
        REQUEST_ACCEPTED,
        REQUEST_ACCEPTED_ACK,
        REQUEST_RECALL,
        REQUEST_DECLINED,
        GALLERY_GLOBAL_PUBLISHED,
        GALLERY_PUBLISHED,
        GALLERY_SUBMITTED,
        GALLERY_DELETED,
        GALLERY_REMOVED,
        GALLERY_REJECTED,
        GALLERY_REJECTED_AV,
        GALLERY_DEACTIVATED,
        GALLERY_NEW_IMAGE_COUNT,
        GALLERY_ACTION_REQUIRED,

    }
}
