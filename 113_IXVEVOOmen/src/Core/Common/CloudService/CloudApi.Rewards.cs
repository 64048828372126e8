using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Device list, push and rewards calls used by the background plug-ins (RewardsBg,
    /// GameAwarenessBg). The device list uses the device management endpoint that device
    /// registration also uses; the other paths are stand-ins built like those in CloudUrlStore,
    /// since the tree names these endpoints but does not give their addresses.
    /// </summary>
    public partial class CloudApi
    {
        private static readonly OCCCommonStore _rewardsStore = new OCCCommonStore();

        private static OCCCloudUrl PushNotificationUrl => new OCCCloudUrl() { URL = $"{_rewardsStore.BaseUrl}/api/device/push", Version = "1" };

        private static OCCCloudUrl RewardsDeviceRegistrationUrl => new OCCCloudUrl() { URL = $"{_rewardsStore.BaseUrl}/api/rewards/device", Version = "1" };

        /// <summary>
        /// Token answer of the third-party temp token endpoint.
        /// </summary>
        public class ThirdPartyTemporaryTokenResult
        {
            [JsonProperty("token")]
            public string Token { get; set; }
        }

        /// <summary>
        /// Lists the devices registered for the user. Returns null when the request fails, so
        /// callers can tell a failure from an empty list.
        /// </summary>
        public static Task<List<CloudDeviceJson>> GetListOfDevices(IAuthorizationProvider authProvider, string userId)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The device management endpoint answers with the devices of the signed-in
                    // user that the auth provider stands for.
                    var api = new CloudApi(authProvider, new OCCCommonStore());
                    var devices = api.DownloadInternal<List<CloudDeviceJson>>(api.CreateDeviceHttpRequestBuilder(), out HttpStatusCode statusCode);
                    LoggingExtensions.LogInfo(nameof(CloudApi), $"StatusCode: {statusCode}", nameof(GetListOfDevices));
                    return statusCode == HttpStatusCode.OK ? devices ?? new List<CloudDeviceJson>() : null;
                }
                catch (Exception e)
                {
                    LoggingExtensions.LogException(nameof(CloudApi), e);
                    return null;
                }
            });
        }

        /// <summary>
        /// Sends a push message to one of the user's devices; true when the server answers OK.
        /// </summary>
        public static Task<bool> SendPushNotification(string deviceId, PushNotificationPayload payload)
        {
            return Task.Run(() =>
            {
                try
                {
                    var api = new CloudApi(new OCCAuthProvider(), new OCCCommonStore());
                    var httpBuilder = api.CreateDeviceHttpRequestBuilder(PushNotificationUrl, deviceId);
                    api.PostInternal<PushNotificationPayload, string>(httpBuilder, out HttpStatusCode statusCode, payload);
                    LoggingExtensions.LogInfo(nameof(CloudApi), $"StatusCode: {statusCode}", nameof(SendPushNotification));
                    return statusCode == HttpStatusCode.OK;
                }
                catch (Exception e)
                {
                    LoggingExtensions.LogException(nameof(CloudApi), e);
                    return false;
                }
            });
        }

        /// <summary>
        /// Asks the session service for a temporary token that the given third-party application
        /// (the rewards SDK) can sign the user in with. Null when the request fails.
        /// </summary>
        public Task<ThirdPartyTemporaryTokenResult> GetThirdPartyTemporaryToken(string applicationId)
        {
            return Task.Run(() =>
            {
                try
                {
                    var httpBuilder = CreateDefaultHttpRequestBuilder(CloudUrlStore.ThirdPartyTempTokenUrl.URL, headers: new WebHeaderCollection
                    {
                        { "Version", CloudUrlStore.ThirdPartyTempTokenUrl.Version }
                    });
                    var result = PostInternal<object, ThirdPartyTemporaryTokenResult>(httpBuilder, out HttpStatusCode statusCode, new { applicationId });
                    this.LogInfo($"StatusCode: {statusCode}", nameof(GetThirdPartyTemporaryToken));
                    return statusCode == HttpStatusCode.OK ? result : null;
                }
                catch (Exception e)
                {
                    this.LogException(e);
                    return null;
                }
            });
        }

        /// <summary>
        /// Checks whether this device may be registered for rewards: Ok when it may,
        /// AgeCheckViolation when the user is refused for age (403), RewardsServiceFailed otherwise.
        /// </summary>
        public Task<RegisterDeviceStatus> CanDeviceRegisterForRewards(string logPrefix)
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDeviceHttpRequestBuilder(RewardsDeviceRegistrationUrl);
                DownloadInternal<string>(httpBuilder, out HttpStatusCode statusCode);
                this.LogInfo($"{logPrefix} StatusCode: {statusCode}", nameof(CanDeviceRegisterForRewards));
                return ToRegisterDeviceStatus(statusCode, RegisterDeviceStatus.Ok);
            });
        }

        /// <summary>
        /// Registers this device for rewards: Success when registered, AgeCheckViolation when the
        /// user is refused for age (403), RewardsServiceFailed otherwise.
        /// </summary>
        public Task<RegisterDeviceStatus> RegisterDeviceForRewards(string logPrefix)
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDeviceHttpRequestBuilder(RewardsDeviceRegistrationUrl);
                PostInternal<object, string>(httpBuilder, out HttpStatusCode statusCode, new { deviceId = _store.DeviceId });
                this.LogInfo($"{logPrefix} StatusCode: {statusCode}", nameof(RegisterDeviceForRewards));
                return ToRegisterDeviceStatus(statusCode, RegisterDeviceStatus.Success);
            });
        }

        private static RegisterDeviceStatus ToRegisterDeviceStatus(HttpStatusCode statusCode, RegisterDeviceStatus onOk)
        {
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                    return onOk;
                case HttpStatusCode.Forbidden:
                    return RegisterDeviceStatus.AgeCheckViolation;
                default:
                    return RegisterDeviceStatus.RewardsServiceFailed;
            }
        }
    }
}
