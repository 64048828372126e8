/*
 * Declares Prism publish/subscribe event types for window size, width and state changes, removed
 * notification strings, and recommendation hover and load analytics parameters, letting components
 * exchange these without direct references.
 */
using IXVEVO.Omen.Core.Common.Enums;
using Newtonsoft.Json;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class WindowSizeChange : PubSubEvent<WindowInfo> { }

    public class WindowWidthChange : PubSubEvent<double> { }

    public class NotificationRemoved : PubSubEvent<string> { }

    public class WindowStateChanged : PubSubEvent<System.Windows.WindowState> { }

    public class RecommendationHoverAnalytics : PubSubEvent<AnalyticsParameters> { }

    public class RecommendationLoadedAnalytics : PubSubEvent<AnalyticsParameters> { }
}
