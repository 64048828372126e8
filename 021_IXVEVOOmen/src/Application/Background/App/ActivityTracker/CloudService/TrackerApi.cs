/*
 * Sends one user-activity record to the backend of the current server stack. SendUserActivity
 * serializes the time, client ID, country code and app version to JSON, builds a secret from two
 * stack-specific ApiConfig lookups for the Client-ID header, and posts to the stack's base URL.
 * Only the status code decides the result.
 */
using IXVEVO.Omen.Application.Background.App.ActivityTracker.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;

namespace IXVEVO.Omen.Application.Background.App.ActivityTracker.CloudService
{
    internal static class TrackerApi
    {
        /// <summary>
        /// Shared static store, read only for the current server stack.
        /// </summary>
        private static readonly IOCCCommonStore _store = new OCCCommonStore();
        /// <summary>
        /// Null properties are left out, so a null countryCode drops GeoLocation from the JSON.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        public static bool SendUserActivity(string countryCode)
        {
            // The stack is read once so the secret lookups and the endpoint all target the same
            // stack.
            var serverstack = _store.CurrentStack;

            var data = JsonConvert.SerializeObject(new ClientInfo()
            {
                Timestamp = DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc(),
                UUID = GetCid(),
                GeoLocation = countryCode,
                AppVersion = System.Windows.Application.ResourceAssembly.GetName().Version.ToString()
            }, _settings);

            // The secret is built from the two stack-specific lookups, and its plain string
            // becomes the header value.
            var secret = CryptUtil.GetSecret(new List<string>()
            {
                ApiConfig.LookupA(serverstack),
                ApiConfig.LookupC(serverstack)
            });

            var headers = new WebHeaderCollection
            {
                { ActivityTrackerConstants.AUTH_HEADER, CryptUtil.ConvertToUnsecureString(secret) }
            };

            var builder = new HttpRequestBuilder()
            {
                Endpoint = ApiConfig.GetBaseUrl(serverstack),
                ContentType = "application/json",
                Headers = headers
            };

            HttpStatusCode statucode;
            // The response body is discarded, and only the out status code is used.
            _ = HttpRequestHelper.PostData<string>(builder, data, out statucode);
            if (statucode == HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"User activity successfully send to server: {statucode}");
            }
            else
            {
                OMENEventSource.Log.Info($"Failed to send user activity with statusCode: {statucode}");
            }

            // Any other status, including other 2xx codes such as 201, returns false.
            return statucode == HttpStatusCode.OK;
        }

        // helper function to get CID
        internal static string GetCid()
        {
            return AnalyticsLocator.AnalyticsService.GetAgentClientID();
        }
    }
}
