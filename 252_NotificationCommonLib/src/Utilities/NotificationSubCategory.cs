/*
 * Lists notification subcategories with implicit values counting up from VERSION_UPDATES at 0, so
 * each member's number depends on its position.
 */
namespace NotificationCommonLib.Utilities
{
    public enum NotificationSubCategory
    {
        VERSION_UPDATES = 0,
        FEATURE_UPDATES,
        STATE_CHANGE, /*For gallery published*/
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
        INVITE,
        CANCEL,
        RESPONSE,
        CEASE,
        MISSEDCALL,
        GALLERY_GLOBAL_PUBLISHED,
        GALLERY_PUBLISHED,
        GALLERY_SUBMITTED,
        GALLERY_DELETED,
        GALLERY_REMOVED,
        GALLERY_REJECTED,
        GALLERY_REJECTED_AV,
        GALLERY_DEACTIVATED,
        GALLERY_NEW_IMAGE_COUNT,
        /// <summary>
        /// Last member, with value 29. Inserting a member anywhere above it renumbers every member
        /// after the insertion point.
        /// </summary>
        GALLERY_ACTION_REQUIRED,
    }
}
