/*
 * Turns user actions in the game library, boost notifications, promo banners and the AI widget
 * into analytics calls on ModuleAnalyticsBase. Each method pairs a fixed category and action
 * constant with a label, and sometimes a numeric value, taken from its arguments. It then takes
 * one of three routes: build an event with GetOrCreateBuilder and return the Task from SendAsync;
 * send a screen view through GetAnalyticsViewTask, SetViewAnalytics or TrackView; or call
 * TrackEvent and return nothing. The class keeps no state of its own, so calls may come in any
 * order. The private helpers BoostNotificationButtonSelection, TrackMyGamesEvent and
 * CombineFpsValues are shared by several events.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module
{
    internal sealed class GameLauncherAnalytics : ModuleAnalyticsBase
    {
        internal static Task BoostAllToggle(bool isBoostAllEnabled)
        {
            // The flag only chooses the action constant. The label is always EventLabelNA, and the
            // category is MyGamesModule rather than the MyGames category used by the browse and
            // add-games events.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule, 
                    isBoostAllEnabled ? GameLauncherStatics.BoostAllEnabledEventAction : 
                    GameLauncherStatics.BoostAllDisabledEventAction, GameLauncherStatics.EventLabelNA)
                .SendAsync();
        }

        internal static Task BoostNotificationBoostAllButtonClicked(string gameName)
        {
            // The Yes, No and Boost All buttons all go through BoostNotificationButtonSelection
            // and differ only in the action constant; the game name becomes the label.
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostAllEventAction, gameName);
        }

        internal static Task BoostNotificationCheckBoxSelection(bool isChecked)
        {
            // The checkbox state maps to EventLabelYes or EventLabelNo as the label, under the
            // boost notification category rather than a My Games one.
            return GetOrCreateBuilder(GameLauncherStatics.BoostNotificationEventCategory,
                GameLauncherStatics.BoostNotificationCheckBoxEventAction,
                isChecked ? GameLauncherStatics.EventLabelYes : GameLauncherStatics.EventLabelNo).SendAsync();
        }

        internal static Task BoostNotificationNoButtonClicked(string gameName)
        {
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostNoEventAction, gameName);
        }

        internal static Task BoostNotificationYesButtonClicked(string gameName)
        {
            return BoostNotificationButtonSelection(GameLauncherStatics.BoostYesEventAction, gameName);
        }

        internal static Task BoostNotificationScreenViewHit()
        {
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule,
                GameLauncherStatics.BoostNotificationViewName);
        }

        internal static Task BrowseButtonClicked()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseButtonClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task BrowseCancelled()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseCancelButtonClicked,
                SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task BrowseOkButtonClicked(string label)
        {
            // Unlike the other browse events, the label comes from the caller instead of
            // StepLabel.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.BrowseOKButtonClicked, label).SendAsync();
        }

        internal static Task FilterButtonClicked()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule, 
                GameLauncherStatics.FilterButtonClickedEventAction, 
                GameLauncherStatics.EventLabelNA).SendAsync();
        }

        internal static Task GameInfoControlLoaded(string gameDetail)
        {
            // The caller's detail string is used directly as the view name under MyGamesModule,
            // with no "/" prefix added here, unlike GFNValuePropScreenViewHit.
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, gameDetail);
        }

        internal static Task BannerLoaded(string bannerId)
        {
            // The label is the banner id followed by PromoSuffix; a null id concatenates as empty,
            // so the label is then just the suffix. BannerClicked and BannerClosed build the same
            // label, so all three events for one banner share it.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.PromoBannerLoaded, bannerId + GameLauncherStatics.PromoSuffix).SendAsync();
        }

        internal static Task BannerClicked(string bannerId)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.PromoBannerClicked, bannerId + GameLauncherStatics.PromoSuffix).SendAsync();
        }

        internal static Task BannerClosed(string bannerId)
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.PromoBannerClosed, bannerId + GameLauncherStatics.PromoSuffix).SendAsync();
        }


        internal static Task GFNValuePropScreenViewHit(bool withPromo)
        {
            var screenNameEnding = withPromo
                ? GameLauncherStatics.GeForceNowValuePropWithPromo
                : GameLauncherStatics.GeForceNowValuePropWithoutPromo;
            // The view name is "/" plus the chosen ending, so the promo and non-promo screens are
            // reported as two separate views.
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, "/" + screenNameEnding);
        }

        internal static Task MyGamesAddGames()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGamesPlusIconClicked
                , SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        internal static Task MyGamesAddGamesCancel()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.CancelAddGames
                , GameLauncherStatics.EventLabelSuccess).SendAsync();
        }

        internal static Task MyGamesAddGamesConfirm(bool gameSelected)
        {
            // A confirm with nothing selected is still sent, but labelled No_games_selected
            // instead of EventLabelSuccess.
            var label = gameSelected
                ? GameLauncherStatics.EventLabelSuccess
                : GameLauncherStatics.No_games_selected;
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGamesButtonClicked, label).SendAsync();
        }

        internal static Task MyGamesAddGameToFavorites()
        {
            // Besides category, action and label, the builder also gets MyGamesModule as a module
            // custom dimension before sending.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.AddGameToFavorites, GameLauncherStatics.EventLabelSuccess)
                .SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule)
                .SendAsync();
        }

        internal static Task MyGamesAddGameToLauncher(string gameName)
        {
            // The action comes from GamesCommonLibStatics.GamesAdded rather than
            // GameLauncherStatics, and the game name is the label.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GamesCommonLibStatics.GamesAdded, gameName).SendAsync();
        }

        internal static Task MyGamesLoaded()
        {
            return GetAnalyticsViewTask(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.MyGamesModuleNameView);
        }

        internal static Task MyGamesRemoveGameFromFavorites()
        {
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.RemoveGameFromFavorites, GameLauncherStatics.EventLabelSuccess)
                .SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule)
                .SendAsync();
        }

        internal static Task SendCloudSearchAnalytics()
        {
            // Cloud and local search share the SearchUsed action, and the label tells them apart:
            // CloudCatalog here and StepLabel in SendLocalSearchAnalytics.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SearchUsed, SharedAnalyticsConstants.CloudCatalog)
                .SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule)
                .SendAsync();
        }

        internal static void SendLocalSearchAnalytics()
        {
            // The Task from SendAsync is not returned, so callers of this void method cannot await
            // it or observe its outcome.
            GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GameLauncherStatics.SearchUsed, SharedAnalyticsConstants.StepLabel )
                .SetModuleCustomDimension(GamesCommonLibStatics.MyGamesModule)
                .SendAsync();
        }

        internal static Task SortingAndGroupButtonClicked()
        {

            return GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule,
                GameLauncherStatics.SortingAndGroupButtonClickedEventAction,
                GameLauncherStatics.EventLabelNA).SendAsync();
        }

        internal static void TrackAnalyticsBoosterEvent(string action, string label, long value = 0)
        {
            // The value defaults to 0 when the caller does not supply one.
            TrackMyGamesEvent(action, label, value);

        }

        internal static void TrackConfigureBoosterEvent(string screen)
        {

            // The screen name is sent as the label under the fixed BOOSTER_CONFIG action.
            TrackMyGamesEvent(GameLauncherStatics.BOOSTER_CONFIG, screen);
        }

        internal static void TrackConfirmedDeleteEvent(string gameToDeleteName)
        {

            TrackMyGamesEvent(GameLauncherStatics.RemoveGame, gameToDeleteName);
        }

        internal static void TrackFavoriteChangeEvent(bool isFavorite)
        {
            // Sends the same action constants as MyGamesAddGameToFavorites and
            // MyGamesRemoveGameFromFavorites, but through TrackEvent, so it carries no module
            // custom dimension and returns no Task.
            TrackMyGamesEvent(
                isFavorite ? GameLauncherStatics.AddGameToFavorites : GameLauncherStatics.RemoveGameFromFavorites,
                GameLauncherStatics.EventLabelSuccess);
        }

        internal static void TrackGameBoostedEvent(string gameTitle)
        {
            TrackMyGamesEvent(GameLauncherStatics.GAME_BOOSTED, gameTitle);
        }

        internal static void TrackGFNInformationIconEvent()
        {
            TrackMyGamesEvent(GameLauncherStatics.RecallGFNValueProp, GameLauncherStatics.EventLabelNA);
        }

        internal static void TrackLaunchGameEvent(string gameTitleOrError)
        {
            // The label holds either the game title or an error text, whichever the caller passes,
            // and the value stays 0.
            TrackMyGamesEvent(GamesCommonLibStatics.LaunchGame, gameTitleOrError);
        }

        internal static void TrackLaunchGameEvent(string playButtonEntry, string outcome)
        {
            // Unlike the one-argument overload, this one uses the MyGamesModule category, takes
            // the action from playButtonEntry and the label from outcome, and calls TrackEvent
            // directly with value 0.
            TrackEvent(GamesCommonLibStatics.MyGamesModule, playButtonEntry, outcome, 0);
        }

        internal static Task TrackMyGamesWidgetEvent(string action, string label)
        {
            // The category is fixed to WidgetEventCategory; the action and label pass through
            // unchanged.
            return GetOrCreateBuilder(GameLauncherStatics.WidgetEventCategory, action, label).SendAsync();
        }

        internal static Task TrackMyGamesWidgetScreenEvent(string screenView)
        {
            // The screen view string goes to SetViewAnalytics unchanged, so any leading "/" must
            // come from the caller.
            return SetViewAnalytics(screenView).SendAsync();
        }

        private static Task BoostNotificationButtonSelection(string eventAction, string gameName)
        {
            // A null action or game name is replaced by an empty string before sending.
            return GetOrCreateBuilder(GameLauncherStatics.BoostNotificationEventCategory, eventAction ?? string.Empty, gameName ?? string.Empty).SendAsync();
        }

        private static void TrackMyGamesEvent(string action, string label, long value = 0, bool forceTrackingEventWhenLoading = false)
        {
            // Sends under the MyGames category via TrackEvent. forceTrackingEventWhenLoading
            // defaults to false, and none of this class's callers set it.
            TrackEvent(GamesCommonLibStatics.MyGames, action, label, value, forceTrackingEventWhenLoading);
        }

        internal static void TrackPlayCommandExecute(string gameBoosted, string gameTitle)
        {
            // The caller's first argument is used as the action, so this event has no fixed action
            // constant.
            TrackMyGamesEvent(gameBoosted, gameTitle);
        }

        internal static void TrackSeeAllEvent(string label, int value)
        {
            // The int count widens to the long value argument.
            TrackMyGamesEvent(GameLauncherStatics.SeeAllClicked, label, value);
        }

        internal static void TrackValuePropLinkClickedEvent(string linkClicked)
        {
            // The link identifier is the action itself, and the label is always EventLabelNA.
            TrackMyGamesEvent(linkClicked, GameLauncherStatics.EventLabelNA);
        }

        internal static Task PlatformLinkButtonClicked()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.ClickPlatformLinkingIcon, GameLauncherStatics.EventLabelNA).SendAsync();
        }

        internal static Task InstallButtonClicked(string gameName, Enums.UninstalledGameLibrary uninstalledGameLibrary)
        {
            // The library enum is cast to its integer and sent as the event's numeric value. A
            // null game name is sent as an empty label.
            return GetOrCreateBuilder(GamesCommonLibStatics.MyGamesModule,
                GameLauncherStatics.InstallGame,
                gameName ?? string.Empty,
                (int)uninstalledGameLibrary).SendAsync();
        }

        /// <summary>
        /// This method is used to send the analytics event for the filtering chip clicked functionality.
        /// This is the chip in the My Games tab that allows the user to filter the games by the chip type.
        /// <param name="chipType">The type of chip selected by the user.</param>
        /// </summary>
        internal static Task FilteringChipClicked(GameFilteringChipType chipType)
        {
            // The label is the enum member name from ToString, so renaming a GameFilteringChipType
            // member changes the reported label.
            return GetOrCreateBuilder(
                GamesCommonLibStatics.MyGames,
                GameLauncherStatics.FilteringChipClickedEventAction, 
                chipType.ToString()).SendAsync();
        }

        internal static Task FilteringChipContentsLoaded(GameFilteringChipType chipType)
        {
            // The view name is "/" + MyGames + "." + the chip's member name; for a member named X
            // and a MyGames value of M, it reads "/M.X".
            return TrackView(GamesCommonLibStatics.MyGamesModule,
                "/" + GamesCommonLibStatics.MyGames + "." + chipType.ToString(), true);
        }

        /// <summary>
        /// Track view when the Omen AI Widget is shown
        /// </summary>
        internal static Task TrackOmenAiWidgetShown()
        {
            return SetViewAnalytics("/OMENAIWidgetShown").SendAsync();
        }


        /// <summary>
        /// Track event when game is loaded in Omen AI Widget
        /// </summary>
        /// <param name="gameMetadataId"></param>
        /// <param name="yourFps"></param>
        /// <param name="possibleFps"></param>
        internal static void TrackOmenAiWidgetGameLoaded(string gameMetadataId, int yourFps, int possibleFps)
        {
            // The label is the game metadata id, and the value packs both FPS numbers into one
            // long via CombineFpsValues.
            TrackEvent(GameLauncherStatics.OmenAiWidgetEventCategory, "AIWidgetLoaded", gameMetadataId,
                CombineFpsValues(yourFps, possibleFps));
        }


        /// <summary>
        /// Track event when a user wants to Learn More about AI from the Omen AI Widget
        /// </summary>
        internal static void TrackOmenAiWidgetLearnMoreClicked()
        {
            // Uses a literal action name with EventLabelNA as the label and no value.
            TrackEvent(GameLauncherStatics.OmenAiWidgetEventCategory, "LearnMoreClicked",
                GameLauncherStatics.EventLabelNA, 0);
        }
        /// <summary>
        /// Track event when user toggles the AI toggle in the widget
        /// </summary>
        /// <param name="newToggleValue">Whether the new value of the Omen AI toggle - whether it is checked or unchecked</param>
        /// <param name="possibleFps">Possible FPS with Omen AI</param>
        /// <param name="yourFps">Current Frames Per Second</param>
        internal static void TrackOmenAiWidgetToggleClicked(bool newToggleValue, int yourFps, int possibleFps)
        {
            // The toggle state becomes the label "on" or "off", and the FPS pair is packed the
            // same way as in TrackOmenAiWidgetGameLoaded.
            TrackEvent(GameLauncherStatics.OmenAiWidgetEventCategory, GameLauncherStatics.AiToggleClicked, newToggleValue ? "on" : "off", CombineFpsValues(yourFps, possibleFps));
        }

        internal static void TrackInfographicInfoIconHovered(string eventCategory, MyGame? selectedGame, long yourFps)
        {
            // If the game or its node is null, the label is empty. yourFps is sent as the value on
            // its own, unlike the widget events that pack two FPS numbers.
            TrackEvent(eventCategory, "InfoIconHover", selectedGame?.GameNode?.GetMetaDataId() ?? string.Empty, yourFps);
        }
        /// <summary>
        /// Track event when user toggles Omen AI in the toolbar of My Games
        /// </summary>
        /// <param name="newToggleValue"></param>
        internal static void TrackOmenAiMyGamesToolbarToggleClicked(bool newToggleValue)
        {
            // The toggle state is carried in the value as 1 for on and 2 for off, never 0. The
            // label "Global" separates this from per-game toggles, which use the metadata id as
            // the label.
            TrackEvent(GamesCommonLibStatics.MyGames, GameLauncherStatics.AiToggleClicked, "Global", newToggleValue ? 1 : 2);
        }

        internal static void TrackOmenAiMyGamesIndividualToggleClick(bool newToggleValue, string metadataId)
        {
            // Uses the same 1/2 on/off value encoding as the toolbar toggle, with the game's
            // metadata id as the label.
            TrackEvent(GamesCommonLibStatics.MyGames, GameLauncherStatics.AiToggleClicked, metadataId, newToggleValue ? 1 : 2);
        }

        /// <summary>
        /// Track event when Ai Undo Scheduled announcement is shown
        /// </summary>
        /// <returns>Task</returns>
        internal static Task TrackAiUndoScheduledAnnouncementShown()
        {
            // The view path is a hard-coded string with its own leading "/", as in the other AI
            // announcement views.
            return SetViewAnalytics("/AIUndoScheduled").SendAsync();
        }
        /// <summary>
        /// Track event when Ai Undo Performed announcement is shown
        /// </summary>
        /// <returns>Task</returns>
        internal static Task TrackAiUndoPerformedAnnouncementShown()
        {
            return SetViewAnalytics("/AIUndoPerformed").SendAsync();
        }
        /// <summary>
        /// Track event when Ai Undo button is clicked. This tracks the game metadata id and the most recent timestamp when the game was optimized
        /// </summary>
        internal static void TrackAiUndoButtonClicked(string metadataId, long lastOptimizedDateEpoch)
        {
            // The numeric value carries the last-optimized time as an epoch number rather than a
            // count.
            TrackEvent(GamesCommonLibStatics.MyGames, "AIUndoClicked", metadataId, lastOptimizedDateEpoch);
        }
        /// <summary>
        /// Combines yourFps and possibleFps values to be sent as along with the analytics event
        /// Combination works as follows: 
        /// a) Value of possibleFps is first offset by 16 bits, 
        /// b) and then bitwise OR operation is performed with the value of yourFps to construct the final long value. 
        /// </summary>
        /// <param name="yourFps"> Current Frames Per Second </param>
        /// <param name="possibleFps"> Estimated Frames Per Second with Omen AI optimization </param>
        /// <returns></returns>
        private static long CombineFpsValues(int yourFps, int possibleFps)
        {
            // Example: yourFps 60 and possibleFps 90 give 90 × 65536 + 60 = 5898300, which splits
            // back as value >> 16 = 90 and value & 0xFFFF = 60. A yourFps of 65536 or more, or a
            // negative one (sign-extended to long), sets upper bits and overlaps possibleFps.
            return ((long)possibleFps << 16) | ((long)yourFps << 0);
        }
    }
}
