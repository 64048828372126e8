/*
 * Supplies the client id, credentials, debug flag and device details such as screen, viewport,
 * language and user agent. The screen and viewport values are nullable, and events announce when
 * the resolutions change.
 */
using System;
using Windows.Graphics.Display;

namespace GoogleAnalytics
{
	public interface IPlatformInfoProvider
	{
		String AnonymousClientId { get; }
		String APISec { get; }
		String MeasurementId { get; }
		Boolean IsDebug { get; }
		String PlatformName { get; }
		String OSCountryName { get; }
		void OnTracking();

		Int32? ScreenColors { get; }
		Dimensions? ScreenResolution { get; }
		String UserLanguage { get; }
		Dimensions? ViewPortResolution { get; }
		String UserAgent { get; }

		event EventHandler ViewPortResolutionChanged;
		event EventHandler ScreenResolutionChanged;
	}
}
