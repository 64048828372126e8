/*
 * Sends analytics events for game-platform linking, release notes and app-version clicks. Each
 * public method builds a category, an action and a label, and sometimes a numeric value, then
 * hands them to SendAnalytics. SendAnalytics passes them to the base class's GetOrCreateBuilder
 * and returns the SendAsync task without awaiting it. Categories and actions are the enum member
 * names, obtained with ToString, so text such as "SharedSettings" is sent rather than numbers like
 * 5000.
 */
using System;
using System.Reflection;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Utilities.Enums;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Analytics
{
    public class SharedSettingsAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Label used for events that carry no detail of their own.
        /// </summary>
        internal static readonly string _stepLabel = "NA";

        /// <summary>
        /// Only the member names are ever sent, so renaming a member changes the reported category.
        /// </summary>
        internal enum EventCategoryNames
        {
            MyGames = 4000,
            SharedSettings = 5000
        }

        internal enum EventActionNames
        {
            ClickPlatformLinkingIcon = 26700,
            PlatformLinking_Link = 26800,
            PlatformLinking_Unlink = 26900,
            PlatformLinking_Sync = 27000,
            ClickedViewReleaseNotes = 27100,
            ToggleSwitch = 27200,
            AppVersionClicked = 27300
        }

        public static Task OpenPlatformLinkingEvent()
        {
            return SendAnalytics(EventCategoryNames.MyGames.ToString(),
                EventActionNames.ClickPlatformLinkingIcon.ToString(), _stepLabel);
        }

        /// <summary>
        /// The outcome goes in the value: true sends 2 and false sends 1, which keeps both apart
        /// from the default of 0. For example, a failed link sends action "PlatformLinking_Link",
        /// the platform's enum name as label, and value 1.
        /// </summary>
        public static Task LinkGamePlatformEvent(GamePlatformName platform, bool isSuccessfull)
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(),
                EventActionNames.PlatformLinking_Link.ToString(), platform.ToString(),
                isSuccessfull ? 2 : 1);
        }

        public static Task UnlinkGamePlatformEvent(GamePlatformName platform, bool isSuccessfull)
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(),
                EventActionNames.PlatformLinking_Unlink.ToString(), platform.ToString(),
                isSuccessfull ? 2 : 1);
        }

        public static Task SyncGamePlatformEvent(GamePlatformName platform, bool isSuccessfull)
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(),
                EventActionNames.PlatformLinking_Sync.ToString(), platform.ToString(),
                isSuccessfull ? 2 : 1);
        }

        public static Task ViewReleaseNotesEvent()
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(),
                EventActionNames.ClickedViewReleaseNotes.ToString(), Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }
        
        /// <summary>
        /// Uses the same action and version label as ViewReleaseNotesEvent, so only the value tells
        /// the two apart: 2 for on, 1 for off.
        /// </summary>
        public static Task ToggleDisplayReleaseNotesEvent(bool turnedOn)
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(),
                EventActionNames.ClickedViewReleaseNotes.ToString(), Assembly.GetExecutingAssembly().GetName().Version.ToString(), turnedOn ? 2 : 1);
        }

        public static Task ClickAppVersionEvent()
        {
            return SendAnalytics(EventCategoryNames.SharedSettings.ToString(), 
                EventActionNames.AppVersionClicked.ToString(), _stepLabel);
        }

        /// <summary>
        /// Events sent without an outcome get value 0. The task is returned unawaited, so each
        /// caller chooses whether to wait for the send.
        /// </summary>
        private static Task SendAnalytics(string category, string action, string label, long value = 0)
        {
            return GetOrCreateBuilder(category, action, label, value).SendAsync();
        }
    }
}
