using System;

namespace GoogleAnalytics
{
    /// <summary>
    /// A fully featured implementation of the SimpleAnalytics tracker. This tracker includes device 
    /// application information such as color support, viewport/screen size, and application version 
    /// tracking. Use this tracker when ease of implementation along with solid feature support is 
    /// desired.
    /// </summary>
    public sealed class Tracker : SimpleTracker
    {
        private readonly IPlatformInfoProvider platformInfoProvider;

        public Tracker(string propertyId, IPlatformInfoProvider platformInfoProvider, IServiceManager serviceManager)
            : base(propertyId, serviceManager)
        {
            this.platformInfoProvider = platformInfoProvider;

            // Without a provider, the device fields stay null and no change events are watched.
            if (platformInfoProvider != null)
            {
                ClientId = platformInfoProvider.AnonymousClientId;

                ScreenColors = platformInfoProvider.ScreenColors;

                ScreenResolution = platformInfoProvider.ScreenResolution;

                Language = platformInfoProvider.UserLanguage;

                ViewportSize = platformInfoProvider.ViewPortResolution;

                // Watch for changes to the viewport size
                platformInfoProvider.ViewPortResolutionChanged += platformTrackingInfo_ViewPortResolutionChanged;
                // The provider's events reference this tracker, so it stays reachable as long as
                // the provider is.
                platformInfoProvider.ScreenResolutionChanged += platformTrackingInfo_ScreenResolutionChanged;
            }
        }

        private void platformTrackingInfo_ViewPortResolutionChanged(object sender, EventArgs args)
        {
            ViewportSize = platformInfoProvider.ViewPortResolution;
            ViewportChanged = true;
        }
        private void platformTrackingInfo_ScreenResolutionChanged(object sender, EventArgs args)
        {
            ScreenResolution = platformInfoProvider.ScreenResolution;
            // Makes the next hit carry screen_resolution again.
            ResolutionChanged = true;
        }

    }
}
