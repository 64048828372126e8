/*
 * Keeps the rewards SDK's location current, whether a fix comes from this PC or arrives as JSON
 * relayed from a mobile device. The entry handlers run their work through
 * RewardsBgUtilites.RunWithLock on the shared RewardsBgArgs, check SDK readiness, then change
 * GeolocationStatus and notify through RewardsBgNotifyUtility. A successful fix that moved past
 * tolerance is sent to the SDK; once the SDK confirms it, the status fields are recorded, a 360
 * request goes out and cached events are replayed. A failed PC fix, or an explicit request, asks
 * the user's other devices for a location by push, at most once a day unless forced.
 */
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204", Justification = "Utility Class")]
    public static class RewardsBgLocationUtilities
    {
        /// <summary>
        /// Entry point for a location reply relayed from a mobile device. Null JSON, or JSON that
        /// deserializes to null, is ignored.
        /// </summary>
        internal static void HandleRespondGeolocationForRewards(string json, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs, RewardsGeolocationUtil rewardsGeolocationUtil)
        {
            if (json != null)
            {
                var rewardsUpdateLocation = JsonConvert.DeserializeObject<RewardsUpdateLocation>(json);
                if (rewardsUpdateLocation != null)
                {
                    // Marks the fix as mobile so UpdateLocation records
                    // LocationReportSource.Mobile and, if the fix failed, does not ask the mobile
                    // for a location again.
                    rewardsUpdateLocation.FromMobile = true;
                    HandleUpdateLocation(rewardsUpdateLocation, rewardsBgArgs, rewardsBgNotifyArgs, rewardsGeolocationUtil);
                }
            }
        }

        /// <summary>
        /// Writes the privacy flag only when the SDK is ready, not counting internet, and the value
        /// actually changes, so repeating the same value sends no notification.
        /// </summary>
        internal static async void HandleUpdateLocationPrivacyEnable(bool? enable, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (enable.HasValue)
            {
                await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
                {
                    if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs) &&
                        rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LocationPrivacyEnabled != enable.Value)
                    {
                        rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LocationPrivacyEnabled = enable.Value;
                        RewardsBgNotifyUtility.NotifyUpdateSdkStatus(rewardsBgArgs, rewardsBgNotifyArgs);
                    }

                    // The lambda returns true whatever happened; nothing in this method reads the
                    // result.
                    return await Task.FromResult(true);
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs UpdateLocation under the shared lock. The method is async void, so callers cannot
        /// await it or observe its exceptions.
        /// </summary>
        internal static async void HandleUpdateLocation(RewardsUpdateLocation location, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs, RewardsGeolocationUtil rewardsGeolocationUtil)
        {
            if (location != null)
            {
                await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
                {
                    await UpdateLocation(location, rewardsBgArgs, rewardsBgNotifyArgs, rewardsGeolocationUtil).ConfigureAwait(false);

                    return await Task.FromResult(true);
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Core of a location update. The caller is expected to hold the RunWithLock section, since
        /// this method reads and writes GeolocationStatus directly.
        /// </summary>
        private static async Task UpdateLocation(RewardsUpdateLocation location, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs, RewardsGeolocationUtil rewardsGeolocationUtil)
        {
            if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs) && location != null)
            {
                if (location.Success)
                {
                    // Any successful fix ends PC-side listening, even one later rejected as too
                    // close to the last reported point.
                    rewardsGeolocationUtil?.StopListening();
                    // A point within tolerance of the stored one leaves the status untouched and
                    // sends no notification, SDK call or replay.
                    if (RewardsGeolocationUtil.IsNewLocationPastTolerance(location, rewardsBgArgs.rewardsSdkStatus.GeolocationStatus))
                    {
                        // RunContinuationsAsynchronously keeps the rest of this method from
                        // running inline on whichever thread the SDK uses to complete the source.
                        var callbackSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        rewardsBgArgs.rewardsSdk.UpdateLocation(location.Latitude, location.Longitude, callbackSource);
                        // Waits for the SDK to complete the source; a false result leaves every
                        // status field as it was.
                        var success = await callbackSource.Task.ConfigureAwait(false);
                        if (success)
                        {
                            rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.HasGeolocation = true;
                            // The source comes only from FromMobile, which
                            // HandleRespondGeolocationForRewards sets; fixes from any other path
                            // count as PC.
                            rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LocationReportSource = location.FromMobile
                                ? LocationReportSource.Mobile
                                : LocationReportSource.PC;
                            rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LastTimeLocationWasSet = DateTime.Now;
                            rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LastReportedLatitude = location.Latitude;
                            rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LastReportedLongitude = location.Longitude;
                            RewardsBgNotifyUtility.NotifyLocationUpdated(rewardsBgArgs, rewardsBgNotifyArgs);
                            // A 360 request and a replay of cached events run only after the
                            // location is confirmed.
                            RewardsBg360Utility.SendRewards360Request(rewardsBgArgs);
                            RewardsBgPostEventsUtility.ProcessCachedItems(rewardsBgArgs);
                        }
                    }
                }
                else if (!location.FromMobile)
                {
                    // Not success continue tracking, try to get from mobile
                    await RequestGeolocationForRewards(false, rewardsBgArgs).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Sends a push location request only when the SDK is ready with internet, and only if no
        /// location is known or force is set. Without force, the request is throttled to one per
        /// day.
        /// </summary>
        internal static async Task RequestGeolocationForRewards(bool force, RewardsBgArgs rewardsBgArgs)
        {
            if (RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs) &&
                (force || !rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.HasGeolocation))
            {
                var lastCheck = rewardsBgArgs.rewardsSdkStatus.GeolocationStatus
                    .LastTimePushLocationWasRequested;    

                var now = DateTime.Now;

                // Example: if the last request was at 10:00 on one day, a call at 09:00 the next
                // day does nothing, and a call at 10:01 that day sends.
                if (force || now > lastCheck.AddDays(1))
                {
                    // The timestamp is stored before the send, so a send that fails still counts
                    // as the day's request.
                    rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LastTimePushLocationWasRequested =
                        now;
                    await SendPushRequestGeolocationForRewards().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Returns false when the user id, device list or this device's id is missing, and true
        /// otherwise, including after a logged exception. Callers here ignore the result.
        /// </summary>
        private static async Task<bool> SendPushRequestGeolocationForRewards()
        {
            try
            {
                var authProvider = new OCCAuthProvider();

                if (string.IsNullOrEmpty(authProvider.UserId))
                {
                    return false;
                }

                var cloudDeviceList = await CloudApi.GetListOfDevices(authProvider, authProvider.UserId).ConfigureAwait(false);

                if (cloudDeviceList == null)
                {
                    return false;
                }

                var commonStore = new OCCCommonStore();

                if (string.IsNullOrEmpty(commonStore.DeviceId))
                {
                    return false;
                }

                // The payload carries this device's id, so receivers can tell which device asked.
                var payload = new PushNotificationPayload
                {
                    Topic = "get_location",
                    DeviceId = commonStore.DeviceId
                };

                foreach (var isenDeviceJson in cloudDeviceList)
                {
                    // Skips entries with an empty id, this device itself, and any desktop or
                    // laptop chassis type (compared case-insensitively). Entries with another or
                    // no chassis type are notified.
                    if (!string.IsNullOrEmpty(isenDeviceJson.deviceId) &&
                        !commonStore.DeviceId.Equals(isenDeviceJson.deviceId) &&
                        !string.Equals(isenDeviceJson.chassisType, "desktop", StringComparison.InvariantCultureIgnoreCase) &&
                        !string.Equals(isenDeviceJson.chassisType, "laptop", StringComparison.InvariantCultureIgnoreCase))
                    {
                        await CloudApi.SendPushNotification(isenDeviceJson.deviceId, payload).ConfigureAwait(false);
                    }
                }
            }
            catch
            {
                OMENEventSource.Log.Error("RewardsBg: Exception in SendPushRequestGeolocationForRewards");
            }

            return true;
        }


        /// <summary>
        /// Unlike the other handlers, this one checks only that rewardsSdkStatus exists, not SDK
        /// readiness. It notifies only when LocationSkip actually changes.
        /// </summary>
        internal static async void HandleSkipLocation(bool? enable, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (enable.HasValue)
            {
                await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
                {
                    if (rewardsBgArgs.rewardsSdkStatus != null &&
                        rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LocationSkip != enable.Value)
                    {
                        rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.LocationSkip = enable.Value;
                        RewardsBgNotifyUtility.NotifyLocationUpdated(rewardsBgArgs, rewardsBgNotifyArgs);
                    }

                    return await Task.FromResult(true);
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Clears HasGeolocation before the forced request, then starts PC-side listening, so both
        /// a mobile reply and a local fix can supply the next location.
        /// </summary>
        internal static async void HandleRequestLocationFromMobile(RewardsBgArgs rewardsBgArgs, RewardsGeolocationUtil rewardsGeolocationUtil)
        {
            await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
            {
                if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs))
                {
                    rewardsBgArgs.rewardsSdkStatus.GeolocationStatus.HasGeolocation = false;

                    await RequestGeolocationForRewards(true, rewardsBgArgs).ConfigureAwait(false);

                    // start listen for updates
                    rewardsGeolocationUtil.StartListening();
                }

                return await Task.FromResult(true);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs without RunWithLock. When the SDK is ready (not counting internet), it resets the
        /// geolocation status and restarts listening, so the next fix is taken afresh.
        /// </summary>
        internal static void RefreshLocation(
            RewardsBgArgs rewardsBgArgs,
            RewardsGeolocationUtil rewardsGeolocationUtil)
        {
            if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs))
            {
                rewardsBgArgs?.rewardsSdkStatus?.ResetGeolocationStatus();
                rewardsGeolocationUtil?.StartListening();
            }
        }
    }
}
