using IXVEVO.Omen.Application.Background.App.ActivityTracker.CloudService;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Automation;

namespace IXVEVO.Omen.Application.Background.App.ActivityTracker
{
    /// <summary>
    /// Sends the Command Center focus activity at most once per UTC day. The last send time is kept
    /// in settings as UTC milliseconds since the epoch and shared by every process of the same
    /// user.
    /// </summary>
    internal class BaseTracker
    {
        /// <summary>
        /// After this many failed sends, no further send is tried until HasSentEarlier resets the
        /// counter.
        /// </summary>
        private const int MAX_RETRY_TIMES = 3;
        /// <summary>
        /// This count lives only in this instance and is not persisted. It returns to 0 after a
        /// successful send or after the strikes are cleared.
        /// </summary>
        private int _retriedTimes = 0;
        /// <summary>
        /// There has some delay in NU stacks, there must have compensation for POST time.
        /// 
        /// So when reached 3 times, adding new time STAMP.  
        /// </summary>
        private const long MIN_WAITING_TIME = 2 * 60 * 60 * 1000L;

        // Private mutex
        private Mutex AwsAnalyticsGlobalMutex { get; } = new Mutex(false, "Global\\OmenAwsAnalytic_" + _systemUser);

        private readonly string _analyticsCategory = "AppLevel";
        private readonly string _analyticsAction = "TwoSecondsAppFocus";
        private readonly string _analyticsLabel = "NA";
        /// <summary>
        /// The user SID makes the "Global\\" mutex name unique per user but shared across sessions.
        /// The mutex's instance initializer can read this field because static initialization
        /// finishes before any instance is built.
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();
        internal string CountryCode { get; set; }
        /// <summary>
        /// Send user activity to AWS
        /// </summary>
        protected void SendUserActivityToAWS()
        {

            try
            {
                // Fire and forget: the outer catch only sees scheduling errors. Anything thrown
                // inside the task is handled by the inner catches.
                Task.Run(() =>
                {
                    // A cheap check before the UI Automation lookup. It is repeated under the
                    // mutex because another process may have sent in between.
                    if (HasSentToday())
                    {
                        return;
                    }
                    try
                    {
                        // The focus is read when the timer fires, not when the foreground change
                        // happened. The element can vanish in between, which raises
                        // ElementNotAvailableException.
                        var focusedElement = AutomationElement.FocusedElement.Current;
                        using (var process = Process.GetProcessById(focusedElement.ProcessId))
                        {
                            var name = process.ProcessName;
                            // This is an exact, case-sensitive match. It must equal the name
                            // ProcessTracker registers with the monitor.
                            if ("IXVEVO.Omen.OmenCommandCenter".Equals(name))
                            {
                                // Double time chick when get mutex 
                                CallClientInfoService();
                            }
                        }
                    }
                    catch (ElementNotAvailableException e)
                    {
                        OMENEventSource.Log.Error("AWS Timestream Analaytics: " +e.Message + " \n " + e.StackTrace);
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("AWS Timestream Analaytics: " +e.Message + " \n " + e.StackTrace);
                    }
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AWS Timestream Analaytics SendUserActivityToAWS: " +ex.Message + " \n " + ex.StackTrace);
            }
        }

        private void CallClientInfoService()
        {
            try
            {
                // This waits with no timeout. Only one process per user checks and updates
                // LastSendTime at a time.
                AwsAnalyticsGlobalMutex.WaitOne();
                if (HasSentToday())
                {
                    return;
                }

                // The retry count is tested first, so once three failures are reached
                // SendUserActivity is not called at all.
                if (_retriedTimes < MAX_RETRY_TIMES
                    && TrackerApi.SendUserActivity(CountryCode))
                {
                    // Send GA message for generalize conditional schema
                    OMENEventSource.Log.Info("Send GA message for focus for 2 seconds.");
                    string lastTransID = Guid.NewGuid().ToString();
                    AnalyticsLocator.AnalyticsService.AnonymousTrackEvent(
                        lastTransID,
                        _analyticsCategory,
                        _analyticsAction,
                        _analyticsLabel,
                        0);

                    // set the last send day in UTC to avoide sending multiple times
                    UpdateLastSendTime();
                    // A success clears the strikes so later failures get the full three retries.
                    _retriedTimes = 0;
                }
                else if (_retriedTimes < MAX_RETRY_TIMES)
                {
                    // A failure pushes the stored time forward by 2 h. For example, 10:00 becomes
                    // 12:00. If that lands in the current UTC day, HasSentToday blocks further
                    // tries until the next day.
                    _retriedTimes++;
                    UpdateLastSendTime(LastSentTime() + MIN_WAITING_TIME);
                }
                else if (HasSentEarlier())
                {
                    // This operation increased strick time as extra time.
                    _retriedTimes = 0;
                    // This stores "now minus one day", so the stored day index is yesterday.
                    // HasSentToday is then false and the next focus event can try again with a
                    // cleared count.
                    UpdateLastSendTime(DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc() 
                                       - ActivityTrackerConstants.MILLISECOND_IN_DAY); // 2days - 1 days (registry file) = 1 day
                }
            }
            finally
            {
                AwsAnalyticsGlobalMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Check if we have sent record today
        /// 
        /// Notes: the application MIGHT have calling TWO requests at the same time.
        /// So "HasSentEarlier()" must have extra delay loop to check that.
        /// </summary>
        /// <returns></returns>
        protected bool HasSentToday()
        {
            // Integer division turns milliseconds into a UTC day index, so both times are compared
            // by calendar day and not by a 24 h window. If MILLISECOND_IN_DAY is 86,400,000, the
            // values 90,000,000 and 170,000,000 are both day 1.
            return (DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc() / ActivityTrackerConstants.MILLISECOND_IN_DAY)
                   == (LastSentTime() / ActivityTrackerConstants.MILLISECOND_IN_DAY);
        }
        
        /// <summary>
        /// Checking the reason for having POST call where it fails in the way.
        /// 
        /// Notes: it includes 3 Strike stack calls, each of them with 2hr calls
        ///        in extraly, we would like to extend 6hr to the buffer. 
        /// </summary>
        /// <returns></returns>
        protected bool HasSentEarlier()
        {
            // Each strike counts as 2 h of extra elapsed time. With 3 strikes this is true once 48
            // h − 6 h = 42 h have passed since the stored value.
            return DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc() - LastSentTime() + _retriedTimes * MIN_WAITING_TIME
                   >= ActivityTrackerConstants.MILLISECOND_IN_DAY * 2;
        }

        private long LastSentTime()
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot("LastSendTime", out long lastSendTime);
            // In UTC millisecond
            return lastSendTime;
        }
        /// <summary>
        /// -1 is a sentinel meaning "now", so -1 itself can never be stored through this method.
        /// </summary>
        private void UpdateLastSendTime(long time = -1)
        {
            if (time == -1)
            {
                // In UTC millisecond
                OmenCommandCenterSettingsProvider.TrySetValueToRoot("LastSendTime",
                    DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc());
                return;
            }
            OmenCommandCenterSettingsProvider.TrySetValueToRoot("LastSendTime", time);
        }
    }
}
