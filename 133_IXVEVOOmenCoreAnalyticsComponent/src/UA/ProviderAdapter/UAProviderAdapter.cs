/*
 * Rewrites event labels before they reach the Google Analytics SDK provider: for the MyGames
 * category with the GameopediaDataMissing action, each SharedAnalyticsConstants.DoubleComma in the
 * label becomes CommaNoSpace. Every event then goes on to the base TrackEvent.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Core.Analytics.Components.UA.ProviderAdapter
{
    internal class UAProviderAdapter : GoogleAnalyticsSdkProvider
    {
        private static readonly string MyGames = "MyGames";
        private static readonly string GameopediaDataMissing = "GameopediaDataMissing";
        public override Task TrackEvent(string eventId, string category, string action, string label, long value)
        {
            // A null label skips the replacement, so Replace is never called on null, and other
            // category and action pairs pass through unchanged.
            if (category == MyGames && action == GameopediaDataMissing && label != null)
            {
                label = label.Replace(SharedAnalyticsConstants.DoubleComma, SharedAnalyticsConstants.CommaNoSpace);
            }
            return base.TrackEvent(eventId, category, action, label, value);
        }
    }
}
