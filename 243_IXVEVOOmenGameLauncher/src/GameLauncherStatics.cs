/*
 * Shared constants for the launcher. They include settings keys read by the boost prompt, event
 * category, action and label strings, view names that begin with a slash, a numeric launch delay,
 * and two page addresses for production and staging.
 */
namespace IXVEVO.Omen.GameLauncher
{
    /// <summary>
    /// The fields are static readonly rather than const. Referencing assemblies therefore read the
    /// current values at run time instead of compiling in copies.
    /// </summary>
    public static class GameLauncherStatics
    {
        /// <summary>
        /// BoostAll and DontAskAgainBoost are the settings keys read by
        /// ShouldDisplayBoostNotification. BoostAll also serves as an event action through
        /// BoostAllEventAction, so changing its value changes both the stored key and the reported
        /// action.
        /// </summary>
        public static readonly string BoostAll = "BoostAll";
        /// <summary>
        /// A value does not always match its field name: BoostAllDisabledEventAction carries
        /// BoosterAllDisabled. Consumers only ever see the value.
        /// </summary>
        public static readonly string BoostAllDisabledEventAction = "BoosterAllDisabled";
        public static readonly string BoostAllEnabledEventAction = "BoosterAllEnabled";
        public static readonly string BoostAllEventAction = BoostAll;
        public static readonly string BoostNoEventAction = "BoostNo";
        public static readonly string BoostNotificationCheckBoxEventAction = "DoNotShowCheckbox";
        /// <summary>
        /// The category and the view name both refer to the boost popup. As with the ModuleNameView
        /// fields, the view name carries a leading slash.
        /// </summary>
        public static readonly string BoostNotificationEventCategory = "GameBoosterPopup";
        public static readonly string BoostNotificationViewName = "/GameBoosterPopup";
        public static readonly string BoostYesEventAction = "BoostYes";
        public static readonly string DontAskAgainBoost = "DontAskAgainBoost";
        /// <summary>
        /// These labels differ in case (Yes, No and NA versus success, error, artwork and
        /// screenshots), and ordinary string equality treats case as significant.
        /// </summary>
        public static readonly string EventLabelNA = "NA";
        public static readonly string EventLabelNo = "No";
        public static readonly string EventLabelYes = "Yes";
        public static readonly string EventLabelSuccess = "success";
        public static readonly string EventLabelError = "error";
        public static readonly string EventLabelArtwork = "artwork";
        public static readonly string EventLabelScreenshots = "screenshots";
        public static readonly int GameLaunchDelay = 10000;
        public static readonly string MyGamesModuleNameView = "/MyGamesLauncher";
        public static readonly string MyGamesRecent = "Recent";
        public static readonly string MyGamesTimeSpent = "TimeSpent";
        public static readonly string MyGamesLast7Days = "Last7Days";
        public static readonly string MyGamesLast24Hours = "Last24Hours";
        
        /// <summary>
        /// The field names in this group mix upper case, snake case and Pascal case. Their values
        /// are all plain words, and only the value is used at run time.
        /// </summary>
        public static readonly string GAME_BOOSTED = "GameBoosted"; 
        public static readonly string BOOSTER_CONFIG = "BoosterConfig";
        public static readonly string LIBRARY_SCREEN = "LibraryScreen";
        public static readonly string SearchUsed = "SearchUsed"; 
        public static readonly string RemoveGame = "RemoveGame"; 
        public static readonly string AddGameToFavorites = "AddGameToFavorites"; 
        public static readonly string RemoveGameFromFavorites = "RemoveGameFromFavorites"; 
        public static readonly string AddGamesPlusIconClicked = "AddGamesPlusIconClicked"; 
        public static readonly string CancelAddGames = "CancelAddGames";
        public static readonly string No_games_selected = "No_games_selected"; 
        public static readonly string AddGamesButtonClicked = "AddGamesButtonClicked"; 

        public static readonly string MyGamesGameTimeModuleNameView = "/MyGamesGameTime";
        public static readonly string SelectViewGameTimeTab = "SelectViewGameTimeTab";
        public static readonly string SelectViewLauncherTab = "SelectViewLauncherTab";
        public static readonly string SelectGameTimeView = "SelectGameTimeView";

        public static readonly string Launch = "Launch";
        public static readonly string GameopediaGameNotFound = "GameopediaGameNotFound";
        public static readonly string GameopediaDataMissing = "GameopediaDataMissing";
        public static readonly string GameopediaDownloadTime = "GameopediaDownloadTime";
        public static readonly string BrowseButtonClicked = "BrowseButtonClicked";
        public static readonly string BrowseCancelButtonClicked = "BrowseCancelButtonClicked";
        public static readonly string BrowseOKButtonClicked = "BrowseOKButtonClicked";

        public static readonly string ViewChallenges = "ViewChallenges";
        public static readonly string TurnOnGameTimeTracking = "TurnOnGameTimeTracking";
        public static readonly string TurnOffGameTimeTracking = "TurnOffGameTimeTracking";
        /// <summary>
        /// These two are a display title and a web-view parameter name, not event actions like
        /// their neighbours.
        /// </summary>
        public static readonly string GFNValuePropTitle = "GeForce Now";
        public static readonly string GFNValuePropWebViewParameter = "GFNWebViewPath";
        public static readonly string SeeAllClicked = "SeeAllClicked";

        //Launch Games
        public static readonly string LaunchGame = "LaunchGame";
        /// <summary>
        /// These are variants of LaunchGame, told apart by suffix: the ellipses menu, the details
        /// view and the hover play button.
        /// </summary>
        public static readonly string LaunchGameEllipsesPlay = "LaunchGameEllipsesPlay";
        public static readonly string LaunchGameDetailsPlay = "LaunchGameDetailsPlay";
        public static readonly string LaunchGameHoverPlay = "LaunchGameHoverPlay";

        //GFN
        public static readonly string GeForceNowValuePropWithPromo = "GeForceNowValuePropWithPromo";
        public static readonly string GeForceNowValuePropWithoutPromo = "GeForceNowValuePropWithoutPromo";
        public static readonly string RecallGFNValueProp = "RecallGFNValueProp";        
        public static readonly string GFNPromoLinkClicked = "GFNPromoLinkClicked";

        /// <summary>
        /// The production and staging addresses point to the same page path and differ only in the
        /// host prefix.
        /// </summary>
        public static readonly string Production_URL = "https://gaminghub.example/documents/modals/gfn";
        public static readonly string Staging_URL = "https://stg-gaminghub.example/documents/modals/gfn";
    }
}
