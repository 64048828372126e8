/*
 * Reports game and boost-popup analytics through the shared analytics service, turning private
 * enum values into category, action and label strings with ToString, so renaming an enum member
 * changes what is reported. Popup button and checkbox methods funnel into SendEventHit and discard
 * its task, so callers never wait on the send. The view hit returns its task, and the game-launch
 * method calls TrackEvent directly to hand back a fresh transaction ID.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public static class GamesAnalytics
    {
        /// <summary>
        /// Member names, not numbers, reach analytics: MyGames groups game lifecycle events,
        /// GameBoosterPopupBackground groups popup interactions.
        /// </summary>
        internal enum EventCategory
        {
            MyGames = 0,
            GameBoosterPopupBackground
        }

        private enum EventAction
        {
            LaunchGameBackground = 0,
            GameEndTime,
            BoostAll,
            BoostYes,
            BoostNo,
            DoNotShowCheckbox,
            GameBoostedOutsideOGH,
            GamePlayTime
        }

        private enum EventLabel
        {
            Yes = 0,
            No
        }

        private enum View
        {
            GameBoosterPopupBackground
        }

        public static Task BoostNotificationScreenViewHit()
        {
            // Tracks module "MyGames" with view path "/GameBoosterPopupBackground".
            return SetAnalyticsViewTrack(EventCategory.MyGames.ToString(), "/" + View.GameBoosterPopupBackground.ToString());
        }

        public static void BoostNotificationBoostAllButtonClicked(string gameName)
        {
            BoostNotificationButtonSelection(EventAction.BoostAll, gameName);
        }

        public static void BoostNotificationYesButtonClicked(string gameName)
        {
            BoostNotificationButtonSelection(EventAction.BoostYes, gameName);
        }

        public static void BoostNotificationNoButtonClicked(string gameName)
        {
            BoostNotificationButtonSelection(EventAction.BoostNo, gameName);
        }

        public static void BoostNotificationCheckBoxSelection(bool isChecked)
        {
            // The label is the enum name, "Yes" when checked and "No" otherwise.
            string checkBoxValue = isChecked ? EventLabel.Yes.ToString() : EventLabel.No.ToString();
            _ = SendEventHit(EventCategory.GameBoosterPopupBackground, EventAction.DoNotShowCheckbox, checkBoxValue);
        }

        private static void BoostNotificationButtonSelection(EventAction eventAction, string gameName)
        {
            // A null game name becomes an empty label, so the label check in SendEventHit never
            // throws for button clicks.
            _ = SendEventHit(EventCategory.GameBoosterPopupBackground, eventAction, gameName ?? string.Empty);
        }

        private static Task SetAnalyticsViewTrack(string moduleName, string currentView)
        {
            // When AnaLibTrackEvent is null nothing is tracked and the returned task is null.
            return AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(moduleName, currentView);
        }

        /// <summary>
        /// Sends the game launched event with the respective game name
        /// </summary>
        /// <returns>Generated EventTransactionID for respective game </returns>
        internal static string SendGameLaunchedOutsideOGHEvent(string gameName)
        {
            // A new GUID per call, sent as the event's transaction ID and returned to the caller.
            var EventTransactionId = Guid.NewGuid().ToString();
            // A null gameName throws ArgumentNullException while arguments are evaluated, before
            // TrackEvent runs; the event value is fixed at 0.
            AnalyticsLocator.AnalyticsService.TrackEvent(EventTransactionId, EventCategory.MyGames.ToString(), EventAction.LaunchGameBackground.ToString(), gameName ?? throw new ArgumentNullException(nameof(gameName)), 0, false);
            return EventTransactionId;
        }

        internal static void SendGamePlayedTimeEvent(string gameId, int duration)
        {
            // The duration goes out as the event's numeric value, with the game ID as label.
            _ = SendEventHit(EventCategory.MyGames, EventAction.GamePlayTime, gameId, duration);
        }

        /// <summary>
        /// Sends Game Boosted outside OGH screen
        /// </summary>
        /// <param name="gameName">The game name</param>
        internal static void SendGameBoostedOutsideOGHEvent(string gameName)
        {
            // Unlike the button methods, a null name is passed through, so the label check's
            // exception ends up in the discarded task.
            _ = SendEventHit(EventCategory.MyGames, EventAction.GameBoostedOutsideOGH, gameName);
        }

        private static async Task SendEventHit(EventCategory category, EventAction action, string label)
        {
            // Because the method is async, the ArgumentNullException for a null label faults the
            // returned task instead of throwing to the caller.
            await AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(category.ToString(), action.ToString(), label ?? throw new ArgumentNullException(nameof(label))).SendAsync();
        }

        private static async Task SendEventHit(EventCategory category, EventAction action, string label, long value)
        {
            await AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(category.ToString(), action.ToString(), label ?? throw new ArgumentNullException(nameof(label)), value).SendAsync();
        }
    }
}
