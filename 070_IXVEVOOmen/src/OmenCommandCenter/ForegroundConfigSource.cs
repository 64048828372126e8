using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.OmenCommandCenter;
/// <summary>
/// IConfigSource implementation that uses the background to ask for GA values and includes caching
/// </summary>
[ExcludeFromCodeCoverage]
internal sealed class ForegroundConfigSource : ForegroundValueCache, IConfigSource
{
    public ForegroundConfigSource() : base("GetConfigEvent")
    {
        this.OnResponseNewValue += this.ResponseNewValue;
    }

    /// <summary>
    /// Called when a response was received from the background process
    /// </summary>
    private void ResponseNewValue(string newCacheValue)
    {
        this.LogInfo("Got GetConfigEvent");

        // Update the cache with a shorter life time for empty values (i.e., un remote loaded toggles)
        if (string.IsNullOrEmpty(newCacheValue))
        {
            // An empty reply is cached as null for only an hour so a later query retries sooner,
            // and no config event is raised.
            this.SetNewCacheValue(null, TimeSpan.FromHours(1));
        }
        else
        {
            this.SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
            // Raising the event on the thread pool keeps listeners and JSON parsing off the pipe
            // receive path.
            Task.Run(() =>
            {
                this.RaiseConfigLoadedEvent(newCacheValue);
            });
        }
    }
        
    /// <summary>
    /// Whenever, HOST receives http response from cloud it raises Event with response.
    /// This event will be listed by different features and based on their requirement state
    /// of the feature will be changed
    /// </summary>
    private void RaiseConfigLoadedEvent(string newCacheValue)
    {
        // Raise event with feature toggle json string.
        var eventHandler = new CustomEventHandler();
        // Throws on malformed JSON; inside Task.Run that exception is never observed by the
        // caller.
        eventHandler.RaiseEvent(JObject.Parse(newCacheValue));
    }

    /// <summary>
    /// Gets the config value.
    /// </summary>
    public async Task<JObject> GetConfigAsync()
    {
        // A null, empty or unparsable cached value yields null rather than an exception, so
        // callers must handle null.
        try
        {
            return JObject.Parse(await this.GetValue().ConfigureAwait(false));
        }
        catch
        {
            return null;
        }
    }
}
