/*
 * Static helpers that turn performance-control screen loads and user actions into analytics calls
 * through the base class. The two Loaded methods report a page view with a fixed name and path.
 * The send methods build an event from a category, an action, an optional label and a value, and
 * return the send task. The eco-mode and offset helpers fix the category and action, so callers
 * pass only the part that varies.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.PerformanceControlModule
{
    internal sealed class PerformanceControlAnalytics : ModuleAnalyticsBase
    {
        internal static Task PerformanceControlLoaded()
        {
            return GetAnalyticsViewTask("PerformanceControl", "/performance_control");
        }

        internal static Task PerformanceControlDesktopLoaded()
        {
            return GetAnalyticsViewTask("PerformanceControl_Desktop", "/performance_control_desktop");
        }

        internal static Task PerformanceControlSendGA(string category, string action, string label = null, long value = 0)
        {
            var analyticsBuilder = GetOrCreateBuilder(category, action, label, value);
            return analyticsBuilder.SendAsync();
        }

        internal static Task PerformanceControlSendGACD(string moduleName, int moduleIndex, string category, string action, string label, long value = 0)
        {
            // Same as PerformanceControlSendGA, except that the module name is attached at the
            // given custom-dimension index before sending.
            var analyticsBuilder = GetOrCreateBuilder(category, action, label, value);
            return analyticsBuilder.SetCustomDimension(moduleIndex, moduleName).SendAsync();
        }

        internal static Task PerformanceControlSendAutoSwitchToEcoMode(bool isEnabled)
        {
            return PerformanceControlSendGA("PerformanceMode", isEnabled ? @"EnableAutoSwitchToEcoMode" : @"DisableAutoSwitchToEcoMode");
        }

        internal static Task PerformanceControlSendTpp(string tppOffset, long minBatteryValue)
        {
            // The offset string becomes the event label and the minimum battery value becomes the
            // numeric event value.
            return PerformanceControlSendGA("PerformanceMode", "TPPOn", tppOffset, minBatteryValue);
        }
    }
}
