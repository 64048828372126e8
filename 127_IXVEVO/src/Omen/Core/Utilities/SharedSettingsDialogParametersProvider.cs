using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy;
using IXVEVO.Omen.SharedSettings.Views;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// This class provides parameters needed to populate the Shared Settings Panel
    /// </summary>
    public class SharedSettingsDialogParametersProvider
    {
        private  IFeatureToggle FeatureToggle { get; }
        
        /// <summary>
        /// This key holds the label of the tab to open first.
        /// </summary>
        private static string NavigatePropertyPageOverride => "navigatePropertyPageOverride";

        public SharedSettingsDialogParametersProvider(IFeatureToggle featureToggle)
        {
            FeatureToggle = featureToggle;
        }

        /// <summary>
        /// This method returns a populated SharedSettingsDialogParameters object
        /// </summary>
        /// <param name="startingTabLabel">
        /// The string used for setting which tab should be show when the user views the panel
        /// </param>
        /// <returns></returns>
        public DialogParameters GetSharedSettingsDialogParameters(string startingTabLabel = "")
        {
            DialogParameters parameters = new DialogParameters();

            if (FeatureToggle.ShouldEnableNotificationsInSharedSettings())
            {
                parameters.Add(SharedSettingsConstants.NotificationSettings, new NotificationSettings());
            }

            // The My Games tab is always present, whatever the feature switches say.
            parameters.Add(SharedSettingsConstants.MyGamesLabel, new MyGamesSettings());

            // The privacy tab appears only from that test release onward, and it is shown in hold
            // state.
            if (FeatureToggle.GetTestReleaseVersion() >= ReleaseVersion.ReleaseInf)
                parameters.Add(SharedSettingsConstants.AppPrivacySettingsLabel, new PrivacyOnboarding() { DisplaySource = DisplaySource.Omen, IsHoldState = true });

            if (FeatureToggle.ShouldEnableGamePlatformLinking())
            {
                parameters.Add(SharedSettingsConstants.PlatformLinkingLabel, new PlatformLinking());
            }

            // The starting tab is honored only if its tab was added; an empty or unknown label
            // opens the default tab.
            if (parameters.ContainsKey(startingTabLabel))
            {
                parameters.Add(NavigatePropertyPageOverride, startingTabLabel);
            }

            return parameters;
        }
    }
}
