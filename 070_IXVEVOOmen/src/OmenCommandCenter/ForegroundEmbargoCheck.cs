using System.Diagnostics.CodeAnalysis;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.OmenCommandCenter;

/// <summary>
/// IEmbargoCheck implementation that uses the background to ask for Embargo value and includes caching
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class ForegroundEmbargoCheck : ForegroundValueCache, IEmbargoCheck
{
    public ForegroundEmbargoCheck() : base("GetEmbargoCheckEvent")
    {
        this.OnResponseNewValue += this.ResponseNewValue;
    }

    /// <summary>
    /// Called when a response was received from the background process
    /// </summary>
    private void ResponseNewValue(string newCacheValue)
    {
        this.LogInfo("Got GetEmbargoCheckEvent");

        // Update the cache with a shorter life time for empty values
        if (string.IsNullOrEmpty(newCacheValue))
        {
            // An empty reply is treated as embargoed for an hour, so the fallback is always the
            // restrictive answer.
            this.SetNewCacheValue(bool.TrueString, TimeSpan.FromHours(1));
        }
        else
        {
            this.SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
        }
    }

    /// <summary>
    /// Ask background process's EmbargoCheck
    /// </summary>
    /// <returns>True if region is embargo</returns>
    public async Task<bool> GetIsEmbargoAsync()
    {
        // Starts true so any failure path reports an embargo.
        bool isEmbargo = true;
            
        var embargoCheckResult = await this.GetValue().ConfigureAwait(false);
        // Anything other than "True" or "False", case-insensitive, falls through to the embargoed
        // default.
        if (!string.IsNullOrEmpty(embargoCheckResult) && bool.TryParse(embargoCheckResult, out isEmbargo))
        {
            return isEmbargo;
        }

        this.LogError("Could not determine Embargo check in BackgroundPolicyAccess. Defaulting to true");
        isEmbargo = true;
        return isEmbargo;
    }
}
