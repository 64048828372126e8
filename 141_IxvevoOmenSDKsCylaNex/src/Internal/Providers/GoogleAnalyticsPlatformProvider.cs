/*
 * Supplies platform details to the analytics library through IPlatformInfoProvider: client id,
 * language, user agent and the viewport and screen resolutions. The two resolution setters store
 * the value and then raise their change event, so listeners read the new value; ScreenColors
 * always reports null.
 */
using GoogleAnalytics;
using System;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal.Providers
{
    public class GoogleAnalyticsPlatformProvider : IPlatformInfoProvider
    {
        private Dimensions? _viewPortResolution;
        private Dimensions? _screenResolution;

        public string AnonymousClientId { get; set; }

        public Dimensions? ViewPortResolution
        {
            get
            {
                return _viewPortResolution;
            }
            set
            {
                _viewPortResolution = value;
                // Raised on every set, even when the value is unchanged or null; with no
                // subscriber the null-conditional call skips it.
                ViewPortResolutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ViewPortResolutionChanged;

        public Dimensions? ScreenResolution
        {
            get
            {
                return _screenResolution;
            }
            set
            {
                _screenResolution = value;
                ScreenResolutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ScreenResolutionChanged;

        public string UserLanguage { get; set; }

        public int? ScreenColors { get => null; }

        public string UserAgent { get; set; }

        public void OnTracking()
        {
        }
    }
}
