/*
 * Holds the homepage (System Vitals) analytics names and reports each view or click on two
 * channels: the base class's TrackViewWithTrackId or TrackEvent, and an App Center
 * "UIActivityEvent" text message. View methods pass an empty track id and a path such as
 * "/SystemVitals". Event methods pass a category, an action, a label, a value and false. The value
 * is 0 except in overview clicks. HomeModule calls SetCurrentModule at load; the widgets call the
 * RAM methods.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

namespace IXVEVO.Omen.Features.Services.Homepage.Module
{
    internal class HomeModuleAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Expression-bodied, so each read returns the same literal; the view names are paths
        /// starting with "/".
        /// </summary>
        internal static string HomeModuleViewName => "/SystemVitals";
        internal static string AdvancedViewModelAnalyticsName => "/SystemVitalsAdvanced";
        internal static string SystemVitalsInfoViewModelViewName => "/SystemVitalsInformation";
        internal static string HomeModuleName => "SystemVitals";
        /// <summary>
        /// Action and label strings; "launch" and "fromSystemVitalsCard" are shared by the overview
        /// and network booster events.
        /// </summary>
        internal static string AppStopClickAction => "stopProcess";
        internal static string OverviewClickAction => "launch";
        internal static string ThirdMenuClickAction => "tabClicked";
        internal static string OverviewClickLaunchLabel => "fromSystemVitalsCard";
        internal static string TemperatureToggleAction => "TemperatureToggle";
        internal static string TemperatureToggleInfoClickedAction => "TemperatureToggleInfoClicked";
        internal static string NetworkBooster => "NetworkBooster";

        // ram upgrade
        internal static string RAMWidget => "RAMWidget";
        /// <summary>
        /// Action names and feature name for the RAM upgrade widget.
        /// </summary>
        internal static string HoverRAMWidgetUpgradeIconAction => "HoverRAMWidgetUpgradeIcon";
        internal static string RAMCTAClickedAction => "RAMCTAClicked";
        internal static string RAMFeatureName => "RAMUpgrade";

        /// <summary>
        /// Sets the module name on the shared service instance that AnalyticsLocator exposes.
        /// </summary>
        internal static void SetCurrentModule()
        {
            AnalyticsLocator.AnalyticsService.CurrentModule = HomeModuleName;
        }

        /// <summary>
        /// The App Center message repeats the path, for example "ViewData=/SystemVitalsAdvanced".
        /// </summary>
        internal static void TrackAdvancedView()
        {
            TrackViewWithTrackId(string.Empty, AdvancedViewModelAnalyticsName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"ViewData={AdvancedViewModelAnalyticsName}");
        }

        internal static void TrackHomeControlV2ViewModelView()
        {
            TrackViewWithTrackId(string.Empty, HomeModuleViewName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"ViewData={HomeModuleViewName}");
        }

        internal static void TrackSystemInfoView()
        {
            TrackViewWithTrackId(string.Empty, SystemVitalsInfoViewModelViewName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"ViewData={SystemVitalsInfoViewModelViewName}");
        }

        /// <summary>
        /// Uses the literal "/FeatureHighlightDialog" rather than a property. SysVitalsWidget calls
        /// it when the tip popup becomes visible.
        /// </summary>
        internal static void TrackRamWigetUpgradeTipView()
        {
            TrackViewWithTrackId(string.Empty, "/FeatureHighlightDialog");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "ViewData=/FeatureHighlightDialog");
        }

        /// <summary>
        /// The app name is sent only as the event label. The App Center message carries just
        /// category and action, for example "Category=SystemVitals, Action=stopProcess".
        /// </summary>
        internal static void TrackAppStopClickEvent(string appName)
        {
            TrackEvent(HomeModuleName, AppStopClickAction, appName, 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={HomeModuleName}, Action={AppStopClickAction}");
        }

        /// <summary>
        /// The only event whose category and value come from the caller. The label is always
        /// "fromSystemVitalsCard".
        /// </summary>
        internal static void TrackOverviewClickEvent(string category, long value)
        {
            TrackEvent(category, OverviewClickAction, OverviewClickLaunchLabel, value, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={category}, Action={OverviewClickAction}");
        }

        internal static void TrackThirdMenuClickEvent(string label)
        {
            TrackEvent(HomeModuleName, ThirdMenuClickAction, label, 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={HomeModuleName}, Action={ThirdMenuClickAction}");
        }

        internal static void TrackTemperatureToggleEvent(string label)
        {
            TrackEvent(HomeModuleName, TemperatureToggleAction, label, 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={HomeModuleName}, Action={TemperatureToggleAction}");
        }

        /// <summary>
        /// The label is fixed at "NA" since this event has no caller-supplied detail.
        /// </summary>
        internal static void TrackTemperatureTooltipToggleEvent()
        {
            TrackEvent(HomeModuleName, TemperatureToggleInfoClickedAction, "NA", 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={HomeModuleName}, Action={TemperatureToggleInfoClickedAction}");
        }

        /// <summary>
        /// Reuses the overview's "launch" action and "fromSystemVitalsCard" label under the
        /// "NetworkBooster" category, with value 0.
        /// </summary>
        internal static void TrackNetworkBoosterToggleEvent()
        {
            TrackEvent(NetworkBooster, OverviewClickAction, OverviewClickLaunchLabel, 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={NetworkBooster}, Action={OverviewClickAction}");
        }

        /// <summary>
        /// Sent with the fixed label "N/A" when the mouse enters the upgrade icon.
        /// </summary>
        internal static void TrackHoverRAMWidgetUpgradeIconEvent()
        {
            TrackEvent(RAMWidget, HoverRAMWidgetUpgradeIconAction, "N/A", 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={RAMWidget}, Action={HoverRAMWidgetUpgradeIconAction}");
        }

        /// <summary>
        /// Passes the caller's label through under the "RAMWidget" category with the
        /// "RAMCTAClicked" action.
        /// </summary>
        internal static void TrackClickRAMWidgetCATButtonEvent(string label)
        {
            TrackEvent(RAMWidget, RAMCTAClickedAction, label, 0L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={RAMWidget}, Action={RAMCTAClickedAction}");
        }

        /// <summary>
        /// Delegates to AnnouncementDialogAnalytics with "RAMUpgrade"; unlike the other methods
        /// here, no App Center message is sent.
        /// </summary>
        internal static void GotItClickedEvent()
        {
            AnnouncementDialogAnalytics.GotItClicked(RAMFeatureName);
        }
    }
}
