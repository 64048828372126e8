/*
 * Holds the platform and measurement values that the Google Analytics tracker reads through
 * IPlatformInfoProvider. The two resolution properties raise a change event on each assignment,
 * and ScreenColors never reports a value.
 */
using GoogleAnalytics;
using System;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4
{
    public class GoogleAnalyticsPlatformProvider:IPlatformInfoProvider
    {
        public string AnonymousClientId { get; set; }

        Dimensions? _viewPortResolution;
        public event EventHandler ViewPortResolutionChanged;
        public Dimensions? ViewPortResolution
        {
            get => _viewPortResolution;
            set
            {
                _viewPortResolution = value;
                // Raised on every set, even when the value is unchanged or null; handlers must
                // reread the property, since EventArgs.Empty carries no data.
                ViewPortResolutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        Dimensions? _screenResolution;
        public event EventHandler ScreenResolutionChanged;
        public Dimensions? ScreenResolution { get => _screenResolution;
            set
            {
                _screenResolution = value;
                ScreenResolutionChanged?.Invoke(this,EventArgs.Empty);
            }
        }
        public string UserLanguage { get; set; }

        public int? ScreenColors => null;

        public string UserAgent { get; set; }

        public string APISec { get; set; }

        public string MeasurementId { get; set; }

        public bool IsDebug { get; set; }

        public string PlatformName { get; set; }

        public string OSCountryName { get; set; }


        public bool IsNewUser { get; set; }

        /// <summary>
        /// Has an empty body, so calling it does nothing.
        /// </summary>
        public void OnTracking()
        {
        }
    }
}
