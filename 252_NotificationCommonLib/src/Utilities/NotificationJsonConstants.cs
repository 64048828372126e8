/*
 * String keys held as static readonly fields rather than const, so callers read the current values
 * at run time instead of copies made when they were compiled.
 */
namespace NotificationCommonLib.Utilities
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
