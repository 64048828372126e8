/*
 * Sends one user-activity record to a cloud endpoint and reports whether the server answered OK.
 * SendUserActivity builds a ClientInfo from the current UTC epoch milliseconds, the analytics
 * client ID, the given country code and the running application's version. It serializes that
 * record to JSON and posts it with a Client-ID header whose value comes from a secret built for
 * the store's current stack. The endpoint and the secret both use that one stack value, which is
 * read once at the start.
 */
namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.CloudService
{
    using Newtonsoft.Json;
    using System;
    using System.Net;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.Models;

    internal static class TrackerApi
    {
        private static readonly IOCCCommonStore _store = new OCCCommonStore();
        /// <summary>
        /// With nulls ignored, a null country code leaves GeoLocation out of the JSON rather than
        /// sending it as null.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static bool SendUserActivity(string countryCode)
        {
            var stack = _store.CurrentStack;
            var info = new ClientInfo 
            { 
                Timestamp = DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc(), 
                UUID = GetCid(),
                GeoLocation = countryCode,
                AppVersion = System.Windows.Application.ResourceAssembly.GetName().Version.ToString()
            };
            var json = JsonConvert.SerializeObject(info, _settings);

            var secret = CryptUtil.GetSecret(
                new System.Collections.Generic.List<string>
                {
                    ApiConfig.LookupA(stack)
                ,   ApiConfig.LookupC(stack)
                });
            var headers = new WebHeaderCollection { { "Client-ID", CryptUtil.ConvertToUnsecureString(secret) } };
            var request = new HttpRequestBuilder
            {
                Endpoint = ApiConfig.GetBaseUrl(stack),
                ContentType = "application/json",
                Headers = headers
            };
            // The returned body is not used; only the status code decides the result and the log
            // message.
            HttpRequestHelper.PostData<string>(request, json, out HttpStatusCode status);

            if (status == HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("User activity successfully send to server: {0}", status));
            }
            else
            {
                OMENEventSource.Log.Info(string.Format("Failed to send user activity with statusCode: {0}", status));
            }
            return status == HttpStatusCode.OK;
        }

        internal static string GetCid()
        {
            return Analytics.GetAgentClientID();
        }
    }
}
