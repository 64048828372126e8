using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Omen.Logger.APIs;

namespace GoogleAnalytics
{
    /// <summary>
    /// Tracker manager manages the collection of current Analytics trackers, their
    /// Script objects, and setting of the default tracker object.  All GAI calls
    /// should go through this object.
    /// </summary>
    public class TrackerManager : ServiceManager
    {
        readonly IPlatformInfoProvider _platformInfoProvider;

        readonly Dictionary<string, Tracker> _trackers;

        /// <summary>
        /// The base constructor runs first and starts network monitoring. platformInfoProvider must
        /// not be null. Its values are copied once here; later changes on the provider are not
        /// picked up.
        /// </summary>
        public TrackerManager(IPlatformInfoProvider platformInfoProvider, ITrace trace)
        {
            _trackers = new Dictionary<string, Tracker>();
            _platformInfoProvider = platformInfoProvider;

            // Initialize the service manager with the current platform
            UserAgent = platformInfoProvider.UserAgent;
            MeasurementId = platformInfoProvider.MeasurementId;
            APISec = platformInfoProvider.APISec;
            IsDebug = platformInfoProvider.IsDebug;
            OSCountryName = platformInfoProvider.OSCountryName;
            PlatformName = platformInfoProvider.PlatformName;

            //Initialize logger
            Task.Run(async delegate
            {
                // The log banner is written on a background task; the constructor does not wait
                // for it.
                await RunInitializeLogging();
            });

            // Stored statically, so the last manager created sets the trace for all.
            Trace.Logger.Log = trace;
        }


        private Task RunInitializeLogging()
        {
            var LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOMEN");
            return InitializeLoggingAsync(LogDirectory);
        }

        private Task InitializeLoggingAsync(string logDirectoryPath)
        {
            return Task.WhenAll(
                    Task.Run(() =>
                    {
                        var appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        Log.Info("****************************************************************************");
                        Log.Info($"*** GA4 Windows SDK Assembly version: {appVersion}");
                        Log.Info($"GA4 Windows SDK Log Started");
                    })
                    );
        }

        /// <summary>
        /// Gets the currently set trackers.
        /// </summary>
        protected ICollection<Tracker> Trackers => _trackers.Values;

        /// <summary>
        /// Gets or sets the default tracker.  This is a general purpose tracker for sending
        /// data that doesn't fit under one of the more descriptive tracker types.
        /// </summary>
        public Tracker DefaultTracker { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has opted off analytics collection at an app
        /// level.  If <c>true</c> all requests for hits and screen views will be throttled until this 
        /// property is set to <c>false</c>.  This is reset to <c>false</c> each app launch.  Opt-out is 
        /// also set to <c>true</c> if <see cref="Tracker.SampleRate"/> is set to zero.
        /// </summary>
        public virtual bool AppOptOut { get; set; }

        /// <summary>
        /// Records a new tracker. This is the only way to create trackers.
        /// </summary>
        /// <param name="propertyId">The tracking ID for the property this tracker should track.</param>
        /// <returns>Tracker object for the tracking ID.</returns>
        public virtual Tracker CreateTracker(string propertyId)
        {
            // A null id is stored under the empty key, so repeated null calls return the same
            // tracker.
            propertyId = propertyId ?? string.Empty;
            // The same id returns the existing tracker, whose provider and manager were fixed when
            // it was made.
            if (!_trackers.ContainsKey(propertyId))
            {
                var tracker = new Tracker(propertyId, _platformInfoProvider, this);
                _trackers.Add(propertyId, tracker);

                // All new trackers are the default until set otherwise.  Even tracking id blank ones.
                if (DefaultTracker == null)
                {
                    DefaultTracker = tracker;
                }

                return tracker;
            }

            return _trackers[propertyId];
        }

        /// <summary>
        /// Closes the tracker. You must create a new tracker object if you need one after closing.
        /// </summary>
        /// <param name="tracker">The tracker to close.</param>
        public void CloseTracker(Tracker tracker)
        {
            // Only removes it from this collection; the tracker object still holds this manager
            // and can still send.
            _trackers.Remove(tracker.PropertyId);

            if (DefaultTracker == tracker)
            {
                DefaultTracker = null;
            }
        }

        /// <summary>
        /// Provides access to the tracking platform information.
        /// </summary>
        public IPlatformInfoProvider PlatformTrackingInfo
        {
            get
            {
                return _platformInfoProvider;
            }
        }

        /// <summary>
        /// Adds a hit to the list of hits to send in the next batch.
        /// </summary>
        /// <param name="hitEvent">The new hit event to add to the queue.</param>
        /// <param name="params">Params to send</param>
        public override void EnqueueHit(IEvent hitEvent, IDictionary<string, string> @params)
        {
            // Opted-out events are dropped, not kept for later.
            if (!AppOptOut)
            {
                base.EnqueueHit(hitEvent, @params);
            }
        }
    }
}
