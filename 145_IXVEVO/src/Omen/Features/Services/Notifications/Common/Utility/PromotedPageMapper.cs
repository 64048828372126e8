/*
 * Turns the page names sent by the server into the client-side view or control names used to open
 * a promoted page, with one method for the top-level page and one for the second level. Both
 * return an empty string for null or empty input. For an unknown value, the top-level method
 * returns "LaunchView" while the second-level method returns an empty string. The gallery cases
 * pick "ImageGalleryControlV2" or "ImageGalleryControl" from the country code and one of two
 * feature toggles. The system-cleaner mapping also writes a setting as a side effect.
 */
using IXVEVO.Omen.Core.Utilities;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public class PromotedPageMapper
    {
        /// <summary>
        /// Gets the name of the client side promoted page.
        /// </summary>
        /// <param name="promotedPageServer">The promoted page from server side.</param>
        /// <returns></returns>
        public string GetClientSidePromotedPage(string promotedPageServer)
        {
            // Null or empty input returns an empty string here, not the "LaunchView" fallback used
            // for unknown values.
            if (string.IsNullOrEmpty(promotedPageServer))
            {
                return string.Empty;
            }
            switch (promotedPageServer)
            {
                case "MY_GAMES":
                    return "GameLauncherControl";
                case "GALLERY":
                    // Blocks on the async country-code call to get its result synchronously; the
                    // match is case-insensitive, so "US" counts, and a null code compares unequal
                    // and takes the worldwide branch.
                    if (string.Equals(IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult(), "us", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // For "us", the V2 gallery is chosen only when the gallery user-uploads
                        // toggle is on.
                        return IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableGalleryUserUploads() ? "ImageGalleryControlV2" : "ImageGalleryControl";
                    }
                    // For every other country, the V2 gallery depends on the worldwide
                    // user-uploads toggle instead.
                    return IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads() ? "ImageGalleryControlV2" : "ImageGalleryControl";
                case "FRIENDS":
                    return "Friends";
                case "SYSTEM_OPTIMIZER":
                    return "OptimizerLauncherControl";
                case "RELEASE_NOTES":
                    return "ReleaseNotesDialog";
                default:
                    break;
            }
            // Any unrecognised top-level page falls through to the launch view.
            return "LaunchView";
        }

        /// <summary>
        /// Gets the name of the client side promoted page second level.
        /// </summary>
        /// <param name="promotedPageSecondLevelServer">The promoted page second level from server side.</param>
        /// <returns></returns>
        public string GetClientSidePromotedPageSecondLevel(string promotedPageSecondLevelServer)
        {
            if (string.IsNullOrEmpty(promotedPageSecondLevelServer))
            {
                return string.Empty;
            }
            switch (promotedPageSecondLevelServer)
            {
                case "MY_GAMES_LAUNCHER":
                    return "GameLauncherControl";
                case "MY_GAMES_GAME_TIME":
                    return "AwarenessControl";
                case "GALLERY_HOME":
                    // Same country and toggle choice as the top-level "GALLERY" case.
                    if (string.Equals(IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult(), "us", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableGalleryUserUploads() ? "ImageGalleryControlV2" : "ImageGalleryControl";
                    }
                    return IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads() ? "ImageGalleryControlV2" : "ImageGalleryControl";
                case "GALLERY_UPLOAD":
                    return "ImageUploadControl";
                case "EDIT_UPLOAD":
                    return "EditUpload";
                case "FRIENDS_FRIENDS":
                    return "Friends";
                case "FRIENDS_REQUESTS":
                    return "Requests";
                case "SYSTEM_OPTIMIZER_CLEANER":
                    // Builds a fresh registry-backed settings provider on each call and sets
                    // "ShowSchedulerTips" to true before returning the cleaner control, so this
                    // mapping changes stored settings.
                    IXVEVO.Omen.Core.Utilities.Settings.IOmenCommandCenterSettingsProvider settingsProvider = new IXVEVO.Omen.Core.Utilities.Settings.OmenCommandCenterSettingsProvider(new IXVEVO.Omen.Core.Utilities.RegistryProvider.WindowsRegistryService());
                    settingsProvider.SetBooleanValue("ShowSchedulerTips", true, null);
                    return "SystemCleanerControl";
                default:
                    break;
            }
            // Unrecognised second-level values map to an empty string.
            return string.Empty;
        }
    }
}
