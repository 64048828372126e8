/*
 * Keeps the user's country, state and embargo status in a background value cache registered under
 * "GetCountryCodeEvent", stored as JSON-serialized PolicyValues. RequestNewValue asks the policy
 * service with a ten-second timeout and caches a valid answer for a day. When that fails, it keeps
 * the last good value and retries in an hour. Without any good value, it caches a fallback built
 * from the Windows region for an hour. The public getters await the cached string and deserialize
 * one field each.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Linq;
using static IXVEVO.Omen.Core.Common.CloudService.PolicyService;

namespace IXVEVO.Omen.Application.Background.App
{
    #pragma warning disable S3881
    internal sealed class BackgroundPolicyAccess : BackgroundValueCache, IPolicyAccess, IEmbargoCheck
    {
        /// <summary>
        /// 10000 ms, so the policy request is cancelled after ten seconds.
        /// </summary>
        private const int POLICY_SERVICE_MILLISECONDS_TIMEOUT = 10000;
        private readonly IOCCCommonStore _occCommonStore;
        /// <summary>
        /// JSON of the last value this instance stored; null until the first store.
        /// </summary>
        private string _previousCachedValue;
        private Stopwatch _stopwatch = new Stopwatch();

        internal BackgroundPolicyAccess(IOCCCommonStore occCommonStore) : base("GetCountryCodeEvent", true, true)
        {
            _occCommonStore = occCommonStore;
            // Appended to the refresh callback of the base cache.
            OnRequestNewValue += RequestNewValue;
        }

        private async Task RequestNewValue()
        {
            if (Networking.IsInternetAvailable)
            {
                try
                {
                    using (var cts = new CancellationTokenSource(POLICY_SERVICE_MILLISECONDS_TIMEOUT))
                    {
                        _stopwatch.Restart();
                        var response = await PolicyService.GetCountryAndStateCheckAsync(cts.Token).ConfigureAwait(false);
                        _stopwatch.Stop();
 
                        this.LogInfo($"Handled request for GetCountryCodeEvent in {_stopwatch.ElapsedMilliseconds}", nameof(RequestNewValue));
                        cts.Cancel();

                        // Only an error-free response with a usable country code is cached for a
                        // day. Every other outcome falls through to the fallback logic below.
                        if (!response.PolicyResponseResult.HasError)
                        {
                            // The upper-case form is used only for validation. The cached JSON
                            // keeps the service's original casing.
                            var country = response.PolicyValues.IsoCode.ToUpperInvariant();
                            if (IsValidCountryCode(country))
                            {
                                var value = JsonConvert.SerializeObject(response.PolicyValues);

                                _previousCachedValue = value;
                                SetNewCacheValue(value, TimeSpan.FromDays(1));
                                return;
                            }
                        }
                    }
                }
                catch
                {
                    this.LogError($"Exception in BackgroundPolicyAccess when waiting for CountryCode Request", nameof(RequestNewValue));
                }
            }

            var cachedCountry = "";

            try
            {
                // On the first run the previous value is null, so deserializing throws and
                // cachedCountry stays empty, which leads to the fallback.
                cachedCountry = JsonConvert.DeserializeObject<PolicyValues>(_previousCachedValue).IsoCode.ToUpperInvariant();
            }
            catch
            {
                this.LogError($"Exception in BackgroundPolicyAccess when deserializing country check", nameof(RequestNewValue));
            }

            // A previously cached valid country is kept: no new value is stored and the refresh
            // retries in an hour.
            if (IsValidCountryCode(cachedCountry))
            {
                SkipNewCacheValue(TimeSpan.FromHours(1));
                return;
            }

            // The fallback uses the system region as the country, an empty state, and marks the
            // country as restricted when that region is in the offline embargo list.
            var fallbackCountryValues = JsonConvert.SerializeObject(new PolicyValues(SystemCountryCode, string.Empty, OfflineEmbargoCountries.Contains(GetSystemRegion())));
            _previousCachedValue = fallbackCountryValues;
            SetNewCacheValue(_previousCachedValue, TimeSpan.FromHours(1));
        }

        /// <summary>
        /// Rejects null, empty and "##" (in any case), and accepts everything else. Example: "US"
        /// gives true, "##" gives false.
        /// </summary>
        public bool IsValidCountryCode(string country)
        {
            if (string.IsNullOrEmpty(country))
            {
                return false;
            }

            if (string.Equals("##", country, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public string SystemCountryCode => GetSystemRegion();

        /// <summary>
        /// Gets the country code for the current location, if it failed to gather the code then
        /// it reverts to using the Windows country code.
        /// </summary>
        public async Task<string> GetCountryCodeAsync()
        {
            // Returns the IsoCode as it was stored, which for the fallback is the system region.
            var cachedValue = await GetValue().ConfigureAwait(false);
            var policyValues = JsonConvert.DeserializeObject<PolicyValues>(cachedValue);
            return policyValues.IsoCode;
        }

        /// <summary>
        /// Gets the state code for the current location else retrieves empty string.
        /// </summary>
        public async Task<string> GetStateCodeAsync()
        {
            var cachedValue = await GetValue().ConfigureAwait(false);
            var policyValues = JsonConvert.DeserializeObject<PolicyValues>(cachedValue);
            return policyValues.StateCode;
        }

        /// <summary>
        /// Gets the embargo check value for the current system's region.
        /// </summary>
        public async Task<bool> GetIsEmbargoAsync()
        {
            var cachedValue = await GetValue().ConfigureAwait(false);
            var policyValues = JsonConvert.DeserializeObject<PolicyValues>(cachedValue);
            return policyValues.IsCountryRestricted;
        }
    }
}
#pragma warning restore S3881
