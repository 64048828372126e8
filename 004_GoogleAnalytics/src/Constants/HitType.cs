/*
 * Defines the hit type strings for requeue, screen view, event, exception and timing hits.
 */
namespace GoogleAnalytics.Constants
{
	public static class HitType
	{
		public const string HitType_Requeue = "requeue";
		public const string HitType_Screenview = "screenview";
		public const string HitType_Event = "event";
		public const string HitType_Exception = "exception";
		public const string HitType_UserTiming = "timing";
	}
}
