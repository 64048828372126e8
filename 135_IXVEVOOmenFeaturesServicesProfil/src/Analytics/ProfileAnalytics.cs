/*
 * Turns profile UI actions into analytics events without holding any state of its own. Apart from
 * TrackView, every method passes a category, an action and a label to
 * ModuleAnalyticsBase.GetOrCreateBuilder and returns the task from SendAsync for the caller to
 * await. Category and action are sent as enum member names from ToString, so renaming an enum
 * member changes the text that gets reported.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Profiles.Module.Analytics.Enums;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Analytics
{
    /// <inheritdoc/>
    public class ProfileAnalytics : IProfileAnalytics
    {
        /// <inheritdoc/>
        public Task TrackView(string moduleName, string viewName = "", bool isCurrentView = true)
        {
            // Passes straight through to the shared view tracker; the defaults let callers give
            // only the module name.
            return ModuleAnalyticsBase.TrackView(moduleName, viewName, isCurrentView);
        }

        /// <inheritdoc/>
        public Task ProfileChangeAuto(string gameName)
        {
            // Automatic switches go under the background category rather than Profiles, with the
            // game name as the label.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Background_Profiles.ToString(),
                    ProfileEventActionNames.AutoChangeProfile.ToString(),
                    gameName)
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileChangeFromPrimeBar()
        {
            // A PrimeBar switch carries no game, so the shared step label stands in as the label.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.ChangeProfile.ToString(),
                    SharedAnalyticsConstants.StepLabel)
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileEditorAddGame(string gameName)
        {
            // The label is the game name as given, with no check for null or empty.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.AssignGameToProfile.ToString(),
                    gameName)
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileEditorSaveClick(ProfileEventActionNames eventAction, int numGamesAdded)
        {
            
            // The caller chooses the action (for example CreateProfile or EditProfile), and the
            // count becomes the label text, so 3 games added is sent as "3".
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                ProfileEventCategoryNames.Profiles.ToString(),
                eventAction.ToString(),
                numGamesAdded.ToString()).SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileManagerDeleteProfile(bool wasDeleted)
        {
            // The bool maps to one of two shared labels, so a failed delete is still reported,
            // only with the error label.
            string eventLabel = wasDeleted ? SharedAnalyticsConstants.SuccessLabel : SharedAnalyticsConstants.ErrorLabel;

            // Calling ToString on a string returns the same text, so the label is sent unchanged.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                ProfileEventCategoryNames.Profiles.ToString(),
                ProfileEventActionNames.DeleteProfile.ToString(),
                eventLabel.ToString()).SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileManagerLoadIconClick(string callingModule)
        {
            // The label records the module the load was started from.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.Launch.ToString(),
                    callingModule)
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileModeChangeToAuto(bool success)
        {
            // Success picks the Succeeded label and failure picks Failed; the enum name is sent as
            // text.
            CommonUIAnalytics.EventLabelNames eventLabel = success ? CommonUIAnalytics.EventLabelNames.Succeeded : CommonUIAnalytics.EventLabelNames.Failed;

            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.ChangeToAutoMode.ToString(),
                    eventLabel.ToString())
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task ProfileModeChangeToManual()
        {
            // Manual mode has no outcome to report, so the step label is used.
            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.ChangeToManualMode.ToString(),
                    SharedAnalyticsConstants.StepLabel)
                .SendAsync();
        }

        /// <inheritdoc/>
        public Task CloudProfileSyncToggle(bool cloudProfileSync)
        {
            // The new switch state maps to Enable or Disable, so true is sent as "Enable".
            CommonUIAnalytics.EventLabelNames eventLabel = cloudProfileSync ? CommonUIAnalytics.EventLabelNames.Enable : CommonUIAnalytics.EventLabelNames.Disable;

            return ModuleAnalyticsBase.GetOrCreateBuilder(
                    ProfileEventCategoryNames.Profiles.ToString(),
                    ProfileEventActionNames.ToggleCloudProfileSync.ToString(),
                    eventLabel.ToString())
                .SendAsync();
        }
    }
}
