using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Windows.Globalization;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Policy service to get base url and get country policy.
    /// </summary>
    public class PolicyService
    {
        private static readonly string URL_GEOIP_STG = "https://geoip-stage.cloud.example/v1/GeoIpAPI/GetLocationByIP";
        private static readonly string URL_GEOIP_PROD = "https://geoip.cloud.example/v1/GeoIpAPI/GetLocationByIP";

        private const string AUTHORIZATION = "Authorization";
        private const string AUTH_TYPE = "Bearer";
        private static readonly string JSON_KEY_COUNTRY = "country";
        private static readonly string JSON_KEY_STATE_CODE = "state_code";
        private static readonly string JSON_KEY_ISO_CODE = "country_code";
        private static readonly string JSON_KEY_IS_COUNTRY_RESTRICTED = "embargoed";
        private static readonly string CHECK_EMBARGOED = "check_embargoed";
        private static readonly string CHECK_EMBARGOED_VALUE = "true";
        /// <summary>
        /// A separate store instance from the one inside OneCloudHelper; both supply the stack used
        /// for URLs.
        /// </summary>
        private static readonly IOCCCommonStore _store = new OCCCommonStore();

        /// <summary>
        /// List of offline embargoed countries.
        /// </summary>
        public static readonly string[] OfflineEmbargoCountries = new[] { "CU", "IR", "KP", "SY", "SD" };

        /// <summary>
        /// Represents the ISO 3166-1 alpha-2 country code.
        /// </summary>
        /// <remarks>
        /// The country code is a 2-letter code that uniquely identifies a country, dependent territory, or special area.
        /// For example, the country code for the United States is "US".
        /// </remarks>
        public static string _countryCodeStatic = string.Empty;

        private static Task<HttpResponseMessage> GetPolicyDataAsync(string url, string token, CancellationToken ct, HttpClient http)
        {
            if (http == null)
            {
                // A client created here is never disposed.
                http = new HttpClient();
            }
            // The Authorization value is set on each request, so the same client can be used
            // repeatedly.
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(url));
            request.Headers.Add(AUTHORIZATION, $"{AUTH_TYPE} {token}");
            return http.SendAsync(request, ct);
        }

        /// <summary>
        /// Get country and check if it is embargoed.
        /// </summary>
        /// <returns></returns>
        public static Task<CountryCheckResult> GetCountryAndStateCheckAsync()
        {
            return GetCountryAndStateCheckAsync(CancellationToken.None, null, null);
        }

        /// <summary>
        /// Get country and check if it is embargoed.
        /// </summary>
        /// <param name="ct">cancellation token that user can request cancel</param>
        /// <param name="oneCloudHelper">IOneCloudHelper to get One cloud access token, if null use OneCloudHelperManager to get an instance.</param>
        /// <param name="http">HttpClient to get country and check if it is embargoed</param>
        /// <returns></returns>
        public static async Task<CountryCheckResult> GetCountryAndStateCheckAsync(CancellationToken ct, IOneCloudHelper oneCloudHelper = null, HttpClient http = null)
        {
            if(oneCloudHelper == null)
            {
                oneCloudHelper = OneCloudHelperManager.Instance;
            }
            // Starts pessimistic: ExpectationFailed, error set and country restricted, so any
            // failure path reports restricted.
            var countrycheck = new CountryCheckResult(HttpStatusCode.ExpectationFailed, true, string.Empty, string.Empty, string.Empty, true);
            string url;

            try
            {
                // The token may be empty if acquisition failed; the request is still sent and its
                // status recorded.
                var cloudToken = await oneCloudHelper.GetAccessTokenAsync();
                url = GetGeoIpBaseUrl(_store.CurrentStack);
                var response = await GetPolicyDataAsync($"{url}?{CHECK_EMBARGOED}={CHECK_EMBARGOED_VALUE}", cloudToken, ct, http).ConfigureAwait(false);

                // The status is recorded even when the call fails, but HasError stays true.
                countrycheck.PolicyResponseResult.HttpStatusCode = response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    var rawResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var jsonReponse = JObject.Parse(rawResponse);

                    if (jsonReponse.TryGetValue(JSON_KEY_COUNTRY, out var value))
                    {
                        countrycheck.Country = value.ToObject<string>();
                    }
                    if (jsonReponse.TryGetValue(JSON_KEY_STATE_CODE, out value))
                    {
                        countrycheck.PolicyValues.StateCode = value.ToObject<string>();
                    }
                    if (jsonReponse.TryGetValue(JSON_KEY_ISO_CODE, out value))
                    {
                        countrycheck.PolicyValues.IsoCode = value.ToObject<string>();
                        // HasError is cleared only by country_code or embargoed being present, not
                        // by country or state_code alone.
                        countrycheck.PolicyResponseResult.HasError = false;
                    }
                    if (jsonReponse.TryGetValue(JSON_KEY_IS_COUNTRY_RESTRICTED, out value))
                    {
                        // When embargoed is missing, the restricted default of true remains.
                        countrycheck.PolicyValues.IsCountryRestricted = value.ToObject<bool>();
                        countrycheck.PolicyResponseResult.HasError = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including cancellation, are swallowed and the default result is
                // returned.
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("Exception in GetCountryAndStateCheckAsync " + ex.Message);
            }

            return countrycheck;
        }

        /// <summary>
        /// Get system region.
        /// </summary>
        /// <returns></returns>
        public static string GetSystemRegion()
        {
            string countryCode = string.Empty;
            try
            {
                GeographicRegion region = new GeographicRegion();
                // Empty string is returned if the region cannot be read.
                countryCode = region.CodeTwoLetter.ToUpper();
            }
            catch (Exception e)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("Exception in GetSystemRegion " + e.Message);
            }
            return countryCode;
        }

        private static string GetGeoIpBaseUrl(ServerStack serverStack)
        {
            string url;
            switch (serverStack)
            {
                // Dev has no geo-IP endpoint of its own and uses stage.
                case ServerStack.Dev:
                case ServerStack.Staging:
                    url = URL_GEOIP_STG;
                    break;
                default:
                    url = URL_GEOIP_PROD;
                    break;
            }
            return url;
        }

        /// <summary>
        /// Return the result for GetCountryAndStateCheckAsync.
        /// </summary>
        public struct PolicyResponseResult
        {
            /// <summary>
            /// The HTTP status code.
            /// </summary>
            public System.Net.HttpStatusCode HttpStatusCode;

            /// <summary>
            /// Indicates whether the response has an error.
            /// </summary>
            public bool HasError;

            /// <summary>
            /// Initializes a new instance of the <see cref="PolicyResponseResult"/> struct.
            /// </summary>
            /// <param name="httpStatusCode">The HTTP status code.</param>
            /// <param name="hasError">Indicates whether the response has an error.</param>
            public PolicyResponseResult(System.Net.HttpStatusCode httpStatusCode, bool hasError)
            {
                HttpStatusCode = httpStatusCode;
                HasError = hasError;
            }
        }

        /// <summary>
        /// Return the result for GetCountryAndStateCheckAsync.
        /// </summary>
        public struct CountryCheckResult
        {
            /// <summary>
            /// Represents the result of a policy response.
            /// </summary>
            public PolicyResponseResult PolicyResponseResult;

            /// <summary>
            /// The country.
            /// </summary>
            public string Country;

            /// <summary>
            /// Represents the policy values for a specific ISO.
            /// </summary>
            public PolicyValues PolicyValues;
            /// <summary>
            /// Represents the result of a country and state check.
            /// </summary>
            public CountryCheckResult(HttpStatusCode httpStatusCode, bool hasError, string country, string stateCode, string isoCode, bool isCountryRestricted)
            {
                PolicyResponseResult = new PolicyResponseResult(httpStatusCode, hasError);
                Country = country;
                PolicyValues = new PolicyValues(isoCode, stateCode, isCountryRestricted);
            }
        }

        /// <summary>
        /// Represents the policy values for a specific ISO.
        /// </summary>
        public struct PolicyValues
        {
            /// <summary>
            /// Gets or sets the ISO code.
            /// </summary>
            public string IsoCode { get; set; }

            /// <summary>
            /// Gets or sets the state code.
            /// </summary>
            public string StateCode { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the country is restricted.
            /// </summary>
            public bool IsCountryRestricted { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="PolicyValues"/> struct.
            /// </summary>
            /// <param name="isoCode">The ISO code.</param>
            /// <param name="stateCode">The state code.</param>
            /// <param name="isCountryRestricted">Indicates whether the country is restricted.</param>
            public PolicyValues(string isoCode, string stateCode, bool isCountryRestricted)
            {
                IsoCode = isoCode;
                StateCode = stateCode;
                IsCountryRestricted = isCountryRestricted;
            }
        }
    }
}
