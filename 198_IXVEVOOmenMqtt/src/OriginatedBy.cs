/*
 * Two string values for a notification's OriginatedBy field: USER or SERVER.
 */
namespace IXVEVO.Omen.Mqtt
{
    public static class OriginatedBy
    {
        public static readonly string USER = "USER";

        public static readonly string SERVER = "SERVER";
    }
}
