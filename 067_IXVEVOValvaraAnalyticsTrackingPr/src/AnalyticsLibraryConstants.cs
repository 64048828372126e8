/*
 * Shared constants for the analytics providers: invalid client-id patterns, default program
 * dimensions, a start-trigger timeout in milliseconds and user-agent fragments.
 */
namespace IXVEVO.Omen.AnalyticsTracking.Providers
{
    public static class AnalyticsLibraryConstants
    {
        public const string INVALID_CID_PATTERN = "%00%00%00%00%00%00";
        public const string INVALID_CID_DOT_PATTERN = ".";

        /// <summary>
        /// These dimensions are the default viewport height and width in AnalyticsProviderArgs.
        /// </summary>
        public const int ProgramHeight = 912;
        public const int ProgramWidth = 1280;

        public const int StartAnalayticsTriggerTimeoutMS = 2000;

        public const long Unknown = 0;

        public const string UserAgentString1 = "Mozilla/5.0 (";
        public const string UserAgentString2 = "; WOW64; Trident/7.0; rv:11.0) like Gecko";
    }


}
