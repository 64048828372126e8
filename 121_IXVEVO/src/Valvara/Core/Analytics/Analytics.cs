/*
 * Wraps an analytics tracking service built by an injected factory, plus a second anonymous
 * service for background use, behind IAnalyticsService. The constructor only stores the version
 * and factory and prepares a disabled two-minute timer. Create builds both Lazy services and their
 * event-builder wrappers, Start enables the timer, starts the services and sets startup
 * dimensions, and Close stops the timer, flushes untracked events once and closes whichever
 * services were built. The Track calls hand their work to Task.Run without awaiting it, so callers
 * never see their results or exceptions. Create must run before any member that reads the main
 * service's Value directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Logger;
using Ixvevo.Omen.SDKs.CylaNex;

namespace IXVEVO.Omen.Core.Analytics
{
    public class Analytics : IAnalyticsService
    {
        /// <summary>
        /// Used both as the foreground app name in Create and as the folder name under local
        /// application data.
        /// </summary>
        private const string HPOMEN = "HPOMEN";
        /// <summary>
        /// Defaults for Create's maxFileSizeKB and maxArchivedFiles, which go to the factory
        /// together with the log file name.
        /// </summary>
        private const int MAX_ROLL_SIZE_KB = 10000;
        private const int MAX_ARCHIVED_FILES = 14;

        /// <summary>
        /// Each key is "cd" followed by ToInt of RequeueCount (102) or RequeueCause (103); both
        /// services receive these keys through EnableMessageRequeueStats.
        /// </summary>
        private static readonly string REQUEUE_COUNT_KEY = $"cd{SharedAnalyticsEnums.CustomDimensionNames.RequeueCount.ToInt()}";
        private static readonly string REQUEUE_CAUSE_KEY = $"cd{SharedAnalyticsEnums.CustomDimensionNames.RequeueCause.ToInt()}";

        // Factory for creating analytics library related components
        private readonly ICompositeTrackingServiceFactory _analyticsLibraryFactory;

        // Background app constants
        private const string BG_APP_ID = "ogh_background";
        /// <summary>
        /// The background id and name serve the main service when isBackground is true, and the
        /// anonymous service in every case.
        /// </summary>
        private const string BG_APP_NAME = "OGH_BACKGROUND";
        // Foreground app id
        private const string FG_APP_ID = "YOUR_FOREGROUND_APP_ID";
        /// <summary>
        /// Create picks one of these two names by isBackground; the anonymous service writes to its
        /// own log name below.
        /// </summary>
        private const string BG_LOG_NAME = "AnalyticsBG_.log";
        private const string FG_LOG_NAME = "Analytics_.log";
        /// <summary>
        /// Passed unchanged: IS_PRODUCTION into the provider args of both services, and
        /// ENABLE_REQUEUE_ANALYTICS into both library args.
        /// </summary>
        private const bool IS_PRODUCTION = true;
        private const bool ENABLE_REQUEUE_ANALYTICS = true;

        private const string ANONYMOUS_BG_LOG_NAME = "AnonymousAnalyticsBG_.log";
        private const string ANONYMOUS_CLIENT_ID = "YOUR_ANONYMOUS_CLIENT_ID";
        private const string FG_APP_NAME = "HPOMEN";

        // Analytics
        private AnalyticsLibraryArgs _args;
        /// <summary>
        /// Null until Create, which assigns new lazies on every call, so anything holding an
        /// earlier reference keeps the old one. Lazy caches an exception thrown by its factory, so
        /// every later Value read rethrows it.
        /// </summary>
        private Lazy<IAnalyticsTrackingService> _analyticsLibrary;
        private Lazy<IAnalyticsLibraryTrackEvent> _analyticsLibraryTrackEvent;

        /// <summary>
        /// Assigned only when Create runs with isBackground true; in the foreground these stay
        /// null, and the ?. reads below then return null or do nothing.
        /// </summary>
        private Lazy<IAnalyticsTrackingService> _anonymusAnalyticsLibrary;
        private Lazy<IAnalyticsLibraryTrackEvent> _anonymousAnalyticsLibraryTrackEvent;

        public IAnalyticsLibraryTrackEvent AnonymousAnaLibTrackEvent
        {
            // Catches because Value runs the wrapper factory on first read and rethrows a cached
            // factory exception on later reads; callers get null in both failure cases.
            get
            {
                try
                {
                    return _anonymousAnalyticsLibraryTrackEvent?.Value;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns a new helper on each call, capturing the lazy that is current now, so call it
        /// after Create; the helper reads Value only when it is queried.
        /// </summary>
        public IAnalyticsLibraryHelper GetAnalyticsLibraryHelper()
        {
            return new AnalyticsLibraryHelper(_analyticsLibrary);
        }

        public IAnalyticsLibraryTrackEvent AnaLibTrackEvent
        {
            get
            {
                try
                {
                    return _analyticsLibraryTrackEvent?.Value;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 1000 * 60 * 2 = 120000 ms; with AutoReset true the timer keeps firing at this interval
        /// once Start enables it.
        /// </summary>
        private const int EVENT_ID_CHECK_COUNT_DOWN_MS = 1000 * 60 * 2; // 2-minutes
        private readonly Timer _eventCheckTimer;

        public Analytics(string appVersion, ICompositeTrackingServiceFactory analyticsLibraryFactory)
        {
            Version = appVersion;

            _eventCheckTimer = new Timer
            {
                AutoReset = true,
                Enabled = false,
                Interval = EVENT_ID_CHECK_COUNT_DOWN_MS
            };
            _eventCheckTimer.Elapsed += EventCheckTimer_Elapsed;

            _analyticsLibraryFactory = analyticsLibraryFactory;

        }

        /// <summary>
        /// The finalizer starts Close without waiting for it, and a fault of Close is observed by
        /// the continuation, so nothing blocks or throws on the finalizer thread.
        /// </summary>
        ~Analytics()
        {
            _ = Close().ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);

            // Close has already disabled the timer in its synchronous part; unhooking the handler
            // drops the timer's reference to this instance.
            _eventCheckTimer.Enabled = false;
            _eventCheckTimer.Elapsed -= EventCheckTimer_Elapsed;
        }

        /// <summary>
        /// Unlike TrackView and TrackEvent there is no null check, so this needs Create to have
        /// run; the work runs on the thread pool and the caller does not wait for it.
        /// </summary>
        public void TrackException(string exceptionMessage, bool isFatal = false)
        {
            Task.Run(() => _analyticsLibrary.Value.TrackException(exceptionMessage, isFatal));
        }

        public void TrackView(string eventId, string viewData)
        {
            // The check skips tracking before Create; after Create the lazy exists even if its
            // factory later fails.
            if (_analyticsLibrary != null)
            {
                Task.Run(() => _analyticsLibrary.Value.TrackView(eventId, viewData));
            }
        }

        public void TrackEvent(string eventId, string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false)
        {
            if (_analyticsLibrary != null)
            {
                Task.Run(() => _analyticsLibrary.Value.TrackEvent(eventId, category, action, label, value, forceTrackingEventWhenLoading).ConfigureAwait(false));
            }
        }

        /// <summary>
        /// AnalyticsServiceExtensions.TrackEvent routes here when isForcefullyTracked is true.
        /// </summary>
        public void ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            Task.Run(() => _analyticsLibrary.Value.ForceTrackEvent(eventId, category, action, label, value));
        }

        /// <summary>
        /// Both anonymous calls need Create with isBackground true, since only then does the
        /// anonymous lazy exist; events always take the ForceTrackEvent path.
        /// </summary>
        public void AnonymousTrackEvent(string eventId, string category, string action, string label, long value)
        {
            Task.Run(() => _anonymusAnalyticsLibrary.Value.ForceTrackEvent(eventId, category, action, label, value));
        }
        public void AnonymousTrackException(string message)
        {
            Task.Run(() => _anonymusAnalyticsLibrary.Value.TrackException(message, false));
        }

        /// <summary>
        /// Invokes the isEmbargoFunc handed to Create, kept in _args, so it needs Create first.
        /// </summary>
        public async Task<bool> IsEmbargoAsync()
        {
            return await _args.ProviderArgs.IsEmbargoFunc().ConfigureAwait(false);
        }

        /// <summary>
        /// The module set calls forward straight to the main service and return what it returns,
        /// such as the bool from the Add calls and the sets from the Copy calls.
        /// </summary>
        public bool AddToLoadedModules(string moduleName)
        {
            return _analyticsLibrary.Value.AddToLoadedModules(moduleName);
        }

        public void RemoveFromLoadedModules(string moduleName)
        {
            _analyticsLibrary.Value.RemoveFromLoadedModules(moduleName);
        }

        public HashSet<string> GetTotalModulesCopy()
        {
            return _analyticsLibrary.Value.GetTotalModulesCopy();
        }

        public HashSet<string> GetLoadedModulesCopy()
        {
            return _analyticsLibrary.Value.GetLoadedModulesCopy();
        }

        public bool AddToTotalModules(string moduleName)
        {
            return _analyticsLibrary.Value.AddToTotalModules(moduleName);
        }

        public void RemoveFromTotalModules(string moduleName)
        {
            _analyticsLibrary.Value.RemoveFromTotalModules(moduleName);
        }

        public void AnalyticsOptIn(bool isPermissionGiven)
        {
            // The ?. makes opt-in do nothing before Create; the anonymous variant below likewise
            // does nothing in the foreground.
            _analyticsLibrary?.Value.AnalyticsOptIn(isPermissionGiven);
        }

        //Should be called only once to avoid Updating the value again and again
        public void AnonymousAnalyticsOptIn(bool isPermissionGiven)
        {
            _anonymusAnalyticsLibrary?.Value.AnalyticsOptIn(isPermissionGiven);
        }

        public void SetOptInSeen(bool optInSeen)
        {
            _analyticsLibrary.Value.OptInSeen = optInSeen;
        }

        public void SetCustomDimension(string eventId, int index, string customDimensionValue, bool forceSetCustomDimensionWhenLoading = false)
        {
            // The eventId ties the dimension to the hit tracked later under the same id, as
            // ModuleAnalyticsBase does by setting dimensions and tracking under one GUID; Start
            // passes an empty id with force set.
            _analyticsLibrary.Value.SetCustomDimension(eventId, index, customDimensionValue, forceSetCustomDimensionWhenLoading);
        }

        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            _analyticsLibrary.Value.SetCustomMetric(eventId, index, metricValue);
        }

        public void SetOmenLoadingCompleted(bool valvaraLoadingCompleted)
        {
            // Create already sets this to true on each newly built service; this call can change
            // it afterwards.
            _analyticsLibrary.Value.OmenLoadingCompleted = valvaraLoadingCompleted;
        }

        private void EventCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // IsValueCreated is checked first so the timer never builds a service; only services
            // already created get LogUntrackedEventsAsync, whose task is not awaited. The
            // anonymous Value can be null after test mode or a failed build, hence the ?. there.
            if (_analyticsLibrary?.IsValueCreated == true)
            {
                _analyticsLibrary.Value.LogUntrackedEventsAsync();
            }
            //Anonymous Lib
            if (_anonymusAnalyticsLibrary?.IsValueCreated == true)
            {
                _anonymusAnalyticsLibrary.Value?.LogUntrackedEventsAsync();
            }
        }

        public string CurrentView
        {
            // Reads and writes go straight to the main service, so both need Create first.
            get => _analyticsLibrary.Value.CurrentView;
            set => _analyticsLibrary.Value.CurrentView = value;
        }

        public string CurrentModule
        {
            get => _analyticsLibrary.Value.CurrentModule;
            set => _analyticsLibrary.Value.CurrentModule = value;
        }

        /// <summary>
        /// Set once in the constructor; used as the main service's version and as the value of
        /// CurrentOCCGameStreamClientVersion (52) in Start.
        /// </summary>
        public string Version { get; }

        private string GetLocalAppDataPath() => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private string GetAnalyticsFolderPath()
        {
            // Combines the user's local application data folder with HPOMEN; both services get
            // this same folder.
            return Path.Combine(GetLocalAppDataPath(), HPOMEN);
        }

        public string GetAgentClientID()
        {
            // Goes to the factory directly, so it works before Create.
            return _analyticsLibraryFactory.GetPrimaryID();
        }

        public void Create(bool isBackground, Func<Task<string>> countryCodeFunc, Func<Task<bool>> isEmbargoFunc, bool testMode = false, int maxFileSizeKB = MAX_ROLL_SIZE_KB, int maxArchivedFiles = MAX_ARCHIVED_FILES)
        {
            // One catch wraps all setup and logs, so failures are not thrown to the caller; a
            // failure midway leaves the fields assigned up to that point.
            try
            {
                // isBackground true gives ogh_background and OGH_BACKGROUND; false gives FG_APP_ID
                // and HPOMEN.
                string appId = isBackground ? BG_APP_ID : FG_APP_ID;
                string appName = isBackground ? BG_APP_NAME : HPOMEN;
                // Program size comes from SharedAnalyticsConstants (1280 by 912); screen size is
                // the primary screen's WPF size in device-independent units cast to int, so
                // fractions are dropped, e.g. 1366.5 becomes 1366.
                var providerArgs = new AnalyticsProviderArgs(appId, appName, Version, countryCodeFunc, isEmbargoFunc, TimeSpan.FromSeconds(3), false, SharedAnalyticsConstants.ProgramWidth, SharedAnalyticsConstants.ProgramHeight, (int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight, IS_PRODUCTION, Environment.OSVersion.ToString());

                string analyticsFolderPath = GetAnalyticsFolderPath();
                _args = new AnalyticsLibraryArgs(providerArgs, analyticsFolderPath, ENABLE_REQUEUE_ANALYTICS);

                // In test mode this lambda returns null without calling the factory; otherwise the
                // log name follows isBackground and the new service is marked loading-completed
                // before anything else sees it.
                _analyticsLibrary = new Lazy<IAnalyticsTrackingService>(() =>
                {
                    IAnalyticsTrackingService analyticsLibrary = null;

                    if (!testMode)
                    {
                        // A false flag passed as the factory's second argument.
                        const bool pOSITIVE_INTEGER = false;

                        string logFileName = isBackground ? BG_LOG_NAME : FG_LOG_NAME;

                        analyticsLibrary = _analyticsLibraryFactory.CreateAnalyticsTrackingService(_args, pOSITIVE_INTEGER, logFileName, maxFileSizeKB, maxArchivedFiles);
                        analyticsLibrary.OmenLoadingCompleted = true;
                    }

                    return analyticsLibrary;
                });
                // Built on first read of AnaLibTrackEvent; it receives the lazy rather than the
                // service, so it shares the same instance.
                _analyticsLibraryTrackEvent = new Lazy<IAnalyticsLibraryTrackEvent>(() =>
                {
                    return _analyticsLibraryFactory.CreateAnalyticsLibraryTrackEvent(_analyticsLibrary);
                });

                // Reading Value here builds the main service during Create rather than on first
                // use; the anonymous setup runs only after this succeeds and only for background.
                _analyticsLibrary.Value.EnableMessageRequeueStats(REQUEUE_COUNT_KEY, REQUEUE_CAUSE_KEY);
                if (isBackground)
                    CreateAnonymousAnalyticsObject(countryCodeFunc, isEmbargoFunc, testMode, maxFileSizeKB, maxArchivedFiles);
            }
            catch (Exception ex)
            {
                OMENTrace.Log.Error($"Exception in Creating Analytics Instance: {ex}");
            }
        }

        /// <summary>
        /// Mirrors Create with the background id and name, but uses its own args object and log
        /// file, and the executing assembly's version instead of Version.
        /// </summary>
        private void CreateAnonymousAnalyticsObject(Func<Task<string>> countryCodeFunc, Func<Task<bool>> isEmbargoFunc, bool testMode, int maxFileSizeKB = MAX_ROLL_SIZE_KB, int maxArchivedFiles = MAX_ARCHIVED_FILES)
        {
            try
            {
                string appId = BG_APP_ID;
                string appName = BG_APP_NAME;
                var providerArgs = new AnalyticsProviderArgs(appId, appName, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), countryCodeFunc, isEmbargoFunc, TimeSpan.FromSeconds(3), false, SharedAnalyticsConstants.ProgramWidth, SharedAnalyticsConstants.ProgramHeight, (int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight, IS_PRODUCTION, Environment.OSVersion.ToString());

                string analyticsFolderPath = GetAnalyticsFolderPath();
                var anonymousArgs = new AnalyticsLibraryArgs(providerArgs, analyticsFolderPath, ENABLE_REQUEUE_ANALYTICS);

                _anonymusAnalyticsLibrary = new Lazy<IAnalyticsTrackingService>(() =>
                {
                    IAnalyticsTrackingService analyticsLibrary = null;

                    // The inner catch logs at Info level and returns null, so a failed build
                    // leaves a null Value instead of a cached exception.
                    if (!testMode)
                    {
                        try
                        {
                            const bool pOSITIVE_INTEGER = false;

                            string logFileName = ANONYMOUS_BG_LOG_NAME;

                            analyticsLibrary = _analyticsLibraryFactory.CreateAnonymousAnalyticsTrackingService(anonymousArgs, pOSITIVE_INTEGER, logFileName, maxFileSizeKB, maxArchivedFiles);
                            analyticsLibrary.OmenLoadingCompleted = true;

                        }
                        catch (Exception ex)
                        {
                            OMENTrace.Log.Info($"Exception in Creating Analytics Instance: {ex}");
                        }
                    }

                    return analyticsLibrary;

                });
                _anonymousAnalyticsLibraryTrackEvent = new Lazy<IAnalyticsLibraryTrackEvent>(() =>
                {
                    return _analyticsLibraryFactory.CreateAnalyticsLibraryTrackEvent(_anonymusAnalyticsLibrary);
                });
                // As in Create, reading Value builds the anonymous service now.
                _anonymusAnalyticsLibrary.Value.EnableMessageRequeueStats(REQUEUE_COUNT_KEY, REQUEUE_CAUSE_KEY);
            }
            catch (Exception ex)
            {
                OMENTrace.Log.Error($"Exception in Creating Anonymous Analytics Instance {ex}");
            }
        }

        public async Task<bool> Start(double width, double height, bool optIn = false, bool isBackground = false)
        {
            // Enabling first means the flush timer stays on even if a start below throws.
            _eventCheckTimer.Enabled = true;

            await _analyticsLibrary.Value.Start(width, height, optIn).ConfigureAwait(false);

            // Reading Value in the condition builds the anonymous service if it is not built yet;
            // it always starts with optIn true, whatever the argument.
            if (isBackground && _anonymusAnalyticsLibrary?.Value != null)
                await _anonymusAnalyticsLibrary.Value.Start(width, height, true).ConfigureAwait(false);

            // The four dimensions use an empty event id and force true: ProductReleaseFlag (3)
            // gets True, CurrentTPMVersion (50) and CurrentIsenWebServiceVersion (51) get NA, and
            // CurrentOCCGameStreamClientVersion (52) gets Version.
            string eventId = string.Empty;
            SetCustomDimension(eventId, SharedAnalyticsEnums.CustomDimensionNames.ProductReleaseFlag.ToInt(), SharedAnalyticsConstants.True, true);
            SetCustomDimension(eventId, SharedAnalyticsEnums.CustomDimensionNames.CurrentTPMVersion.ToInt(), SharedAnalyticsConstants.StepLabel, true);
            SetCustomDimension(eventId, SharedAnalyticsEnums.CustomDimensionNames.CurrentIsenWebServiceVersion.ToInt(), SharedAnalyticsConstants.StepLabel, true);
            SetCustomDimension(eventId, SharedAnalyticsEnums.CustomDimensionNames.CurrentOCCGameStreamClientVersion.ToInt(), Version, true);

            // Returns true whenever no exception escapes; a failed start surfaces as an exception,
            // not as false.
            return true;
        }

        public async Task Close()
        {
            // Disabling first stops further periodic flushes before the final manual flush and the
            // closes.
            _eventCheckTimer.Enabled = false;
            EventCheckTimer_Elapsed(null, null); // Let's try to pull out any remaining events or data that is not sent yet
            await Task.WhenAll(CloseAnalyticsLibrary(_analyticsLibrary), CloseAnalyticsLibrary(_anonymusAnalyticsLibrary)).ConfigureAwait(false); // Close the library

        }

        private Task CloseAnalyticsLibrary(Lazy<IAnalyticsTrackingService> library)
        {
            // Each test short-circuits, so Value is read only on a lazy that is already built and
            // closing never builds a service; a null Value comes from test mode or a failed
            // anonymous build.
            if (library == null || library.IsValueCreated == false || library.Value == null)
            {
                return Task.CompletedTask;
            }

            return library.Value.Close();
        }
        public void SendAnonymousOrNonAnonymousTrackException(bool analyticsOptIn, string exceptionMessage)
        {
            // Goes through AnalyticsLocator rather than this instance, so it uses whichever
            // service is registered there; with opt-in the exception is tracked as non-fatal on
            // the main service, otherwise it goes to the anonymous one.
            if (analyticsOptIn)
            {

                AnalyticsLocator.AnalyticsService.TrackException(exceptionMessage, false);
            }
            else
            {
                AnalyticsLocator.AnalyticsService.AnonymousTrackException(exceptionMessage);
            }
        }
    }
}
