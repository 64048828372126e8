/*
 * Offers a blocking read of a feature toggle's country code. The async lookup runs on a
 * thread-pool task while the calling thread waits for it, and GetResult rethrows a lookup
 * exception unwrapped rather than as an AggregateException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

#nullable enable

namespace IXVEVO.Omen.Core.Utilities.Extensions
{
    public static class IFeatureToggleExtensions
    {
        [SuppressMessage("Usage", "VSTHRD002:Avoid problematic synchronous waits", Justification = "Keeping this unchanged to avoid compiled updates during NuGet package fixes")]
        public static string? GetCountryCodeSync(this IFeatureToggle featureToggle)
        {
            return Task.Run(() => featureToggle.GetCountryCodeAsync()).ConfigureAwait(true).GetAwaiter().GetResult();
        }
    }
}
