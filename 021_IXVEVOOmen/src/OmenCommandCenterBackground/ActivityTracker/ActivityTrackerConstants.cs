/*
 * Shared names and numbers for activity tracking: process names, a stored key name, a day length
 * and a header name.
 */
using System.Net.Http;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker
{
    internal static class ActivityTrackerConstants
    {
        internal const string OMEN_COMMAND_PROCESS_NAME = "OmenCommandCenter";
        internal const string NOT_IN_FG_PROCESS_NAME = "Background";
        internal const string LAST_SEND_TIME = "LastSendTime";
        /// <summary>
        /// Milliseconds in one day: 24 × 60 × 60 × 1000 = 86400000.
        /// </summary>
        internal const int MILLISECOND_IN_DAY = 86400000;
        internal const string AUTH_HEADER = "Client-ID";
    }
}
