/*
 * Supplies country and state codes from a value the background sends through the shared cache
 * under "GetCountryCodeEvent". An empty reply caches the system region for one hour. A real reply
 * is kept for a day. Both getters split the cached string on '-'.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App
{
    internal sealed class ForegroundPolicyAccess : ForegroundValueCache, IPolicyAccess
    {
        public ForegroundPolicyAccess() : base("GetCountryCodeEvent")
        {
            OnResponseNewValue = ResponseNewValue;
        }

        private void ResponseNewValue(string newCacheValue)
        {
            this.LogInfo("Got GetCountryCodeEvent");
            if (string.IsNullOrEmpty(newCacheValue))
            {
                SetNewCacheValue(SystemCountryCode, TimeSpan.FromHours(1));
            }
            else
            {
                SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
            }
        }

        public string SystemCountryCode => PolicyService.GetSystemRegion();

        /// <summary>
        /// Takes the part before the first '-'. "US-CA" gives "US", and an empty value gives an
        /// empty string.
        /// </summary>
        public async Task<string> GetCountryCodeAsync() =>
            (await GetValue().ConfigureAwait(false)).Split('-') is var result && !string.IsNullOrEmpty(result[0])
            ? result[0]
            : string.Empty;

        /// <summary>
        /// "US-CA" gives "CA". "US" has one part, so the length check returns an empty string.
        /// </summary>
        public async Task<string> GetStateCodeAsync() =>
            (await GetValue().ConfigureAwait(false)).Split('-') is var result && result.Length > 1 && !string.IsNullOrEmpty(result[1])
            ? result[1]
            : string.Empty;
    }
}
