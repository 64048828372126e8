/*
 * Sends analytics events and crash reports to App Center. The shared instance comes from Instance
 * or Initialize, and its constructor starts App Center only when the logging toggle, stored
 * privacy consent and IsOCC all hold, choosing the app secret by server stack. Each public send
 * method checks the toggle again and hands the work to a thread-pool task, so its caller returns
 * without waiting. Every payload carries the app version, caller file and member, and a message
 * cut to 125 characters; crashes from host devices also carry network connectivity, gathered
 * within a 3-second limit.
 */
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.Storage;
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

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class VSAppCenterLogger
    {
        private readonly CommonStore _store = new CommonStore();
        private const int PROPERTY_MAX_LENGTH = 125;
        /// <summary>
        /// Stays null until Instance runs with the toggle on or Initialize is called.
        /// </summary>
        private static VSAppCenterLogger _instance = null;

        public static VSAppCenterLogger Instance
        {
            get
            {
                Log.Info($"VSAppCenterLogger Instance , stack: {(new System.Diagnostics.StackFrame(1, true).GetMethod()).Name}, isAppCenterLogginEnabled: {AppSettingsHelper.ReadVSAppCenterLoggingToggle()}");
                if (AppSettingsHelper.ReadVSAppCenterLoggingToggle())
                {
                    Log.Info("VSAppCenterLogger feature is enabled check for Instance.");
                    if (_instance == null)
                    {
                        Log.Info("Instance Null, call VSAppCenterLogger CTOR.");
                        _instance = new VSAppCenterLogger();
                    }
                }
                // With the toggle off and no earlier creation, this returns null, so callers must
                // allow for a null instance.
                return _instance;
            }
        }

        public static void Initialize()
        {
            // Replaces any existing instance without checking the toggle; the constructor still
            // decides on its own whether App Center is started.
            _instance = new VSAppCenterLogger();
        }

        private VSAppCenterLogger()
        {
            try
            {
                Log.Info("VSAppCenterLogger UnifiedLogin: Init");
                CommonStore store = new CommonStore();
                // All three conditions must hold to start App Center; otherwise it is disabled,
                // but the instance is still created.
                if (AppSettingsHelper.ReadVSAppCenterLoggingToggle() && store.IsPrivacyConsentGiven
                    && store.IsOCC)
                {
                    Log.Info("VSAppCenterLogger UnifiedLogin: Init If");
                    Crashes.FailedToSendErrorReport += Crashes_FailedToSendErrorReport;
                    Crashes.SendingErrorReport += Crashes_SendingErrorReport;
                   
                    string sAppCenterSecretKey = "";
                    if (store.CurrentServerStack.Equals(ServerStack.Staging))
                    {
                        Log.Info("Using Staging Appcenter connection");
                        sAppCenterSecretKey = "00000000-0000-0000-0000-000000000000";
                    }
                    else
                    {
                        Log.Info("Using Other Appcenter connection");

                        // Outside staging, the key is a fixed prefix plus the stored config value;
                        // an empty value leaves the key empty, so Start below is skipped.
                        if (!string.IsNullOrEmpty(store.VSAppCenterConfigValue))
                        {
                            sAppCenterSecretKey = "00000000-0000-0000-0000-" + store.VSAppCenterConfigValue;
                        }                     
                    }

                    AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
                    AppCenter.SetCountryCode(GetCountryCode());

                    if (!string.IsNullOrEmpty(sAppCenterSecretKey))
                    {
                        Log.Info("Starting AppCenter using SecretKey");
                        AppCenter.Start(sAppCenterSecretKey, typeof(Analytics), typeof(Crashes));
                        // The enable call is not awaited, so the constructor can return before it
                        // completes.
                        AppCenter.SetEnabledAsync(true).ConfigureAwait(false);
                    }
                    else
                    {
                        Log.Info("App Center SecretKey is NULL or EMPTY !!");
                    }
                }
                else
                {
                    Log.Info("VSAppCenterLogger UnifiedLogin: Init Else");
                    AppCenter.SetEnabledAsync(false).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Any setup failure is logged and swallowed, so construction still succeeds with
                // App Center left in whatever state it reached.
                Log.Info("VSAppCenterLogger UnifiedLogin: Execption: " + ex.ToString());
            }
        }
        public virtual void SendEvent(string eventName, string message, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            if (AppSettingsHelper.ReadVSAppCenterLoggingToggle())
            {
                Log.Info("VSAppCenterLogger UnifiedLogin: SendEvent");
                // Not awaited: the event is tracked on the thread pool, and an exception inside
                // the task never reaches the caller.
                Task.Run(() =>
                {
                    Analytics.TrackEvent(eventName, PopulateProperties(message, sourceFilePath, memberName));
                });
            }
        }

        private IDictionary<string, string> PopulateProperties(string message, string sourceFilePath, string memberName) 
        {
            // Example: a 200-character message keeps only its first 125 characters, and a null
            // message is stored as an empty string.
            return new Dictionary<string, string>()
            {
                {"OmenApplicationVersion", GetAppVersion() ?? string.Empty},
                {"CallerInfo", sourceFilePath + "." + memberName },
                {"Message", Truncate(message) ?? string.Empty }
            };
        }

        private async Task<IDictionary<string, string>> PopulateCrashProperties(string message, string sourceFilePath, string memberName)
        {
            IDictionary<string, string> baseProps = PopulateProperties(message, sourceFilePath, memberName);
            // Only host devices pay for the extra connectivity lookup.
            if (!_store.IsHostDeviceType)
            {
                return baseProps;
            }

            var timeoutSeconds = TimeSpan.FromSeconds(3);
            using (var cts = new CancellationTokenSource(timeoutSeconds))
            {
                var token = cts.Token;
                var deadline = Task.Delay(timeoutSeconds);
                // Copying into a concurrent dictionary lets the background task add its key while
                // this method may already be returning the same dictionary.
                var concurrentProps = new ConcurrentDictionary<string, string>(baseProps);
                var loggingTasks = new List<Task>
                {
                    Task.Run(() =>
                    {
                        GetNetworkConnectivity();
                        AddIfNotCancelled(concurrentProps, "NetworkConnectivity", GetNetworkConnectivity(), token);
                    }, token)
                };

                try
                {
                    Task work = Task.WhenAll(loggingTasks);
                    // WhenAny caps the wait at the 3-second deadline. If the deadline wins, the
                    // dictionary is returned without NetworkConnectivity; a fault in the work task
                    // is not rethrown here.
                    await Task.WhenAny(work, deadline);
                }
                catch 
                {
                    // Deliberate catch all.
                }
                return concurrentProps;
            }
        }

        private void AddIfNotCancelled(ConcurrentDictionary<string, string> baseProps, string key, string value, CancellationToken token)
        {
            try
            {
                if (!token.IsCancellationRequested)
                {
                    // TryAdd never overwrites an existing key, and a null value is stored as an
                    // empty string.
                    baseProps.TryAdd(key, value ?? string.Empty);
                }
            }
            catch
            {
                // Intentional catch all, this should not crash in this scenario.
            }
        }

        private string Truncate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Null and empty values pass through unchanged; anything longer than 125 characters is
            // cut to its first 125.
            return value.Length > PROPERTY_MAX_LENGTH ? value.Substring(0, PROPERTY_MAX_LENGTH) : value;
        }

        public void SendSessionStartEvent([CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            if (AppSettingsHelper.ReadVSAppCenterLoggingToggle())
            {
                Task.Run(() =>
                {
                    // A null message makes the Message property an empty string.
                    Analytics.TrackEvent("OnSessionStart", PopulateProperties(null, sourceFilePath, memberName));
                }).ConfigureAwait(false);
            }
        }
        public void SendCrashError(Exception exception, [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            if (AppSettingsHelper.ReadVSAppCenterLoggingToggle())
            {
                Task.Run(async () =>
                {
                    // The user id is set before tracking, so the crash is tagged with the stored
                    // account; for host devices, the property gathering can delay the report by up
                    // to 3 seconds.
                    AppCenter.SetUserId(AccountPublisherStorage.Instance.ReadAccountInfo().UserId);
                    var props = await PopulateCrashProperties(null, sourceFilePath, memberName).ConfigureAwait(false);
                    Crashes.TrackError(exception, props);
                }).ConfigureAwait(false);
            }
        }

        private string GetCountryCode()
        {
            string result;
            try
            {
                // Neutral or invariant cultures, such as "en" or "", make RegionInfo throw, which
                // yields an empty country code; "de-DE" gives "DE".
                RegionInfo r = new RegionInfo(new CultureInfo(CultureInfo.CurrentCulture.Name).Name);
                result = r.TwoLetterISORegionName;
            }
            catch 
            {
                result = string.Empty;
            }

            return result;
        }

        private string GetNetworkConnectivity()
        {
            // Yields "True" or "False".
            return Truncate(Networking.IsInternetAvailable.ToString());
        }

        private string GetAppVersion()
        {
            return Truncate(Application.ResourceAssembly.GetName().Version.ToString());
        }

        void Crashes_FailedToSendErrorReport(object sender, FailedToSendErrorReportEventArgs e)
        {
            // Blocks the App Center callback for up to 5 seconds. Wait returns false on timeout
            // without stopping the task, and rethrows if the task faults first.
            Task.Run(() =>
            {
                Analytics.TrackEvent("FailedToSendErrorReport " + e.Report.ToString());
                SendEvent("FailedToSendReportEvent", "Failed to send crash report: " + e.Report.ToString());
            }).Wait(5000);
        }

        void Crashes_SendingErrorReport(object sender, SendingErrorReportEventArgs e)
        {
            Task.Run(() =>
            {
                AppCenter.SetUserId(AccountPublisherStorage.Instance.ReadAccountInfo().UserId);
                SendEvent("SendingErrorReport", "Sending error report: " + e.Report.ToString());
            }).Wait(5000);
        }
    }
}
