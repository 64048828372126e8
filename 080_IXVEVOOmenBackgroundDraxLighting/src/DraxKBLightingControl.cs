using IXVEVO.Omen.Background.DraxLightingBg.Starmade;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	/// <summary>
	/// Keyboard lighting of device 13. Entry drives it through static calls; the work is done by
	/// one keyboard control of this feature, which restores the saved static, animation or
	/// audio-pulse lighting and yields to external lighting controllers.
	/// </summary>
	public static class DraxKBLightingControl
	{
		private static readonly StarmadeKbLightingControl kbLightingControl = new StarmadeKbLightingControl();

		/// <summary>
		/// Opens the keyboard. The control's open is async void, so the returned task is complete
		/// before the device handle is.
		/// </summary>
		public static Task Initialize()
		{
			kbLightingControl.Initialize();
			return Task.CompletedTask;
		}

		public static void ResetLighting()
		{
			kbLightingControl.ResetLighting();
		}

		/// <summary>
		/// Blocks until every key is written dark.
		/// </summary>
		public static void SetLightingOff()
		{
			kbLightingControl.SetLightingOff();
		}

		/// <summary>
		/// Pulses the keyboard with the audio level in the given colours; fewer than two colours
		/// leave any running pulse as it is.
		/// </summary>
		public static void StartAudioPulseThread(List<SolidColorBrush> colorBrushes)
		{
			kbLightingControl.StartAudioPulseThread(colorBrushes?.Select(brush => brush.Color).ToList());
		}

		public static void StopAudioPulseThread()
		{
			kbLightingControl.CancelLightingTask();
		}
	}
}
