using System.Diagnostics.CodeAnalysis;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.OmenCommandCenter;

/// <summary>
/// IPolicyAccess implementation that uses the background to ask for GA values and includes caching
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class ForegroundPolicyAccess : ForegroundValueCache, IPolicyAccess
{
    /// <summary>
    /// COnstructor
    /// </summary>
    public ForegroundPolicyAccess() : base("GetCountryCodeEvent")
    {
        this.OnResponseNewValue += this.ResponseNewValue;
    }

    /// <summary>
    /// Called when a response was received from the background process
    /// </summary>
    private void ResponseNewValue(string newCacheValue)
    {
        this.LogInfo("Got GetCountryCodeEvent");

        // Update the cache with a shorter life time for empty values
        if (string.IsNullOrEmpty(newCacheValue))
        {
            // An empty reply falls back to the locally read system region for an hour, so a later
            // query asks the background again.
            this.SetNewCacheValue(this.SystemCountryCode, TimeSpan.FromHours(1));
        }
        else
        {
            this.SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
        }
    }
        
        
    /// <summary>
    /// System's country code
    /// </summary>
    public string SystemCountryCode => PolicyService.GetSystemRegion();

    /// <summary>
    /// Returns the Country code of the user's computer.
    /// </summary>
    /// <returns>The Country code of the user's computer.</returns>
    public async Task<string> GetCountryCodeAsync()
    {
        // Waits on the shared cache; it only completes once a reply arrives or the object is
        // disposed, which cancels it.
        return await this.GetValue().ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the state code of the user's computer.
    /// </summary>
    /// <returns>The state code of the user's computer.</returns>
    public async Task<string> GetStateCodeAsync()
    {
        // Bypasses the cache and the background, calling the policy service directly on every
        // call.
        var response = await PolicyService.GetCountryAndStateCheckAsync();
        return response.StateCode;
    }
}
