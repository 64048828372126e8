/*
 * Prism event carrying a navigation target string, one of the constants below.
 */
using Prism.Events;

namespace OmenFeedback.Events
{
    public class NavEvent : PubSubEvent<string>
    {
		internal const string NAV_SUCCESS = "navToSuccess";
        internal const string NAV_ERROR = "navToError";
        internal const string NAV_CLOSE = "navToClose";
    }
}
