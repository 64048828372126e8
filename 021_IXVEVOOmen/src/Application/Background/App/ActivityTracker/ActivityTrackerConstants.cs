/*
 * Shared constants for the activity tracker, including the request header name that TrackerApi
 * uses.
 */
namespace IXVEVO.Omen.Application.Background.App.ActivityTracker
{
    internal static class ActivityTrackerConstants
    {
        internal const string OMEN_COMMAND_PROCESS_NAME = "IXVEVO.Omen.OmenCommandCenter";
        internal const string LAST_SEND_TIME = "LastSendTime";
        /// <summary>
        /// 24*60*60*1000 gives 86,400,000, which fits within an int.
        /// </summary>
        internal const int MILLISECOND_IN_DAY = 24 * 60 * 60 * 1000;
        internal const string AUTH_HEADER = "Client-ID";
    }
}
