/*
 * Keeps one lighting zone's modes, its per-mode lighting settings and a preview brush, and drives
 * that brush from the chosen settings. The constructor hands UpdatePreviewAnimation to a
 * MonitorLightingPreviewHelper as its callback. UpdateLightingPreview stops any running preview,
 * then either sets a static colour or asks the helper to start an animation. The helper then calls
 * back on each cycle so that the brush's opacity animation restarts.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	public class LightingZoneData
	{
		private SolidColorBrush _lightingPreviewColor = new SolidColorBrush();
		public object BrightnessLevel;
		public LightingMode CurrentMode =  LightingMode.Static;
		public LightingMode AppliedMode = LightingMode.Static;
		/// <summary>
		/// Both dictionaries are keyed by mode, so each mode holds at most one lighting setting.
		/// </summary>
		public Dictionary<LightingMode, AccessoryMonitorLightingInfo> AppliedLightingInfo = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
		public Dictionary<LightingMode, AccessoryMonitorLightingInfo> CurrentLightingInfo = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
		public MonitorLightingPreviewHelper MonitorLightingPreviewHelper;

		public SolidColorBrush LightingPreviewColor
		{
			get { return this._lightingPreviewColor; }
			set { this._lightingPreviewColor = value; }
		}

		public LightingZoneData()
		{
			MonitorLightingPreviewHelper = new MonitorLightingPreviewHelper(UpdatePreviewAnimation);
		}

		public void StopAnimation()
		{
			MonitorLightingPreviewHelper.StopPreviewAnimation();
		}
		public void StartAnimation(AnimationEffect effect)
		{
			MonitorLightingPreviewHelper.StartPreviewAnimation(effect, LightingPreviewColor);
		}
		public void UpdateLightingPreview(AccessoryMonitorLightingInfo info)
		{
			StopAnimation();
			// The match is on the simple type name, so any other data type gets no preview once
			// the animation has been stopped.
			switch (info.Data.GetType().Name)
			{
				case nameof(ColorDataInfo):
					ColorDataInfo colorData = info.Data as ColorDataInfo;
					SetLightingPreviewColor(colorData.GetColor());
					break;
				case nameof(AnimationInfo):
					AnimationInfo animationData = info.Data as AnimationInfo;
					if (animationData != null)
					{
						StartAnimation(animationData.Effect);
					}
					break;
				default:
					break;
			}
		}
		public void SetLightingPreviewColor(Color color)
		{
			// Any exception from the colour setter is swallowed, which leaves the previous colour
			// in place.
			try
			{
				LightingPreviewColor.Color = color;
			}
			catch (System.Exception) { }
		}

		private void UpdatePreviewAnimation(AnimationEffect effect, SolidColorBrush previewColor)
		{
			LightingPreviewColor = previewColor;
			var v = new DoubleAnimation();
			// Effects that are not listed keep the fresh default DoubleAnimation created above.
			switch (effect)
			{
				case AnimationEffect.RandomColor:
					v = MonitorLightingPreviewHelper.AnimationRandomColor;
					break;
				case AnimationEffect.Fade:
					v = MonitorLightingPreviewHelper.AnimationFade;
					break;
				case AnimationEffect.ColorCycle:
					v = MonitorLightingPreviewHelper.AnimationColorCycle;
					break;
				case AnimationEffect.Breathing:
					v = MonitorLightingPreviewHelper.AnimationBreathing;
					break;
			}
			// The helper has subscribed to this animation's Completed event, so when it ends the
			// helper calls back here to start the next cycle.
			LightingPreviewColor.BeginAnimation(SolidColorBrush.OpacityProperty, v, HandoffBehavior.Compose);
		}
	}
}
