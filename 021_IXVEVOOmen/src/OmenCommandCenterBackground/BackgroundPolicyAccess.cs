/*
 * Caches the device's country policy (ISO code, state code and a restricted-country flag) as a
 * JSON string in the BackgroundValueCache base, refreshed through RequestNewValue. A refresh asks
 * PolicyService with a 10-second timeout and caches a valid answer for a day. If that fails and
 * this instance earlier cached a value with a valid code, it keeps that value. Otherwise it builds
 * policy values from the system region and caches them for an hour. The three public getters each
 * await the cached string and deserialize it to read one field.
 */
namespace IXVEVO.Omen.OmenCommandCenterBackground;

using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using static IXVEVO.Omen.Core.Common.CloudService.PolicyService;

internal sealed class BackgroundPolicyAccess : BackgroundValueCache, IPolicyAccess, IEmbargoCheck
{
    /// <summary>
    /// 10000 ms is 10 seconds, after which the token source cancels the policy call.
    /// </summary>
    private const int POLICY_SERVICE_MILLISECONDS_TIMEOUT = 10000;
    private readonly IOCCCommonStore _occCommonStore;
    /// <summary>
    /// Holds the last serialized PolicyValues this instance cached and starts as null, so the first
    /// failed refresh deserializes null, throws, leaves isoCode empty and takes the offline branch.
    /// </summary>
    private string _previousCachedValue;
    private Stopwatch _stopwatch = new();
    internal BackgroundPolicyAccess(IOCCCommonStore occCommonStore) : base("GetCountryCodeEvent", true, true)
    {
        this._occCommonStore = occCommonStore;
        // Attached with +=, so any callback already on OnRequestNewValue stays attached too.
        this.OnRequestNewValue += RequestNewValue;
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
                    var countryCheckResult = await PolicyService.GetCountryAndStateCheckAsync(cts.Token).ConfigureAwait(false);
                    _stopwatch.Stop();
                    this.LogInfo($"Handled request for GetCountryCodeEvent in {_stopwatch.ElapsedMilliseconds}")
                    ;
                    // The awaited call has already returned, so this cancel cannot affect its
                    // result; the using block then disposes the source.
                    cts.Cancel();
                    if (!countryCheckResult.PolicyResponseResult.HasError)
                    {
                        // A null IsoCode would throw here and land in the catch, which leads to
                        // the fallback path below.
                        string countryCode = countryCheckResult.PolicyValues.IsoCode.ToUpperInvariant();
                        if (IsValidCountryCode(countryCode))
                        {
                            string cacheValue = Newtonsoft.Json.JsonConvert.SerializeObject(countryCheckResult.PolicyValues);
                            _previousCachedValue = cacheValue;
                            this.SetNewCacheValue(cacheValue, TimeSpan.FromDays(1.0));
                            // Returning here means the fallback runs only after no network, an
                            // error response, an invalid code or an exception.
                            return;
                        }
                    }
                }
            }
            catch
            {
                this.LogError("Exception in BackgroundPolicyAccess when waiting for CountryCode Request");
            }
        }
        //Read previous valid country code
        string isoCode = "";
        // Deserializing a null _previousCachedValue throws, and so does upper-casing a null
        // IsoCode; either case leaves isoCode empty.
        try
        {
            PolicyValues previousCachedValues = Newtonsoft.Json.JsonConvert.DeserializeObject<PolicyValues>(_previousCachedValue);
            isoCode = previousCachedValues.IsoCode.ToUpperInvariant();
        }
        catch
        {
            this.LogError("Exception in BackgroundPolicyAccess when deserializing country check");
        }
        if (IsValidCountryCode(isoCode))
        {
            // A valid earlier code exists, so the cache keeps its current entry, with one hour
            // passed as the wait, as in the config source's failure path.
            this.SkipNewCacheValue(TimeSpan.FromHours(1.0));
        }
        else
        {
            //Return Offline CountryCode and Logic require OCC BG 
            PolicyValues policyValues = new PolicyValues(SystemCountryCode, string.Empty, OfflineEmbargoCountries.Contains(GetSystemRegion()));

            string offlineCacheValue = Newtonsoft.Json.JsonConvert.SerializeObject(policyValues);
            // The offline value is stored too, so if the system region gives a valid code, the
            // next failed refresh takes the skip branch instead of rebuilding it.
            _previousCachedValue = offlineCacheValue;
            this.SetNewCacheValue(_previousCachedValue, TimeSpan.FromHours(1.0));
        }
    }

    /// <summary>
    /// Rejects null, empty and "##" in any case; every other string of any length passes, e.g. "US"
    /// or "abc".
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

    public string SystemCountryCode => PolicyService.GetSystemRegion();

    /// <summary>
    /// These getters have no catch, so an exception from GetValue or from deserialization reaches
    /// the caller.
    /// </summary>
    public async Task<string> GetCountryCodeAsync()
    {
        string stringValue = await this.GetValue().ConfigureAwait(false);
        PolicyValues policyValues = Newtonsoft.Json.JsonConvert.DeserializeObject<PolicyValues>(stringValue);
        return policyValues.IsoCode;
    }

    /// <summary>
    /// Same path as GetCountryCodeAsync, reading StateCode, which the offline fallback sets to an
    /// empty string.
    /// </summary>
    public async Task<string> GetStateCodeAsync()
    {
        string stringValue = await this.GetValue().ConfigureAwait(false);
        PolicyValues policyValues = Newtonsoft.Json.JsonConvert.DeserializeObject<PolicyValues>(stringValue);
        return policyValues.StateCode;
    }

    /// <summary>
    /// In the offline fallback this flag is whether OfflineEmbargoCountries contains the system
    /// region.
    /// </summary>
    public async Task<bool> GetIsEmbargoAsync()
    {
        string stringValue = await this.GetValue().ConfigureAwait(false);
        PolicyValues policyValues = Newtonsoft.Json.JsonConvert.DeserializeObject<PolicyValues>(stringValue);
        return policyValues.IsCountryRestricted;
    }
}
