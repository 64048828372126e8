using System;
using GoogleAnalytics;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA
{
    /// <summary>
    /// GA
    /// </summary>
    /// <seealso cref="GoogleAnalytics.IPlatformInfoProvider" />
    public class GoogleAnalyticsPlatformProvider : IPlatformInfoProvider
    {
        #region Implementation of IPlatformInfoProvider

        /// <summary>
        /// Gets or sets the anonymous client identifier.
        /// </summary>
        /// <value>The anonymous client identifier.</value>
        public string AnonymousClientId { get; set; }

        /// <summary>
        /// Gets or sets the view port resolution.
        /// </summary>
        /// <value>The view port resolution.</value>
        public Dimensions? ViewPortResolution
        {
            get { return _viewPortResolution; }
            set
            {
                _viewPortResolution = value;
                // Raised on every set, even when the value is unchanged or null, so listeners must
                // tolerate repeated notifications.
                ViewPortResolutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when [view port resolution changed].
        /// </summary>
        public event EventHandler ViewPortResolutionChanged;
        private Dimensions? _viewPortResolution;
        /// <summary>
        /// Gets or sets the screen resolution.
        /// </summary>
        /// <value>The screen resolution.</value>
        public Dimensions? ScreenResolution
        {
            get { return _screenResolution; }
            set
            {
                _screenResolution = value;
                // Same as the viewport setter: every assignment raises the event, including the
                // initial one from the object initializer.
                ScreenResolutionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when [screen resolution changed].
        /// </summary>
        public event EventHandler ScreenResolutionChanged;

        private Dimensions? _screenResolution;
        /// <summary>
        /// Gets or sets the user language.
        /// </summary>
        /// <value>The user language.</value>
        public string UserLanguage { get; set; }

        /// <summary>
        /// Gets or sets Screen Color Bytes.
        /// </summary>
        /// <value>The screen colors.</value>
        public int? ScreenColors => null;

        /// <summary>
        /// Gets or sets the user agent.
        /// </summary>
        /// <value>The user agent.</value>
        public string UserAgent { get; set; }

        /// <summary>
        /// Called when [tracking].
        /// </summary>
        public void OnTracking()
        {
        }

        #endregion
    }
}
