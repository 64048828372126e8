/*
 * Polls the Windows geolocator on a timer, reports each result as a RewardsUpdateLocation through
 * an event, and reports privacy-setting changes through a second event. StartListening asks for
 * location access, then polls fast at high accuracy. Once a minute has passed, the next read that
 * returns switches polling to a slower interval at default accuracy. StopListening halts the timer
 * and detaches the status handler, while geolocator status changes can pause or resume the timer
 * on their own. Only fixes from cellular, satellite or Wi-Fi sources, or from IP when
 * IsIPSufficient is set, count as successful.
 */
using System;
using System.Timers;
using Windows.Devices.Geolocation;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using Timer = System.Timers.Timer;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.RewardsCommonLib
{
    public class RewardsGeolocationUtil
    {
        private readonly Geolocator _geolocator;
        private readonly Timer _requestLocationTimer;

        /// <summary>
        /// Gates both the timer handler and the timer restart in Geolocator_StatusChanged. A
        /// Disabled status stops the timer but leaves this true.
        /// </summary>
        private bool _listeningEnabled;
        /// <summary>
        /// Set one minute ahead by SetAggressivePolling. The first tick that completes a read after
        /// this time relaxes polling.
        /// </summary>
        private DateTime _requestLocationBackoffTime;

        public event Action<RewardsUpdateLocation> _reportRewardsUpdateLocation;
        public event Action<bool?> _privacyLocationEnabled;
        public bool IsIPSufficient { get; set; }

        public RewardsGeolocationUtil()
        {
            _geolocator = new Geolocator();
            _requestLocationTimer = new Timer
            {
                AutoReset = true
            };
            _requestLocationTimer.Elapsed += _requestLocationTimer_Elapsed;

            // Both events get an empty handler here, so they can be raised without a null check
            // even when nothing has subscribed.
            _reportRewardsUpdateLocation += (RewardsUpdateLocation _) => { };
            _privacyLocationEnabled += (enabled) => { };
        }

        /// <summary>
        /// Runs on a timer thread for each tick, and does nothing while listening is off. A read
        /// that throws still reports, with no position, so subscribers see a failed location. It
        /// also skips the backoff check, so the fast interval stays until a read succeeds.
        /// </summary>
        private async void _requestLocationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Geoposition geoposition = null;
            if (_listeningEnabled)
            {
                try
                {
                    // requesting at a 200 ms intervals starts causing the app to freeze very frequently and anecdotally overheats the device at a later stage
                    // so instead of keeping device under strain for periods of time with rapid gps location requests, we intentionally reduce the frequency to 10 secs
                    // happy to accept a measly 10 sec wait if it means device continues to perform as expected without overheating
                    geoposition = await _geolocator
                        .GetGeopositionAsync();

                    // check if we backoff
                    if (DateTime.Now > _requestLocationBackoffTime)
                        SetRelaxedPolling();
                }
                catch (Exception)
                {
                    this.LogError("Exception thrown when trying to GetGeopositionAsync for Geolocation");
                }

                ReportGeolocation(geoposition);
            }
        }

        /// <summary>
        /// Sets the 500 ms interval and puts the backoff deadline one minute out.
        /// </summary>
        private void SetAggressivePolling()
        {
            _geolocator.DesiredAccuracy = PositionAccuracy.Default;
            _requestLocationTimer.Interval = RewardsConstants.GeolocationReportInterval;
            _requestLocationBackoffTime = DateTime.Now.AddMinutes(1);
        }

        /// <summary>
        /// Leaves the deadline alone, so once relaxed the interval stays at 10 s until
        /// StartListening runs again.
        /// </summary>
        private void SetRelaxedPolling()
        {
            _geolocator.DesiredAccuracy = PositionAccuracy.Default;
            _requestLocationTimer.Interval = RewardsConstants.GeolocationBackOffReportInterval;
        }

        /// <summary>
        /// The timer starts with the fast report interval, and backoff later switches it to the
        /// relaxed interval.
        /// </summary>
        public async void StartListening()
        {
            var permission = await Geolocator.RequestAccessAsync();

            if (permission == GeolocationAccessStatus.Allowed)
            {
                SetAggressivePolling();
                // Must come after SetAggressivePolling, which sets accuracy to Default;
                // SetRelaxedPolling lowers it back to Default later.
                _geolocator.DesiredAccuracy = PositionAccuracy.High;
                _geolocator.StatusChanged += Geolocator_StatusChanged;

                _requestLocationTimer.Enabled = true;

                _listeningEnabled = true;

                this.LogInfo("Listening for geolocation");
            }
            else
            {
                this.LogInfo("no geolocation permission");

                // Without access, subscribers get one failed location and no polling starts.
                ReportGeolocation(null);
            }
        }

        /// <summary>
        /// Undoes StartListening: polling stops and status changes are no longer followed, until
        /// StartListening is called again.
        /// </summary>
        public void StopListening()
        {
            _listeningEnabled = false;
            _requestLocationTimer.Enabled = false;
            _geolocator.StatusChanged -= Geolocator_StatusChanged;

            this.LogInfo("Stopped listening for geolocation");
        }

        /// <summary>
        /// Initializing and NotInitialized resume the timer while listening is on. Ready and NoData
        /// only report the setting as enabled. Disabled and NotAvailable stop the timer and report
        /// it disabled, without clearing _listeningEnabled, so a later Initializing status restarts
        /// polling.
        /// </summary>
        private void Geolocator_StatusChanged(Geolocator sender, StatusChangedEventArgs args)
        {
            switch (args.Status)
            {
                case PositionStatus.Initializing:
                case PositionStatus.NotInitialized:
                    _privacyLocationEnabled(true);
                    if (_listeningEnabled)
                    {
                        _requestLocationTimer.Enabled = true;
                    }

                    break;
                case PositionStatus.Ready:
                case PositionStatus.NoData:
                    _privacyLocationEnabled(true);
                    break;
                case PositionStatus.Disabled:
                case PositionStatus.NotAvailable:
                    _requestLocationTimer.Enabled = false;
                    _privacyLocationEnabled(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Success and the coordinates are set only for a non-null position from an accepted
        /// source; otherwise the object is sent as constructed. Latitude and longitude are narrowed
        /// from double to float.
        /// </summary>
        private void ReportGeolocation(Geoposition pos)
        {
            var loc = new RewardsUpdateLocation();

            if (pos != null &&
                IsValidPositionSource(pos.Coordinate.PositionSource, IsIPSufficient))
            {
                loc.Success = true;
                loc.Latitude = (float)pos.Coordinate.Point.Position.Latitude;
                loc.Longitude = (float)pos.Coordinate.Point.Position.Longitude;
            }
            _reportRewardsUpdateLocation(loc);
        }

        /// <summary>
        /// IPAddress is accepted only when isIpSufficent is true, and any source other than the
        /// four listed is rejected.
        /// </summary>
        public static bool IsValidPositionSource(PositionSource positionSource, bool isIpSufficent)
        {
            return positionSource == PositionSource.Cellular ||
                   positionSource == PositionSource.Satellite ||
                   positionSource == PositionSource.WiFi ||
                   // Location OFF setting allows computer to base location on IP address
                   (isIpSufficent && positionSource == PositionSource.IPAddress);
        }

        /// <summary>
        /// True only for a successful new location while the current status has no geolocation.
        /// Success true with HasGeolocation false gives true, and HasGeolocation true gives false
        /// whatever the location. A null for either argument gives false.
        /// </summary>
        public static bool IsNewLocationPastTolerance(RewardsUpdateLocation location, RewardsGeolocationStatus currentGeolocationStatus)
        {
            if (location == null || currentGeolocationStatus == null)
                return false;

            return location.Success && !currentGeolocationStatus.HasGeolocation;
        }
    }
}
