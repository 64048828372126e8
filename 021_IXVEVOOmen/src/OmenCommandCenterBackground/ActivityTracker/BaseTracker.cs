/*
 * Sends at most one user-activity report per UTC day, and only while the focused window belongs to
 * a process whose name contains OmenCommandCenter but not Background. SendUserActivityToAWS makes
 * a quick day check and inspects the focused process. CallClientInfoService then repeats the check
 * under a machine-wide mutex named after the user's SID, so processes of the same user don't send
 * twice. The last-send time lives in the registry value LastSendTime and is shared by those
 * processes, while the retry counter belongs to each instance.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Automation;
using System.Security.Principal;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.CloudService;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker
{
    internal class BaseTracker
    {
        /// <summary>
        /// SID of the account running the process; naming the Global mutex with it gives each user
        /// one lock across all sessions.
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();
        private Mutex AwsAnalyticsGlobalMutex { get; } = new Mutex(false, $"{@"Global\"}OmenAwsAnalytic_{_systemUser}");
        private const int MAX_RETRY_TIMES = 3;
        /// <summary>
        /// Two hours in milliseconds (7,200,000); each failed send moves the stored last-send time
        /// forward by this amount.
        /// </summary>
        private const long MIN_WAITING_TIME = 2 * 60 * 60 * 1000l;
        private int _retriedTimes = 0;
        private readonly string _analyticsCategory = "AppLevel";
        private readonly string _analyticsAction = "TwoSecondsAppFocus";
        private readonly string _analyticsLabel = "NA";
        internal string CountryCode { get; set; }


        protected void SendUserActivityToAWS(string action, string src = null)
        {
            // Cheap check before touching UI Automation; it is repeated under the mutex in
            // CallClientInfoService.
            if (HasSentToday()) { return; }
            try
            {
                int pid = AutomationElement.FocusedElement.Current.ProcessId;
                using (var ffApplication = Process.GetProcessById(pid))
                {
                    var processName = ffApplication.ProcessName;
                    // Only the foreground OmenCommandCenter process counts as activity; the
                    // Background process is excluded by its name.
                    if (processName.Contains(@"OmenCommandCenter") && !processName.Contains(@"Background"))
                    {
                        OMENEventSource.Log.Info($"{action}  \t\t {src}\n");
                        CallClientInfoService();
                    }
                }
            }
            catch (ElementNotAvailableException ex)
            {
                OMENEventSource.Log.Error("AWS Timestream Analaytics: " + ex.Message + " \n " + ex.StackTrace);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AWS Timestream Analaytics: " + ex.Message + " \n " + ex.StackTrace);
            }
        }

        private void CallClientInfoService()
        {
            try
            {
                // Blocks until no other process of this user holds the lock; the early return
                // below still releases it through finally.
                AwsAnalyticsGlobalMutex.WaitOne();
                //Need to double confirm after global lock the mutex
                if (HasSentToday()) { return; }
                // A send is tried only while fewer than MAX_RETRY_TIMES failures are counted;
                // success stores the current time, so HasSentToday stays true until the next UTC
                // day.
                if (_retriedTimes < MAX_RETRY_TIMES && TrackerApi.SendUserActivity(CountryCode))
                {
                    OMENEventSource.Log.Info("Send GA message for focus for 2 seconds.");
                    string uuid = Guid.NewGuid().ToString();
                    Analytics.TrackEvent(uuid,
                    _analyticsCategory,
                    _analyticsAction,
                    _analyticsLabel,
                    0, false);
                    UpdateLastSendTime();
                }
                else if (_retriedTimes < MAX_RETRY_TIMES)
                {
                    // The stored time moves forward two hours: a never-set value of 0 stays in day
                    // 0 and the next focus retries, while 23:00 yesterday becomes 01:00 today and
                    // HasSentToday blocks further tries until the next UTC day.
                    _retriedTimes++;
                    //Update UpdateLastSendTime
                    UpdateLastSendTime(LastSentTime() + MIN_WAITING_TIME);
                }
                //Skip one day
                else if (HasSentEarlier())
                {
                    _retriedTimes = 0;
                    UpdateLastSendTime(DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc() - 24 * 60 * 60 * 1000l);
                }
            }
            finally
            {
                AwsAnalyticsGlobalMutex.ReleaseMutex();
            }
        }

        protected bool HasSentToday()
        {
            var currentTime = DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc(); 
            // Integer division by 86,400,000 ms gives the UTC day index, for example 1,000,000,000
            // ms is day 11; a missing registry value reads as 0, day 0, so it never matches today.
            long daysSinceEpoch = currentTime / (24 * 60 * 60 * 1000);
            long daysFromLastSentTime = LastSentTime() / (24 * 60 * 60 * 1000);
            return daysSinceEpoch == daysFromLastSentTime;
        }

        protected bool HasSentEarlier()
        {
            var currentTime = DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc();
            // Adding retries times two hours undoes the forward pushes, so this tests whether the
            // original send lies 48 hours back: with three retries and a stored time 43 hours old,
            // 43 + 6 = 49, so true.
            return (currentTime - LastSentTime() + _retriedTimes * MIN_WAITING_TIME >= 24 * 2 * 60 * 60 * 1000l);

        }

        private long LastSentTime()
        {
            // The value is the millisecond count written by UpdateLastSendTime; when it is absent
            // the result is 0.
            OmenCommandCenterRegistry.TryGetValueFromRoot("LastSendTime", out long ticks);
            return ticks;
        }

        private void UpdateLastSendTime(long time = -1)
        {
            // -1 means use the current time; any other value, including a shifted past or future
            // time, is stored as given.
            if (time == -1)
            {
                OmenCommandCenterRegistry.TrySetValueToRoot("LastSendTime", DateTimeUtil.GetCurrentMilliSecondSinceEpochUtc());
                return;
            }

            OmenCommandCenterRegistry.TrySetValueToRoot("LastSendTime", time);
        }
    }
}
