/*
 * Shared string keys and a few settings for the games launcher: analytics event categories,
 * actions, labels and view names, registry value names and defaults for the booster and Omen AI
 * toggles, web addresses and config keys. Most members are constant text exposed either as static
 * readonly fields or as getter properties, and both give callers the same value every time.
 * ShouldRefreshOnLoad is the only member that can change at run time. Several member names differ
 * from the text they return, so callers should reference the member rather than repeat the
 * literal.
 */
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    public static class GameLauncherStatics
    {
        public static readonly string AddGamesButtonClicked = "AddGamesButtonClicked";
        public static readonly string AddGamesPlusIconClicked = "AddGamesPlusIconClicked";
        public static readonly string AddGameToFavorites = "AddGameToFavorites";
        /// <summary>
        /// The stored text reads BoosterAll rather than BoostAll, so the field name and its value
        /// do not match, and event reports carry the value.
        /// </summary>
        public static readonly string BoostAllDisabledEventAction = "BoosterAllDisabled";
        public static readonly string BoostAllEnabledEventAction = "BoosterAllEnabled";
        public static string BoostAll => "BoostAll";
        /// <summary>
        /// Initialized from the BoostAll property, so the analytics action and the BoostAll key
        /// always carry identical text.
        /// </summary>
        public static readonly string BoostAllEventAction = BoostAll;
        public static readonly string BOOSTER_CONFIG = "BoosterConfig";
        /// <summary>
        /// The boost-all default is true, the opposite of OmenAIGlobalToggleDefaultValue below.
        /// </summary>
        public static bool BoostAllDefaultValue => true;
        public static readonly string BoostNoEventAction = "BoostNo";
        public static readonly string BoostNotificationCheckBoxEventAction = "DoNotShowCheckbox";
        public static readonly string BoostNotificationEventCategory = "GameBoosterPopup";
        public static readonly string BoostNotificationViewName = "/GameBoosterPopup";
        public static readonly string BoostYesEventAction = "BoostYes";
        /// <summary>
        /// The only settable member is a process-wide flag that stays false until some caller sets
        /// it, and every reader of this class sees the same value.
        /// </summary>
        public static bool ShouldRefreshOnLoad { get; set; } = false;
        public static readonly string BrowseButtonClicked = "BrowseButtonClicked";
        public static readonly string BrowseCancelButtonClicked = "BrowseCancelButtonClicked";
        public static readonly string BrowseOKButtonClicked = "BrowseOKButtonClicked";
        public static readonly string CancelAddGames = "CancelAddGames";
        public static readonly string DontAskAgainBoost = "DontAskAgainBoost";
        /// <summary>
        /// Labels mix lowercase text (error, success) with capitalized text (NA, No, Yes), and
        /// default string comparison is case-sensitive, so any matching against them must use the
        /// exact casing.
        /// </summary>
        public static readonly string EventLabelError = "error";
        public static readonly string EventLabelNA = "NA";
        public static readonly string EventLabelNo = "No";
        public static readonly string EventLabelSuccess = "success";
        public static readonly string EventLabelYes = "Yes";
        public static readonly string FilterButtonClickedEventAction = "FilterButtonClicked";
        public static readonly string GAME_BOOSTED = "GameBoosted";
        /// <summary>
        /// A plain int with no unit stated here, so callers decide how the 10000 is applied.
        /// </summary>
        public static readonly int GameLaunchDelay = 10000;
        public static readonly string GeForceNowValuePropWithoutPromo = "GeForceNowValuePropWithoutPromo";
        public static readonly string GeForceNowValuePropWithPromo = "GeForceNowValuePropWithPromo";
        public static readonly string GFNPromoLinkClicked = "GFNPromoLinkClicked";
        public static readonly string GFNValuePropCreateAccountClicked = "GFNValuePropCreateAccountClicked";
        public static readonly string GFNValuePropTitle = "GeForce Now";
        public static readonly string GFNValuePropWebViewPromoParameter = "GFNWebViewPromoPath";
        public static readonly string GFNValuePropWebViewUserActionParameter = "GFNWebViewUserActionPath";
        public static string InstallGame => "InstallGame";
        public static readonly string Launch = "Launch";
        public static readonly string LaunchGame = "LaunchGame";
        public static readonly string LaunchGameDetailsPlay = "LaunchGameDetailsPlay";
        public static readonly string LaunchGameEllipsesPlay = "LaunchGameEllipsesPlay";
        public static readonly string LaunchGameHoverPlay = "LaunchGameHoverPlay";
        public static readonly string LIBRARY_SCREEN = "LibraryScreen";
        public static readonly string MyGamesGameTimeModuleNameView = "/MyGames.GameTime";
        public static readonly string MyGamesLast24Hours = "Last24Hours";
        public static readonly string MyGamesLast7Days = "Last7Days";
        public static readonly string MyGamesModuleNameView = "/MyGames.Launcher";
        public static readonly string MyGamesTimeSpent = "TimeSpent";
        public static readonly string No_games_selected = "No_games_selected";
        /// <summary>
        /// The production address of the GFN modal page; Staging_URL below points to the same path
        /// on a staging host, and choosing between them is left to callers.
        /// </summary>
        public static readonly string Production_URL = "https://hub.example/documents/modals/gfn";
        public static readonly string RecallGFNValueProp = "RecallGFNValueProp";
        public static readonly string RemoveGame = "RemoveGame";
        public static readonly string RemoveGameFromFavorites = "RemoveGameFromFavorites";
        public static readonly string SearchUsed = "SearchUsed";
        public static readonly string SeeAllClicked = "SeeAllClicked";
        public static readonly string SelectGameTimeView = "SelectGameTimeView";
        public static readonly string SelectViewGameTimeTab = "SelectViewGameTimeTab";
        public static readonly string SelectViewLauncherTab = "SelectViewLauncherTab";
        public static readonly string SortingAndGroupButtonClickedEventAction = "SortingAndGroupButtonClicked";
        public static readonly string Staging_URL = "https://stg-hub.example/documents/modals/gfn";
        public static readonly string TurnOffGameTimeTracking = "TurnOffGameTimeTracking";
        public static readonly string TurnOnGameTimeTracking = "TurnOnGameTimeTracking";
        public static readonly string ViewChallenges = "ViewChallenges";
        public static readonly string NavigatedFromWidget = "NavigatedFromWidget";
        /// <summary>
        /// Widget launch actions use block-bodied getters that return the same literal on each
        /// call, just like the readonly fields.
        /// </summary>
        public static string LaunchGameFavoriteWidget { get { return "LaunchGameFavoriteWidget"; } }
        public static string LaunchGameRecentWidget { get { return "LaunchGameRecentWidget"; } }
        #region GFNAnalytics
        public static string HasLaunchedGeForceNowGame { get { return "HasLaunchedGeForceNowGame"; } }
        #endregion

        #region GameWidget
        public static string Widget { get { return "Widget"; } }
        public static string Recent { get { return "Recent"; } }
        public static string Favorite { get { return "Favorite"; } }
        public static string ResizeWidgetClicked { get { return "ResizeWidgetClicked"; } }
        /// <summary>
        /// Several widget members drop the Widget prefix in their value: WidgetConfigureClicked
        /// yields ConfigureClicked and WidgetEllipseMenuClicked yields EllipseMenuClicked.
        /// </summary>
        public static string WidgetConfigureClicked { get { return "ConfigureClicked"; } }
        public static string WidgetEllipseMenuClicked { get { return "EllipseMenuClicked"; } }
        /// <summary>
        /// Values say Booster rather than Boost, so WidgetDisableBoost gives DisableBooster.
        /// </summary>
        public static string WidgetDisableBoost { get { return "DisableBooster"; } }
        public static string WidgetEnableBoost { get { return "EnableBooster"; } }
        public static string WidgetRemoveWidgetClicked { get { return "RemoveWidgetClicked"; } }
        public static string WidgetRightClicked { get { return "WidgetRightClicked"; } }
        public static string WidgetMyGames { get { return "WidgetMyGames"; } }
        public static string WidgetEventCategory { get { return "MyGamesWidget"; } }
        public static string GameDetails { get { return "GameDetails"; } }
        public static string GeForceNowBannerSeen { get { return "GeForceNowBannerSeen"; } }
        public static readonly string ClickPlatformLinkingIcon = "ClickPlatformLinkingIcon";
        #endregion

        #region PromoBanner
        public static string PromoBannerLoaded { get { return "PromoBannerLoaded"; } }
        public static string PromoBannerClicked { get { return "PromoBannerClicked"; } }
        public static string PromoBannerClosed { get { return "PromoBannerClosed"; } }
        #endregion

        #region GooglePlayGames
        /// <summary>
        /// The member name says FilteringChip, but the reported action is CategoryClicked.
        /// </summary>
        public static string FilteringChipClickedEventAction { get { return "CategoryClicked"; } }
        public static string GooglePlayGamesAlert { get { return "GooglePlayGamesRedirectionAlert"; } }
        /// <summary>
        /// This is a configuration key under which an address is looked up, not the address itself.
        /// </summary>
        public static string GooglePlayGamesUrlConfigKey { get { return "GPG_URL"; } }
        public static string BannerConfigFileUrl { get { return "https://content.example/config/banners-config"; } }
        public static string BannerDismissedKey { get { return "BannerDismissed"; } }
        public static string PromoSuffix { get { return "Promo"; } }
        #endregion

        #region Billboard
        public static string MyGamesRecent { get { return "MyGamesRecent"; } }
        public static string MyGamesFavorite { get { return "MyGamesFavorite"; } }
        #endregion

        #region OmenAI
        /// <summary>
        /// Name of the registry value that OmenAIToggleHelper reads and writes under the settings
        /// subkey to store the global Omen AI switch.
        /// </summary>
        public static string OmenAIGlobalToggle => "OmenAIGlobalToggle";
        /// <summary>
        /// OmenAIToggleHelper reads this registry value, with true as the fallback when it is
        /// absent, to decide how a missing global toggle is created.
        /// </summary>
        public static string FirstRunRegistryKey => "FirstRun";
        /// <summary>
        /// Because this is false, OmenAIToggleHelper creates a missing global toggle as false on
        /// every run, the first run included (true &amp;&amp; false is false), and it is also the
        /// fallback when the tooltip-shown value is read.
        /// </summary>
        public static bool OmenAIGlobalToggleDefaultValue => false;
        public static string OmenAiWidgetEventCategory => "AIWidget";
        /// <summary>
        /// Registry value name that OmenAIToggleHelper sets to true once the announcement keyed
        /// OmenAIToggle is hidden.
        /// </summary>
        public static string OmenAIToggleInfoTooltipShown => "OmenAIToggleInfoTooltipShown";
        /// <summary>
        /// OmenAIToggleHelper compares this against the key of each HideAnnouncementDialogEvent,
        /// and only this key marks the tooltip as shown.
        /// </summary>
        public static string OmenAIToggle => "OmenAIToggle";
        public static string AiToggleClicked => "AIToggleClicked";
        public static string OmenAIUndo => "OmenAIUndo";
        public static string OmenAINotificationAlert => "OmenAIRedirectionAlert";
        public static string OmenAINotificationEventLabel => "OmenAIRedirectToSettings";
        #endregion
    }
}
