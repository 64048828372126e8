/*
 * Reacts to device events for the rewards feature. Each handler runs inside the shared rewards
 * lock through RewardsBgUtilites.RunWithLock, and only when the SDK is ready, checked without the
 * internet test. The handlers forward the event to the challenge rule book and request geolocation
 * when it is missing. The device-state handler requests geolocation only for Android or iOS
 * devices coming online, while the registration handler first waits five seconds.
 */
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ChallengeRuleBook = IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    public static class RewardsBgDeviceStateChangeUtility
    {
        #region DeviceStateChange
        
        /// <summary>
        /// A null payload returns before the lock is taken, so nothing is forwarded or requested.
        /// </summary>
        internal static async Task HandleDeviceStateChangedToRewards(DeviceStateChangePayload deviceStateChangePayload, RewardsBgArgs rewardsBgArgs, ChallengeRuleBook.RewardsChallengesRuleBook rewardsChallengesRuleBook)
        {
            if (deviceStateChangePayload is null)
            {
                return;
            }

            await RewardsBgUtilites.RunWithLock<bool>(rewardsBgArgs, async () =>
            {
                if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs))
                {
                    // A null rule book is skipped, but the geolocation check below still runs.
                    rewardsChallengesRuleBook?.HandleDeviceStateChangePayloadRewards(deviceStateChangePayload);

                    // When a mobile device comes online and no geolocation is known yet, request it.
                    if (deviceStateChangePayload.NewState == DeviceState.Online)
                    {
                        // The comparisons ignore case, so "Android", "ANDROID" and "iOS" all
                        // match; any other OS value gets no geolocation request.
                        if (string.Equals("android", deviceStateChangePayload.DeviceOS, StringComparison.InvariantCultureIgnoreCase) ||
                            string.Equals("ios", deviceStateChangePayload.DeviceOS, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.HasGeolocation)
                            {
                                await RewardsBgLocationUtilities.RequestGeolocationForRewards(true, rewardsBgArgs).ConfigureAwait(false);
                            }
                        }
                    }
                }

                // The lambda's false result is discarded by this method, which only awaits
                // completion.
                return await Task.FromResult(false);
            }).ConfigureAwait(false);
        }
        #endregion

        #region OnboardingToRegistered
        internal static async Task HandleNewDeviceRegisteredToRewards(CloudDeviceJson isenDeviceJson, RewardsBgArgs rewardsBgArgs, ChallengeRuleBook.RewardsChallengesRuleBook rewardsChallengesRuleBook)
        {
            // The fixed 5000 ms wait happens before the lock is taken, so other lock users are not
            // blocked during the wait.
            await Task.Delay(5000).ConfigureAwait(false);
            await RewardsBgUtilites.RunWithLock<bool>(rewardsBgArgs, async () =>
            {
                if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs))
                {
                    rewardsChallengesRuleBook?.HandleNewDeviceRegisteredToRewards(isenDeviceJson);

                    // Request geolocation if it is known to be missing.
                    if (rewardsBgArgs.rewardsSdkStatus?.GeolocationStatus?.HasGeolocation == false)
                    {
                        await RewardsBgLocationUtilities.RequestGeolocationForRewards(true, rewardsBgArgs).ConfigureAwait(false);
                    }
                }

                return await Task.FromResult(false);
            }).ConfigureAwait(false);
        }
        #endregion
    }
}
