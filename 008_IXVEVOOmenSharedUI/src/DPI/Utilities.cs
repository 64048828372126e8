using System;
using System.Windows.Forms;

using IXVEVO.Omen.Shared.UI.WinSdk;

using System.Drawing;

namespace IXVEVO.Omen.Shared.UI.DPI
{
	/// <summary>
	/// Utility class for fetching DPI Screen Scale.
	/// </summary>
	public static class Utilities
	{
		/// <summary>
		/// WPF by default uses a design DPI of 96.
		/// https://msdn.microsoft.com/en-us/library/system.windows.forms.form.autoscaledimensions(v=vs.110).aspx
		/// </summary>
		public const double WPF_DESIGN_DPI = 96.0;


		/// <summary>
		/// Retrieves the DPI scale of a Screen.
		/// </summary>
		/// <param name="screen">Screen whose DPI scale is retrieved.</param>
		/// <returns>Returns scale of the Screen.</returns>
		public static double GetScreenScale(Screen screen)
		{
			// Stays 0 if the screen is null or no monitor is found; callers that divide by it then
			// get infinity or NaN.
			double dpiScale = 0;

			if (screen != null)
			{
				// Uses the working area's top-left corner to pick the monitor; 0x02 returns the
				// nearest monitor instead of none.
				IntPtr monitor = WinApi.MonitorFromPoint(new Point(screen.WorkingArea.Left, screen.WorkingArea.Top), /*MONITOR_DEFAULTTONEAREST*/ 0x02);

				if (monitor != IntPtr.Zero)
				{
					uint dpiX;
					uint dpiY;
					WinApi.GetDpiForMonitor(monitor, MonitorDpiType.MDT_Effective_DPI, out dpiX, out dpiY);
					// Effective DPI over 96 gives the scale, e.g. 144 DPI gives 1.5. The
					// GetDpiForMonitor result is not checked.
					dpiScale = (double)dpiX / WPF_DESIGN_DPI;
				}
			}

			return dpiScale;
		}
	}
}
