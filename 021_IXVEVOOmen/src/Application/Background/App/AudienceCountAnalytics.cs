using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;
using System.Threading;

namespace IXVEVO.Omen.Application.Background.App
{
    /// <summary>
    /// Sends the audience count to GA at most once per 24 hours: at start-up when the last count
    /// is older than that, and then from a timer every 24 hours while the host runs.
    /// </summary>
    internal class AudienceCountAnalytics
    {
        private const string AudienceCountCategory = "AudienceCount";
        private const string LastAudienceCountTimeKey = "LastAudienceCountTime";
        private static readonly TimeSpan AudienceCountInterval = TimeSpan.FromHours(24);

        private Timer _audienceCountTimer;

        /// <summary>
        /// True when no count was sent in the last 24 hours (time kept in UTC milliseconds).
        /// </summary>
        internal bool ShouldAudienceCountBeSent()
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot(LastAudienceCountTimeKey, out long lastSentTime);
            return DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc() - lastSentTime >= (long)AudienceCountInterval.TotalMilliseconds;
        }

        internal void SubmitStartUpAudienceCountAnalyticsGA()
        {
            SubmitAudienceCountAnalyticsGA("StartUp");
        }

        /// <summary>
        /// Starts (or restarts) the 24-hour timer that sends the next count.
        /// </summary>
        internal void StartTimerForNextAudienceCount()
        {
            StopTimer();
            _audienceCountTimer = new Timer(_ =>
            {
                if (ShouldAudienceCountBeSent())
                {
                    SubmitAudienceCountAnalyticsGA("Daily");
                }
            }, null, AudienceCountInterval, AudienceCountInterval);
        }

        internal void StopTimer()
        {
            _audienceCountTimer?.Dispose();
            _audienceCountTimer = null;
        }

        private void SubmitAudienceCountAnalyticsGA(string action)
        {
            try
            {
                AnalyticsLocator.AnalyticsService?.TrackEvent(Guid.NewGuid().ToString(), AudienceCountCategory, action, string.Empty, 0);
                OmenCommandCenterSettingsProvider.TrySetValueToRoot(LastAudienceCountTimeKey, DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc());
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SubmitAudienceCountAnalyticsGA: {ex.Message}");
            }
        }
    }
}
