/*
 * Collects the parameter keys and fixed values used to build analytics requests, so the code that
 * writes them and the code that reads them use the same spelling. Most keys are snake_case words,
 * while PropertyId and ClientId use short forms. Several names share a value. EVENTCATEGORY and
 * TIMINGCATEGORY are both "category", and the two LABEL keys are "label". EVENTVALUE, ITEM_VALUE
 * and VALUE are all "value". A dictionary keyed by these strings therefore holds only one entry
 * for each shared value.
 */
namespace GoogleAnalytics.Constants
{
	public static class ParameterNames
	{
		public const string PropertyId = "tid";

		public const string ANONYMIZE_IP = "anonymize_ip";
		public const string ANONYMIZE_IP_DEFAULT_VALUE = "1";
		
	    public const string EVENT_PARAM_ITEMS_NAME = "items";
	    public const string EVENT_TIMESTAMP = "timestamp";
	    public const string EVENT_ENGAGEMENT_TIME = "engagement_time_msec";
	    public const string EVENT_ID = "event_id";
	    public const string ClientId = "cid";
	    public const string SESSION_ID = "session_id";

		public const string SCREEN_RESOLUTION = "screen_resolution";
		public const string VIEWPORTSIZE = "viewport_size";
		public const string Encoding = "encoding";
		public const string SCREENCOLORS = "screen_colors";
		public const string USERLANGUAGE = "language";
		/// <summary>
		/// This is a composite format string: string.Format with 1920 and 1080 gives "1920x1080".
		/// </summary>
		public const string SCREEN_RESOLUTION_FORMAT = "{0}x{1}";
		/// <summary>
		/// With 24 this gives "24-bits".
		/// </summary>
		public const string SCREEN_COLORS_FORMAT = "{0}-bits";

		public const string HITTYPE = "type";
		public const string SCREENNAME = "screen_name";

		public const string APP_NAME = "app_name";
		public const string APP_ID = "app_id";
		public const string APP_VERSION = "app_version";
		public const string AppInstallerId = "app_installer_id";

		public const string EVENTCATEGORY = "category";
		public const string EVENTACTION = "action";
		public const string EVENTLABEL = "label";
		public const string EVENTVALUE = "value";

		public const string TIMINGCATEGORY = "category";
		public const string TIMINGVARIABLE = "variable";
		public const string TIMINGSPAN = "timespan";
		public const string TIMINGLABEL = "label";

		public const string REQUEUE_MESSAGE = "message";

		public const string EXCEPTION_DESCRIPTION = "description";
		public const string EXCEPTION_ISFATAL = "is_fatal";
		/// <summary>
		/// These pair with EXCEPTION_ISFATAL, and the flag values are the strings "0" and "1", not
		/// booleans.
		/// </summary>
		public const string EXCEPTION_NOT_FATAL_VALUE = "0";
		public const string EXCEPTION_FATAL_VALUE = "1";
		public const string EXCEPTION_VALIDATION_FAILURE = "validation";
		public const string EXCEPTION_TYPE = "exception_class";
		public const string ITEM_PROPERTY_PREFIX = "item";
		public const string ITEM_NAME = "name";
		public const string ITEM_VALUE = "value";
		public const string DIMENSION_NAME = "dimension_name";
		public const string DIMENSION_VALUE = "dimension_value";
		public const string VALUE = "value";
		public const string LAUNCH = "event_Launch";
		public const string DEVICEINFO = "DeviceInfo";
		public const string PLATFORM_NAME = "platform_name";
		public const string OS_COUNTRY_NAME = "country_from_os";
    }
}
