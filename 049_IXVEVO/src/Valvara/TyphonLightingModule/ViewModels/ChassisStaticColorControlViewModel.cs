/*
 * View model for the static-color lighting mode of a chassis: it builds the zone, color and
 * color-picker buttons, restores saved colors and brightness, and sends colors to the lighting
 * model. The shared colorInfo array is loaded from saved settings, shown on screen, and passed by
 * reference to be updated before each send. Mode events either send the colors or redraw them.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using System;
using System.Linq;
using System.Text;
using System.Windows.Media;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
	public class ChassisStaticColorControlViewModel: ChassisBaseControlViewModel
	{
		/// <summary>
		/// Per-zone brushes; replaced by RefreshLastSetting and passed by ref to UpdateColorInfo
		/// before sending.
		/// </summary>
		private SolidColorBrush[] colorInfo;

		public ChassisStaticColorControlViewModel(ITyphonLightingModel lightingModel, IAnalyticsService analyticsService): base(lightingModel, LightingMode.StaticColor, analyticsService)
		{
			ZoneButtonCollection = Get9ZoneButtonCollection();
			ColorPickerApplyAllButton = GetColorPickerApplyAllButton();
			ColorPickerApplyButton = GetColorPickerApplyButton();
			ColorPickerCancelButton = GetColorPickerCancelButton();
			ColorButtonCollection = GetColorButtonCollection("TyphonStaticColorBtn");

			// From here on, BrightnessChange and ModeChange run whenever these event types are
			// published.
			ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Subscribe(BrightnessChange);
			ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);
		}

		protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
		{
			colorInfo = obj.StaticColorInfo;
			RefreshColor(colorInfo);
			UpdateBrightness(TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessStaticColorMode));
			base.RefreshLastSetting(obj);
			if (_lightingModel.IsStaticColorDefaultChange)
			{
				var sb = new StringBuilder();
				// Each brush becomes six uppercase hex digits plus "_", e.g. R=255, G=0, B=16
				// gives "FF0010_"; PadLeft keeps single-digit bytes like 0 as "00".
				foreach (var br in obj.StaticColorInfo)
				{
					sb.Append(br.Color.R.ToString("X").PadLeft(2, '0'))
						.Append(br.Color.G.ToString("X").PadLeft(2, '0'))
						.Append(br.Color.B.ToString("X").PadLeft(2, '0'))
						.Append("_");
				}
				var color = sb.ToString();

				string trackId = Guid.NewGuid().ToString();
				ModuleAnalyticsBase.TrackViewWithTrackId(trackId, "/LaunchHits");
				// A fresh id is used, so the dimensions and event are tied to the event rather
				// than the earlier view hit.
				trackId = Guid.NewGuid().ToString();
				ModuleAnalyticsBase.SetCustomDimension(trackId, 26, this.Brightness.ToString(), true);
				ModuleAnalyticsBase.SetCustomDimension(trackId, 32, color, true);
				ModuleAnalyticsBase.TrackEvent(trackId, "Launch", "ReadSavedStaticColor", Category, 1, true);
				VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Launch, Action=ReadSavedStaticColor", "C:\\agent\\_work\\1\\s\\win-app-valvara\\TyphonLightingModule\\ViewModels\\ChassisStaticColorControlViewModel.cs", "RefreshLastSetting");
			}
		}

		protected override void ModeChange(LightingMode obj)
		{
			base.ModeChange(obj);
			// Only when this view model's mode is current are colors sent; otherwise the stored
			// colors are redrawn.
			if (TyphonLightingHelper.CurrentMode == myMode)
			{
				SendSetColorCMD();
			}
			else
			{
				RefreshColor(colorInfo);
			}
		}

		protected override void SendSetColorCMD()
		{
			UpdateColorInfo(ref colorInfo);
			_lightingModel.SetStaticColor(Brightness, colorInfo);
		}
	}
}
