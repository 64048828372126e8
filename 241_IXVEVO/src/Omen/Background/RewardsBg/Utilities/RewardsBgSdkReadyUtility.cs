/*
 * Answers readiness questions about the rewards SDK that the other rewards handlers use as gates.
 * Each check combines an initialized, undisposed SDK with the shared status, fresh consent from
 * ConsentDataStore and, where needed, login or internet state. Three levels exist: able to
 * authenticate when not yet authenticated, ready without checking internet, and fully ready with
 * internet.
 */
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204", Justification = "Utility Class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Utility Class")]
    internal static class RewardsBgSdkReadyUtility
    {
        /// <summary>
        /// True only before authentication: it needs an initialized SDK, a status showing not
        /// authenticated, consent and a logged-in user from OCCCommonStore.
        /// </summary>
        internal static bool IsSdkAbleToAuthenticate(this RewardsBgArgs rewardsBgArgs)
        {
            if (IsSdkInit(rewardsBgArgs) &&
                rewardsBgArgs.rewardsSdkStatus != null &&
                !rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated &&
                HasConsent() &&
                new OCCCommonStore().IsLoggedIn)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires authentication, a current SDK and consent, but not internet, so callers can
        /// still cache work while offline.
        /// </summary>
        internal static bool IsSdkReadyNoInternetCheck(RewardsBgArgs rewardsBgArgs)
        {
            if (IsSdkInit(rewardsBgArgs) &&
                rewardsBgArgs.rewardsSdkStatus != null &&
                rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated &&
                rewardsBgArgs.rewardsSdkStatus.IsSdkCurrent &&
                HasConsent())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds IsInternetAvailable to the previous check; used before anything that must reach the
        /// network.
        /// </summary>
        internal static bool IsSdkReady(this RewardsBgArgs rewardsBgArgs)
        {
            if (IsSdkReadyNoInternetCheck(rewardsBgArgs) &&
                rewardsBgArgs.rewardsSdkStatus != null &&
                rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new ConsentDataStore is read on every call, so a consent change applies to the next
        /// check.
        /// </summary>
        internal static bool HasConsent()
        {
            var permissionGranted = (new ConsentDataStore()).PrivacyPermissionGrantedVersusSystems;

            return permissionGranted;
        }

        /// <summary>
        /// Both the disposed flag and a non-null rewardsSdk are needed; the args and
        /// rewardsBgDisposedArgs are expected to be non-null.
        /// </summary>
        private static bool IsSdkInit(RewardsBgArgs rewardsBgArgs)
        {
            return !rewardsBgArgs.rewardsBgDisposedArgs.isDisposed &&
                   rewardsBgArgs.rewardsSdk != null;
        }
    }
}
