/*
 * Key names for reading notification JSON fields; each must match the exact field name, including
 * case, in the payload.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public static class NotificationJsonConstants
    {
        public static readonly string USER_ID = "UserId";
        public static readonly string STATE = "State";
        public static readonly string GAMER_HANDLER = "GamerHandle";
        public static readonly string AVATAR_NAME = "AvatarName";
        public static readonly string RELATION_STATE = "RelationState";
        public static readonly string GLOBAL_HOST = "global_host";
        public static readonly string THUMBNAIL_KEY = "thumbnail_key";
    }
}
