using IXVEVO.Omen.Core.Analytics;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    /// <summary>
    /// This class created in PC/HW Background GameAwarness project for the Omen GameTime Background process. 
    /// It is used to handle AnaLib's analytics hits.
    /// </summary>
    public static class GamesAnalytics
    {

        internal enum EventCategory
        {
            MyGames,
            GameBoosterPopupBackground
        }

        private enum EventAction
        {
            LaunchGameBackground,
            BoostAll,
            BoostYes,
            BoostNo,
            DoNotShowCheckbox,
            GameBoostedOutsideOGH
        }

        private enum EventLabel
        {
            Yes,
            No
        }

        private enum View
        {
            GameBoosterPopupBackground
        }

        /// <summary>
        /// Custom hit for when game boost notification is shown via GamesService.
        /// </summary>
        public static Task BoostNotificationScreenViewHit()
        {
            // The view path is "/GameBoosterPopupBackground", tracked under the MyGames category.
            return SetAnalyticsViewTrack(EventCategory.MyGames.ToString(), $"/{View.GameBoosterPopupBackground}");
        }

        /// <summary>
        /// Custom hit handler for when game boost notification's "Boost All" button is clicked.
        /// </summary>
        /// <param name="gameName">The name of the game.</param>
        public static void BoostNotificationBoostAllButtonClicked(string gameName)
        {
            // This hit is discarded rather than awaited, so send failures do not reach the caller.
            BoostNotificationButtonSelection(EventAction.BoostAll, gameName);
        }

        /// <summary>
        /// Custom hit handler for when game boost notification's "Yes" button is clicked.
        /// </summary>
        /// <param name="gameName">The name of the game.</param>
        public static void BoostNotificationYesButtonClicked(string gameName)
        {
            BoostNotificationButtonSelection(EventAction.BoostYes, gameName);
        }

        /// <summary>
        /// Custom hit handler for when game boost notification's "No" button is clicked.
        /// </summary>
        /// <param name="gameName">The name of the game.</param>
        public static void BoostNotificationNoButtonClicked(string gameName)
        {
            BoostNotificationButtonSelection(EventAction.BoostNo, gameName);
        }

        /// <summary>
        /// Custom hit handler for when game boost notification's "Don't show again" checkbox is selected.
        /// </summary>
        /// <param name="isChecked"><c>True</c> if checkbox is checked.</param>
        public static void BoostNotificationCheckBoxSelection(bool isChecked)
        {
            // The checkbox state is sent as the label "Yes" or "No".
            _ = SendEventHit(EventCategory.GameBoosterPopupBackground,
                EventAction.DoNotShowCheckbox, isChecked ? EventLabel.Yes.ToString() : EventLabel.No.ToString());
        }

        private static void BoostNotificationButtonSelection(EventAction eventAction, string gameName)
        {
            // A null game name becomes an empty label because SendEventHit rejects a null label.
            _ = SendEventHit(EventCategory.GameBoosterPopupBackground, eventAction, gameName ?? string.Empty);
        }

        private static Task SetAnalyticsViewTrack(string moduleName, string currentView)
        {
            // When no tracker is set, this returns null instead of a task.
            return Core.Analytics.Analytics.AnaLibTrackEvent?.SetCurrentViewAndTrackView(moduleName, currentView);
        }

        internal static void SendGameLaunchedOutsideOGHEvent(string gameName)
        {
            // A null game name makes SendEventHit throw inside the discarded task, so the caller
            // never sees the error.
            _ = SendEventHit(EventCategory.MyGames, EventAction.LaunchGameBackground, gameName);
        }

        internal static void SendGameBoostedOutsideOGHEvent(string gameName)
        {
            _ = SendEventHit(EventCategory.MyGames, EventAction.GameBoostedOutsideOGH, gameName);
        }

        private static async Task SendEventHit(EventCategory category, EventAction action, string label)
        {
            // The label must not be null. A null label throws ArgumentNullException before
            // anything is sent.
            await Core.Analytics.Analytics.AnaLibTrackEvent?.SetEventAnalytics(category.ToString(), action.ToString(), label ?? throw new ArgumentNullException(nameof(label))).SendAsync();
        }
    }

}
