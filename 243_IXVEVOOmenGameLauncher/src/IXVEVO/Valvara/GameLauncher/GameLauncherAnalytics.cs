/*
 * Records analytics for the My Games launcher screens and the boost notification. Each method
 * picks a category, an action and a label and hands them to helpers inherited from
 * ModuleAnalyticsBase. Methods that return a Task build an event with GetOrCreateBuilder and
 * return SendAsync's task, or return the task for a screen view. The void methods go through
 * TrackMyGamesEvent, which always uses the MyGames category and returns nothing the caller can
 * await. Most calls pick their action or label from a boolean, or pass the caller's string through
 * as the label.
 */
using System.Threading.Tasks;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder.Interfaces;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.GamesCommonLib.Utils;

namespace IXVEVO.Omen.GameLauncher
{
    internal sealed class GameLauncherAnalytics : ModuleAnalyticsBase
    {
        #region AnaylyticsEvents

        /// <summary>
        /// The flag chooses between two action constants, and the label is always EventLabelNA, so
        /// enabling and disabling show up as separate actions rather than separate labels.
        /// </summary>
        internal static Task BoostAllToggle(bool isBoostAllEnabled)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule, isBoostAllEnabled ? GameLauncherStatics.BoostAllEnabledEventAction : GameLauncherStatics.BoostAllDisabledEventAction, GameLauncherStatics.EventLabelNA).SendAsync();
        }

        internal static Task BoostNotificationScreenViewHit()
        {
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.BoostNotificationViewName);
        }

        internal static Task BoostNotificationBoostAllButtonClicked(string gameName)
        {
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostAllEventAction, gameName);
        }

        internal static Task BoostNotificationYesButtonClicked(string gameName)
        {
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostYesEventAction, gameName);
        }

        internal static Task BoostNotificationNoButtonClicked(string gameName)
        {
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostNoEventAction, gameName);
        }

        /// <summary>
        /// Unlike most events here, this one and the button events use
        /// BoostNotificationEventCategory as the category. The checkbox state becomes the Yes or No
        /// label.
        /// </summary>
        internal static Task BoostNotificationCheckBoxSelection(bool isChecked)
        {
            return GetOrCreateBuilder(GameLauncherStatics.BoostNotificationEventCategory, GameLauncherStatics.BoostNotificationCheckBoxEventAction, isChecked ? GameLauncherStatics.EventLabelYes : GameLauncherStatics.EventLabelNo).SendAsync();
        }

        /// <summary>
        /// Shared by the three boost-notification button methods. A null action or game name is
        /// replaced with an empty string before it reaches the builder, so the builder never gets
        /// null from these callers.
        /// </summary>
        private static Task BoostNotificationButtonSelection(string eventAction, string gameName)
        {
            return GetOrCreateBuilder(GameLauncherStatics.BoostNotificationEventCategory, eventAction ?? string.Empty, gameName ?? string.Empty).SendAsync();
        }

        internal static Task MyGamesLoaded()
        {
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.MyGamesModuleNameView);
        }

        /// <summary>
        /// The caller's string is used directly as the view name, so each game detail page can be
        /// reported as its own view.
        /// </summary>
        internal static Task GameInfoControlLoaded(string gameDetail)
        {
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, gameDetail);
        }

        internal static Task MyGamesAddGames()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGamesPlusIconClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task MyGamesAddGamesCancel()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.CancelAddGames, GameLauncherStatics.EventLabelSuccess).SendAsync();
        }

        /// <summary>
        /// When no game was selected, the label records that case instead of EventLabelSuccess, so
        /// the confirm click is counted either way.
        /// </summary>
        internal static Task MyGamesAddGamesConfirm(bool gameSelected)
        {
            string label = gameSelected ? GameLauncherStatics.EventLabelSuccess : GameLauncherStatics.No_games_selected;

            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGamesButtonClicked, label).SendAsync();
        }

        internal static Task MyGamesAddGameToLauncher(string gameName)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GamesCommonLibStatics.GamesAdded, gameName).SendAsync();
        }

        /// <summary>
        /// Besides the standard category, action and label, this event and RemoveGameFromFavorites
        /// also set the module custom dimension to MyGamesModule.
        /// </summary>
        internal static Task MyGamesAddGameToFavorites()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGameToFavorites, GameLauncherStatics.EventLabelSuccess).SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule).SendAsync();
        }

        internal static Task MyGamesRemoveGameFromFavorites()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.RemoveGameFromFavorites, GameLauncherStatics.EventLabelSuccess).SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule).SendAsync();
        }

        /// <summary>
        /// The screen-view task is started and discarded. Only the tab-click event's task is
        /// returned, so awaiting this method does not wait for the view to be sent, and the caller
        /// never sees a failure of that view task.
        /// </summary>
        internal static Task MyGamesClickGameTimeTab()
        {
            _ = GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.MyGamesGameTimeModuleNameView);

            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SelectViewGameTimeTab, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task MyGamesClickLauncherTab()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SelectViewLauncherTab, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task MyGamesGameTimeTabView(string view)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SelectGameTimeView, view).SendAsync();
        }

        internal static Task GameopediaGameNotFound(string label)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.GameopediaGameNotFound, label).SendAsync();
        }

        internal static Task GameopediaDataMissing(string label)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.GameopediaDataMissing, label).SendAsync();
        }

        /// <summary>
        /// Artwork and screenshot timings share the GameopediaDownloadTime action and differ only
        /// by label. The numeric value is passed as the event value.
        /// </summary>
        internal static Task GameopediaArtworkDownloadTime(long value)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.GameopediaDownloadTime, GameLauncherStatics.EventLabelArtwork, value).SendAsync();
        }

        internal static Task GameopediaScreenshotDownloadTime(long value)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.GameopediaDownloadTime, GameLauncherStatics.EventLabelScreenshots, value).SendAsync();
        }

        internal static Task BrowseButtonClicked()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseButtonClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task BrowseCancelled()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseCancelButtonClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task BrowseOkButtonClicked(string label)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseOKButtonClicked, label).SendAsync();
        }

        internal static Task MyGamesToggleTrackGameTime(bool track)
        {
            string eventAction = track ? GameLauncherStatics.TurnOnGameTimeTracking : GameLauncherStatics.TurnOffGameTimeTracking;

            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, eventAction, GameLauncherStatics.EventLabelSuccess).SendAsync();
        }

        /// <summary>
        /// Fire-and-forget: routes to TrackMyGamesEvent and returns nothing to await. The value
        /// defaults to 0 when the caller has none.
        /// </summary>
        internal static void TrackAnalyticsBoosterEvent(string action, string label, long value = 0L)
        {
            TrackMyGamesEvent(action, label, value);
        }

        internal static void TrackConfigureBoosterEvent(string screen)
        {
            TrackMyGamesEvent(GameLauncherStatics.BOOSTER_CONFIG, screen);
        }

        /// <summary>
        /// The first argument is used as the event action, not as a label, so the caller decides
        /// which action is recorded.
        /// </summary>
        internal static void TrackPlayCommandExecute(string gameBoosted, string gameTitle)
        {
            TrackMyGamesEvent(gameBoosted, gameTitle);
        }

        /// <summary>
        /// The local search goes through the void tracking path with the step label. The cloud
        /// search below uses the builder with the CloudCatalog label and the module dimension, so
        /// the two can be told apart.
        /// </summary>
        internal static void SendLocalSearchAnalytics()
        {
            TrackMyGamesEvent(GameLauncherStatics.SearchUsed, SharedAnalyticsConstants.StepLabel);
        }

        internal static Task SendCloudSearchAnalytics()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SearchUsed, SharedAnalyticsConstants.CloudCatalog).SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule).SendAsync();
        }

        internal static void TrackConfirmedDeleteEvent(string gameToDeleteName)
        {
            TrackMyGamesEvent(GameLauncherStatics.RemoveGame, gameToDeleteName);
        }

        internal static void TrackGameBoostedEvent(string gameTitle)
        {
            TrackMyGamesEvent(GameLauncherStatics.GAME_BOOSTED, gameTitle);
        }

        internal static void TrackLaunchGameEvent(string gameTitleOrError)
        {
            TrackMyGamesEvent(GamesCommonLibStatics.LaunchGame, gameTitleOrError);
        }

        /// <summary>
        /// Uses the same favorite actions as MyGamesAddGameToFavorites and
        /// MyGamesRemoveGameFromFavorites, but through TrackEvent and without the module custom
        /// dimension.
        /// </summary>
        internal static void TrackFavoriteChangeEvent(bool isFavorite)
        {
            TrackMyGamesEvent(isFavorite ? GameLauncherStatics.AddGameToFavorites : GameLauncherStatics.RemoveGameFromFavorites, GameLauncherStatics.EventLabelSuccess);
        }

        /// <summary>
        /// Funnel for all void events here: the category is always MyGames. No caller in this class
        /// passes forceTrackingEventWhenLoading, so it stays false.
        /// </summary>
        private static void TrackMyGamesEvent(string action, string label, long value = 0L, bool forceTrackingEventWhenLoading = false)
        {
            TrackEvent(GamesCommonLibStatics.MyGames, action, label, value, forceTrackingEventWhenLoading);
        }

        internal static void TrackSeeAllEvent(string label)
        {
            TrackMyGamesEvent(GameLauncherStatics.SeeAllClicked, label);
        }

        /// <summary>
        /// The promo flag selects one of two view-name constants, and a leading "/" is added to
        /// form the view path.
        /// </summary>
        internal static Task GFNValuePropScreenViewHit(bool withPromo)
        {
            string gfnValuePropTitleWithDiscount = withPromo ? GameLauncherStatics.GeForceNowValuePropWithPromo : GameLauncherStatics.GeForceNowValuePropWithoutPromo;
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, "/" + gfnValuePropTitleWithDiscount);
        }

        internal static void TrackGFNInformationIconEvent()
        {
            TrackMyGamesEvent(GameLauncherStatics.RecallGFNValueProp, GameLauncherStatics.EventLabelNA);
        }

        /// <summary>
        /// Builds the view path directly instead of calling GetAnalyticsViewTask. For sectionName
        /// "Recent" and pageNum "3", the path is "/" + MyGamesModule + " &amp; Recent &amp; 3".
        /// </summary>
        internal static Task TrackMyGamesPaginationScreenViewHit(string sectionName, string pageNum)
        {
            return SetViewAnalytics("/" + GamesCommonLibStatics.MyGamesModule + " & " + sectionName + " & " + pageNum).SendAsync();
        }

        internal static void TrackValuePropPromoLinkClickedEvent()
        {
            TrackMyGamesEvent(GameLauncherStatics.GFNPromoLinkClicked, GameLauncherStatics.EventLabelNA);
        }

        #endregion AnaylyticsEvents
    }
}
