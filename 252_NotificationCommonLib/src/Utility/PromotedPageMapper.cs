/*
 * Translates server page identifiers into client view names at two levels: a top-level page and an
 * optional sub-page. Both lookups match exact, case-sensitive strings and return an empty string
 * for null or empty input. Both also read the gallery-uploads feature toggle at call time to
 * choose between the two gallery views.
 */
using IXVEVO.Omen.Core.Utilities;

namespace NotificationCommonLib.Utility
{
    /// <summary>
    /// Class to convert server side names of viewModel to client side viewModel
    /// </summary>
    public class PromotedPageMapper
    {
        /// <summary>
        /// Get the promoted page for client side view model
        /// </summary>
        /// <param name="promotedPageServer">promoted page server</param>
        public string GetClientSidePromotedPage(string promotedPageServer)
        {
            // Null or empty gives empty, whereas an unrecognised value falls through to LaunchView
            // below.
            if (string.IsNullOrEmpty(promotedPageServer)) { return string.Empty; }
            string clientSidePromotedPage;
            switch (promotedPageServer)
            {
                case "MY_GAMES":
                    clientSidePromotedPage = "GameLauncherControl";
                    break;
                case "GALLERY":
                    // The toggle is read on each call, so the next call after a toggle change maps
                    // differently.
                    clientSidePromotedPage = FeatureToggle.Instance.ShouldEnableGalleryUserUploads() ? "ImageGalleryControlV2" : "ImageGalleryControl";
                    break;
                case "FRIENDS":
                    clientSidePromotedPage = "Friends";
                    break;
                case "REWARDS":
                    clientSidePromotedPage = "RewardsV3";
                    break;
                case "SYSTEM_OPTIMIZER":
                    clientSidePromotedPage = "GameBoosterControl";
                    break;
                case "RELEASE_NOTES":
                    clientSidePromotedPage = "ReleaseNotesDialog";
                    break;
                default:
                    // Unknown or differently cased values, such as "gallery", open LaunchView.
                    clientSidePromotedPage = "LaunchView";
                    break;
            }
            return clientSidePromotedPage;
        }

        /// <summary>
        /// Get the promoted page second level for client side view model
        /// </summary>
        /// <param name="promotedPageSecondLevelServer">promoted page second level</param>
        public string GetClientSidePromotedPageSecondLevel(string promotedPageSecondLevelServer)
        {
            // Null or empty gives empty, the same result as an unrecognised sub-page.
            if (string.IsNullOrEmpty(promotedPageSecondLevelServer)) { return string.Empty; }
            string clientSidePromotedPageSecondLevel;
            switch (promotedPageSecondLevelServer)
            {
                // Some sub-pages share a view name with their top-level page; MY_GAMES_LAUNCHER
                // and MY_GAMES both give GameLauncherControl.
                case "MY_GAMES_LAUNCHER":
                    clientSidePromotedPageSecondLevel = "GameLauncherControl";
                    break;
                case "MY_GAMES_GAME_TIME":
                    clientSidePromotedPageSecondLevel = "AwarenessControl";
                    break;
                case "GALLERY_HOME":
                    // Same toggle choice as the top-level GALLERY case, so both levels agree on
                    // the gallery view for a given toggle state.
                    if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads()) {
                        clientSidePromotedPageSecondLevel = "ImageGalleryControlV2";
                    }
                    else {
                        clientSidePromotedPageSecondLevel = "ImageGalleryControl";
                    }
                    break;
                case "GALLERY_UPLOAD":
                    clientSidePromotedPageSecondLevel = "ImageUploadControl";
                    break;
                case "EDIT_UPLOAD":
                    clientSidePromotedPageSecondLevel = "EditUpload";
                    break;
                case "FRIENDS_FRIENDS":
                    clientSidePromotedPageSecondLevel = "Friends";
                    break;
                case "FRIENDS_REQUESTS":
                    clientSidePromotedPageSecondLevel = "Requests";
                    break;
                // NEW_REWARDS opens RewardsV3, the same view as top-level REWARDS.
                case "NEW_REWARDS":
                    clientSidePromotedPageSecondLevel = "RewardsV3";
                    break;
                case "IN_PROGRESS_REWARDS":
                    clientSidePromotedPageSecondLevel = "InProgressRewards";
                    break;
                case "COMPLETED_REWARDS":
                    clientSidePromotedPageSecondLevel = "CompletedRewards";
                    break;
                case "SYSTEM_OPTIMIZER_CLEANER":
                    clientSidePromotedPageSecondLevel = "SystemCleanerControl";
                    break;
                default:
                    // Unlike the top-level mapper there is no default view, so "MY_GAMES_UNKNOWN"
                    // yields no sub-page.
                    clientSidePromotedPageSecondLevel = string.Empty;
                    break;
            }
            return clientSidePromotedPageSecondLevel;
        }
    }

}
