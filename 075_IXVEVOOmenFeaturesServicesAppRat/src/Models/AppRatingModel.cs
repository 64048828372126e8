using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.Models
{
    /// <summary>
    /// App rating model
    /// </summary>
    public class AppRatingModel
    {
        /// <summary>
        /// Supplies FirstRun to IsAppRatingAvaiable; the public constructor passes an
        /// OCCCommonStore.
        /// </summary>
        private readonly Core.Utilities.IOCCCommonStore _store;

        /// <summary>
        /// Minimum time in minute that app have been running
        /// </summary>
        public const int MinAppRuningMinutes = 30;
        /// <summary>
        /// App setting registry key
        /// </summary>
        public virtual string AppSettingRegKey => @"Software\IXVEVO\OMEN Ally\Settings";

        /// <summary>
        /// App rating model contructor
        /// </summary>
        public AppRatingModel() : this(new Core.Utilities.OCCCommonStore())
        {
        }

        /// <summary>
        /// App rating reminder name string
        /// </summary>
        readonly string _appRatingReminder = "AppRatingReminder";

        /// <summary>
        /// App rating done name string
        /// </summary>
        readonly string _appRatingDone = "AppRatingDone";

        /// <summary>
        /// App rating model contructor
        /// </summary>
        internal AppRatingModel(Core.Utilities.IOCCCommonStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Get reminder date and time from registry
        /// </summary>
        public DateTime GetReminderTimeFromRegistry()
        {
            // CreateSubKey opens the key or creates it, so a first read gets defaults rather than
            // a null key.
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(AppSettingRegKey);

            // long.MinValue marks "no reminder stored". The value must be a QWord, as
            // SetReminderTimeFromRegistry writes it; another kind fails this cast.
            long value = (long)subKey.GetValue(_appRatingReminder, long.MinValue);

            subKey.Dispose();

            // If not reminder from registry, return now
            if (value == long.MinValue)
            {
                // With no reminder stored, HasReminderExpire returns true, so a user never
                // reminded counts as due.
                return DateTime.Now;
            }

            return DateTime.FromBinary(value);
        }

        /// <summary>
        /// Set reminder date and time from registry
        /// </summary>
        public void SetReminderTimeFromRegistry()
        {
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(AppSettingRegKey);

            // ToBinary keeps the local DateTimeKind, so FromBinary gives back the same local time.
            long value = DateTime.Now.AddDays(7).ToBinary();

            subKey.SetValue(_appRatingReminder, value, RegistryValueKind.QWord);

            subKey.Dispose();
        }

        /// <summary>
        /// Set app rating is done
        /// </summary>
        public void AppRatingIsDone()
        {
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(AppSettingRegKey);

            subKey.SetValue(_appRatingDone, 1, RegistryValueKind.DWord);

            subKey.Dispose();
        }

        /// <summary>
        /// Checks if the app rating is done.
        /// </summary>
        /// <returns>True if app rating is done; otherwise false.</returns>
        public virtual bool IsAppRatingDone()
        {
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(AppSettingRegKey);
            // Must be a DWord, as AppRatingIsDone writes it; any non-zero value counts as done.
            int value = (Int32)subKey.GetValue(_appRatingDone, 0);

            subKey.Dispose();

            return value != 0;
        }

        /// <summary>
        /// Determine if app rating can display
        /// </summary>
        /// <returns>True if app rating is not done and any to show; otherwise false</returns>
        public bool IsAppRatingAvaiable()
        {
            // Check if app rating is done
            bool isRatingDone = IsAppRatingDone();
            if (isRatingDone)
            {
                return false;
            }

            // Outside the first run the prompt is allowed at once; only the first run waits for
            // uptime.
            if (!_store.FirstRun)
            {
                return true;
            }

            // Determine App running time to MinAppRuningMinutes
            var appRuningTime = GetCurrentProcessStartTime();
            // Strictly greater: uptime is truncated to whole minutes, so 30 min 59 s gives 30 and
            // returns false.
            return appRuningTime > MinAppRuningMinutes;
        }

        /// <summary>
        /// Check if the reminder is expired.
        /// </summary>
        /// <returns>True if reminder expire; otherwise false.</returns>
        public bool HasReminderExpire()
        {
            DateTime reminderTime = GetReminderTimeFromRegistry();

            // Check if reminder time expire.
            return DateTime.Now.Date >= reminderTime.Date;
        }

        /// <summary>
        /// Get the running time of current process.
        /// </summary>
        /// <returns>Time in minute that process have been running.</returns>
        public virtual int GetCurrentProcessStartTime()
        {
            DateTime startTime = Process.GetCurrentProcess().StartTime;

            // The cast truncates toward zero, so 45.9 minutes gives 45.
            return (int)(DateTime.Now - startTime).TotalMinutes;
        }
    }
}
