/*
 * Sends analytics events and crash reports to App Center through one shared instance. The
 * constructor starts or disables the SDK depending on a feature toggle and the privacy setting.
 * Each public send method checks the feature toggle again, then does its work on a thread-pool
 * task, so callers do not wait for it. Event properties always hold the app version, the caller's
 * file and member, and a message cut to 125 characters. Crash reports add a user id from settings
 * and, when IsOmen is set, hardware readings gathered in parallel for at most three seconds.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.Common
{
    public class VSAppCenterLogger
    {
        private OCCCommonStore store;
        private ISystemInfoUtil _systemInfoUtil;

        /// <summary>
        /// Settings key read by ReadValueFromReg to set the App Center user id before crash data is
        /// sent.
        /// </summary>
        private const string USER_ID_REG_KEY = "UserID";
        /// <summary>
        /// Config key whose value, when found, is appended to the fixed prefix to form the secret
        /// passed to Start.
        /// </summary>
        private const string APP_CENTER_PART_KEY = "APP_CENTER_PART_KEY";
        /// <summary>
        /// Limit used by Truncate: longer strings keep only their first 125 characters.
        /// </summary>
        private const int PROPERTY_MAX_LENGTH = 125;
        private static VSAppCenterLogger _instance = null;

        public static VSAppCenterLogger Instance
        {
            get
            {
                // Creates the instance on first read when Initialize has not already set one.
                if (_instance == null)
                    _instance = new VSAppCenterLogger();
                return _instance;
            }
        }

        public static void Initialize()
        {
            // Always builds a new instance and replaces any existing one, so the constructor's SDK
            // setup runs again.
            _instance = new VSAppCenterLogger();
        }

        private VSAppCenterLogger()
        {
            store = new OCCCommonStore();
            try
            {
                // Both the feature toggle and the privacy analytics flag must be on; a null
                // FeatureToggle instance counts as off and leads to the SDK being disabled.
                if ((FeatureToggle.Instance?.ShouldEnableAppCenterLogging() ?? false) && PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    // Both handlers block their SDK callback for up to five seconds each while
                    // they log follow-up events.
                    Crashes.FailedToSendErrorReport += Crashes_FailedToSendErrorReport;
                    Crashes.SendingErrorReport += Crashes_SendingErrorReport;

                    string appCenterGuidCode = string.Empty;
                    Microsoft.AppCenter.AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
                    string appCenterPartKey = null;
                    // If the key is not found, appCenterGuidCode keeps its initial value and is
                    // passed to Start as is, and the part key is still written to CommonStore
                    // below, possibly as null.
                    if (ConfigAccess.RetrieveConfigValue<string>(APP_CENTER_PART_KEY, out appCenterPartKey))
                    {
                        appCenterGuidCode = "00000000-0000-0000-0000-" + appCenterPartKey;
                    }
                    new CommonStore().VSAppCenterConfigValue = appCenterPartKey;
                    // The country code comes from the current culture's region, for example
                    // "en-US" gives "US", and is set before Start.
                    Microsoft.AppCenter.AppCenter.SetCountryCode(GetCountryCode());
                    Microsoft.AppCenter.AppCenter.Start(appCenterGuidCode, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Crashes));
                    // Enabling is not awaited; ConfigureAwait only wraps the task, so the
                    // constructor returns without waiting for the change to apply.
                    Microsoft.AppCenter.AppCenter.SetEnabledAsync(true).ConfigureAwait(false);
                }
                else
                {
                    Microsoft.AppCenter.AppCenter.SetEnabledAsync(false).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and swallowed; the instance is still created,
                // and its send methods still depend only on the feature toggle.
                this.LogException(ex);
            }
        }

        /// <summary>
        /// The compiler fills in the caller's file and member. The event is tracked on a background
        /// task that nobody awaits, so errors there never reach the caller. Only the feature toggle
        /// is checked here, not the privacy flag read at startup.
        /// </summary>
        public void SendEvent(string eventName, string message, [CallerFilePath] string sourceFilePath = "",
            [CallerMemberName] string memberName = "")
        {
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableAppCenterLogging())
            {
                Task.Run(() =>
                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, PopulateProperties(message, sourceFilePath, memberName)));
            }
        }

        private IDictionary<string, string> PopulateProperties(string message, string sourceFilePath,
            string memberName)
        {
            // For example, sourceFilePath "C:\src\A.cs" and memberName "Run" give CallerInfo
            // "C:\src\A.cs.Run", and a null message becomes an empty Message.
            return new Dictionary<string, string>
            {
                {"OmenApplicationVersion", GetAppVersion() ?? string.Empty},
                {"CallerInfo", sourceFilePath + "." + memberName},
                {"Message", Truncate(message) ?? string.Empty},
            };
        }
        
        private async Task<IDictionary<string, string>> PopulateCrashProperties(string message, string sourceFilePath,
            string memberName)
        {
            // Starts from the three base properties and, only when IsOmen is true, adds up to six
            // hardware readings that are collected concurrently.
            var basePropertiesToAdd = PopulateProperties(message, sourceFilePath, memberName);
            if (!FeatureToggle.Instance.IsOmen)
            {
                return basePropertiesToAdd;
            }
            
            var timeout = TimeSpan.FromSeconds(3);

            // The token and the delay use the same three-second span: once it passes, the wait
            // below ends, and AddIfNotCancelled skips any reading that finishes after
            // cancellation.
            using var cts = new CancellationTokenSource(timeout);
            var token = cts.Token;
            
            var delayTask = Task.Delay(timeout);

            // A thread-safe copy is needed because the six tasks below write to it at the same
            // time.
            var baseProps = new ConcurrentDictionary<string, string>(basePropertiesToAdd);

            // Each task adds one reading under its own key. A negative reading comes back null and
            // is stored as an empty string, so a CPU usage of -1 ends up as "CPUUtilization" = "".
            var tasks = new List<Task>
            {
                Task.Run(()=>
                         {
                             GetNetworkConnectivity();
                             AddIfNotCancelled(baseProps, "NetworkConnectivity", GetNetworkConnectivity(), token);
                         }, token),

                Task.Run(()=>
                         {
                             GetCpuUsage();
                             AddIfNotCancelled(baseProps, "CPUUtilization", GetCpuUsage(), token);
                         }, token),

                Task.Run(async () =>
                         {
                             var cpuTemp = await GetCpuTemperature().ConfigureAwait(false);
                             AddIfNotCancelled(baseProps, "CPUTemperature", cpuTemp, token);
                         }, token),
                         
                Task.Run(async () =>
                         {
                             var memoryUsage = await GetMemoryUsage().ConfigureAwait(false);
                             AddIfNotCancelled(baseProps, "MemoryUtilization", memoryUsage, token);
                         }, token),

                Task.Run(async () =>
                         {
                             var gpuUsage = await GetGpuUsage().ConfigureAwait(false);
                             AddIfNotCancelled(baseProps, "GPUUtilization", gpuUsage, token);
                         }, token),

                Task.Run(async () =>
                         {
                             var gpuTemp = await GetGpuTemperature().ConfigureAwait(false);
                             AddIfNotCancelled(baseProps, "GPUTemperature", gpuTemp, token);
                         }, token)
            };

            // WhenAny completes as soon as all readings finish or three seconds pass, whichever
            // comes first, and it does not throw when a reading task faults. The catch keeps any
            // other failure from losing the properties gathered so far.
            try
            {
                var allTasks = Task.WhenAll(tasks);
                await Task.WhenAny(allTasks, delayTask);
            }
            catch
            {
                // fallthrough return the base properties
            }

            // Readings not added by the time the wait ended are simply absent from the result.
            return baseProps; // cancelled early are not added...
        }

        /// <summary>
        /// Adds only while the token is not cancelled. TryAdd keeps any value already stored under
        /// the same key, and a null value is stored as an empty string.
        /// </summary>
        private void AddIfNotCancelled(ConcurrentDictionary<string,string> baseProps,
                                       string key,
                                       string value,
                                       CancellationToken token)
        {
            try
            {
                if (!token.IsCancellationRequested)
                {
                    baseProps.TryAdd(key, value ?? string.Empty);
                }
            }
            catch
            {
                // if store of data value peaces fails just exit silently.
                // we are cancelling out at this point so don't care if code fails.
            }
        }

        private string Truncate(string value)
        {
            // Null and empty strings come back unchanged; a 200-character string comes back as its
            // first 125 characters.
            if (string.IsNullOrEmpty(value)) return value;
            if (value.Length > PROPERTY_MAX_LENGTH) return value.Substring(0, PROPERTY_MAX_LENGTH);
            return value;
        }

        public void SendSessionStartEvent([CallerFilePath] string sourceFilePath = "",
            [CallerMemberName] string memberName = "")
        {
            // Tracks "OnSessionStart" with a null message, so its Message property is empty.
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableAppCenterLogging())
            {
                Task.Run(() =>
                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent("OnSessionStart", PopulateProperties(null, sourceFilePath, memberName)))
                    .ConfigureAwait(false);
            }
        }

        public void SendCrashError(Exception exception, [CallerFilePath] string sourceFilePath = "",
            [CallerMemberName] string memberName = "")
        {
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableAppCenterLogging())
            {
                // Sets the user id from settings before tracking. Inside the background task it
                // waits up to about three seconds for the crash properties, then reports the
                // exception with them.
                Task.Run(async () =>
                    {
                        Microsoft.AppCenter.AppCenter.SetUserId(ReadValueFromReg(USER_ID_REG_KEY));
                        var properties = await PopulateCrashProperties(null, sourceFilePath, memberName)
                            .ConfigureAwait(false);
                        Crashes.TrackError(exception, properties);
                    })
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the two-letter region of the current culture, for example "US" for "en-US"; a
        /// culture name that RegionInfo rejects yields an empty string.
        /// </summary>
        private string GetCountryCode()
        {
            try
            {
                var regionInfo =
                    new RegionInfo(new CultureInfo(CultureInfo.CurrentCulture.Name).Name);
                return regionInfo.TwoLetterISORegionName;
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetNetworkConnectivity()
        {
            // A new SystemInfoUtil is created and stored in the field on every call, and the
            // result is "True" or "False".
            _systemInfoUtil = new SystemInfoUtil();
            return Truncate(_systemInfoUtil.IsNetworkAvailable().ToString());
        }

        private string GetCpuUsage()
        {
            var cpuUsage = OmenHsaClient.GetCpuUsage();
            // This reader and the four below treat a negative value from OmenHsaClient as
            // unavailable and return null for it.
            if (cpuUsage < 0) return null;
            return cpuUsage.ToString();
        }

        private async Task<string> GetCpuTemperature()
        {
            var cpuTemp = await OmenHsaClient.GetCpuTemperature().ConfigureAwait(false);
            if (cpuTemp < 0) return null;
            return cpuTemp.ToString();
        }

        private async Task<string> GetGpuUsage()
        {
            var gpuUsage = await OmenHsaClient.GetGpuUsageV2().ConfigureAwait(false);
            if (gpuUsage < 0) return null;
            return gpuUsage.ToString();
        }

        private async Task<string> GetGpuTemperature()
        {
            var gpuTemperature = await OmenHsaClient.GetGpuTemperatureV2().ConfigureAwait(false);
            if (gpuTemperature < 0) return null;
            return gpuTemperature.ToString();
        }

        private async Task<string> GetMemoryUsage()
        {
            var memoryUsage = await OmenHsaClient.GetMemoryUsage().ConfigureAwait(false);
            if (memoryUsage < 0) return null;
            return memoryUsage.ToString();
        }

        private string GetAppVersion() => Truncate(Application.ResourceAssembly.GetName().Version.ToString());

        /// <summary>
        /// Returns the truncated setting stored under keyName, or an empty string when it is
        /// missing or the lookup throws.
        /// </summary>
        private string ReadValueFromReg(string keyName)
        {
            try
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out string value))
                {
                    return Truncate(value);
                }
            }
            catch
            {
                return string.Empty;
            }

            return string.Empty;
        }

        private void Crashes_FailedToSendErrorReport(object sender, FailedToSendErrorReportEventArgs e)
        {
            // Tracks a raw event whose name includes the report text, then a regular event through
            // SendEvent, holding this SDK callback for at most five seconds.
            Task.Run(() =>
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("FailedToSendErrorReport " + e.Report.ToString());
                SendEvent("FailedToSendReportEvent", "Failed to send crash report: " + e.Report.ToString());
            }).Wait(5000);
        }

        private void Crashes_SendingErrorReport(object sender, SendingErrorReportEventArgs e)
        {
            // Refreshes the user id before the report goes out and logs a "SendingErrorReport"
            // event, waiting at most five seconds.
            Task.Run(() =>
            {
                Microsoft.AppCenter.AppCenter.SetUserId(ReadValueFromReg(USER_ID_REG_KEY));
                SendEvent("SendingErrorReport", "Sending error report: " + e.Report.ToString());
            }).Wait(5000);
        }
    }
}
