/*
 * Runs a self-repeating preview of a lighting animation on a brush it is given.
 * StartPreviewAnimation stops any earlier run, resets the colour index and calls the chosen
 * effect's completion handler directly. Each handler builds a new opacity animation, subscribes
 * itself to that animation's Completed event and raises the callback so the owner begins the
 * animation; Fade, ColorCycle and RandomColor also update the brush colour from a fixed palette
 * first. When the animation finishes, the handler runs again, and the loop lasts until
 * StopPreviewAnimation unsubscribes the handlers and clears the brush's opacity animation.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	public class MonitorLightingPreviewHelper
	{
		/// <summary>
		/// Upper bound for the random palette index: Next(7) yields 0 to 6, one value per palette
		/// entry.
		/// </summary>
		private const int ColorCount = 7;
		private SolidColorBrush _previewColor;
		private AnimationEffect _animationEffect;
		private PreviewColorChangeEvent previewColorChangeEventHandler;

		/// <summary>
		/// Seven ARGB hex strings, parsed by _brushConverter each time a colour is applied.
		/// </summary>
		private List<string> _colorList = new List<string>()
		{
			"#FFFF0000",
			"#FF00FF00",
			"#FF0000FF",
			"#FFF3F34E",
			"#FFBF0FFA",
			"#FF00FFFF",
			"#FFFF8D3E",
		};
		private BrushConverter _brushConverter = new BrushConverter();
		private int _colorArrayIndex;
		private Random _randomCreator = new Random();
		
		public delegate void PreviewColorChangeEvent(AnimationEffect effect, SolidColorBrush previewColor);
		
		/// <summary>
		/// Animation fade on/off settings.
		/// </summary>
		public DoubleAnimation AnimationFade { get; set; }
		/// <summary>
		/// Animation random color on/off settings.
		/// </summary>
		public DoubleAnimation AnimationRandomColor { get; set; }
		/// <summary>
		/// Animation color cycle on/off settings.
		/// </summary>
		public DoubleAnimation AnimationColorCycle { get; set; }
		/// <summary>
		/// Animation breathing on/off settings.
		/// </summary>
		public DoubleAnimation AnimationBreathing { get; set; }

		
		/// <summary>
		/// With a null callback the handler stays unset and the null-conditional invokes skip it.
		/// Since nothing then starts an animation, no Completed event fires and the loop stops
		/// after its first step.
		/// </summary>
		public MonitorLightingPreviewHelper(PreviewColorChangeEvent previewColorChangeEvent)
		{
			if (previewColorChangeEvent != null)
			{
				previewColorChangeEventHandler = previewColorChangeEvent;
			}
		}

		private void FadeComplete(object sender, EventArgs e)
		{
			// Runs 0 to 1 over two seconds with AutoReverse, so one cycle lasts four seconds
			// before Completed fires.
			AnimationFade = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(2))
			{
				AutoReverse = true
			};
			AnimationFade.Completed += FadeComplete;
			// The modulo wraps around the palette: with seven entries, index 7 picks entry 0
			// again.
			_previewColor.Color = ((SolidColorBrush)_brushConverter.ConvertFromString(_colorList[_colorArrayIndex % _colorList.Count])).Color;
			_colorArrayIndex++;
			this.previewColorChangeEventHandler?.Invoke(_animationEffect, _previewColor);
		}

		private void RandomColorComplete(object sender, EventArgs e)
		{
			// Unlike Fade and ColorCycle, the index here is drawn at random and is not advanced.
			_colorArrayIndex = _randomCreator.Next(ColorCount);
			// Only a 1.5 second duration is set, with no From or To values.
			AnimationRandomColor = new DoubleAnimation()
			{
				Duration = TimeSpan.FromSeconds(1.5)
			};
			AnimationRandomColor.Completed += RandomColorComplete;
			_previewColor.Color = ((SolidColorBrush)_brushConverter.ConvertFromString(_colorList[_colorArrayIndex % _colorList.Count])).Color;
			this.previewColorChangeEventHandler?.Invoke(_animationEffect, _previewColor);
		}
		
		private void ColorCycleComplete(object sender, EventArgs e)
		{
			AnimationColorCycle = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(2))
			{
				AutoReverse = true
			};
			AnimationColorCycle.Completed += ColorCycleComplete;
			_previewColor.Color = ((SolidColorBrush)_brushConverter.ConvertFromString(_colorList[_colorArrayIndex % _colorList.Count])).Color;
			_colorArrayIndex++;
			this.previewColorChangeEventHandler?.Invoke(_animationEffect, _previewColor);
		}
		
		private void BreathingComplete(object sender, EventArgs e)
		{
			// Breathing keeps the current brush colour and only animates opacity.
			AnimationBreathing = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(2))
			{
				AutoReverse = true
			};
			AnimationBreathing.Completed += BreathingComplete;
			this.previewColorChangeEventHandler?.Invoke(_animationEffect, _previewColor);
		}

		public void StopPreviewAnimation()
		{
			if (AnimationFade != null)
			{
				AnimationFade.Completed -= FadeComplete;
			}
			if (AnimationRandomColor != null)
			{
				AnimationRandomColor.Completed -= RandomColorComplete;
			}
			if (AnimationColorCycle != null)
			{
				AnimationColorCycle.Completed -= ColorCycleComplete;
			}
			if (AnimationBreathing != null)
			{
				AnimationBreathing.Completed -= BreathingComplete;
			}
			if (_previewColor != null)
			{
				// Passing null removes the opacity animation from the brush that was last in use.
				_previewColor.BeginAnimation(SolidColorBrush.OpacityProperty, null);
			}
		}
		/// <summary>
		/// Raises the preview-change event with the current effect and brush, so the owner
		/// re-applies the preview (used by 003 after a device change).
		/// </summary>
		public void EmitHandler()
		{
			this.previewColorChangeEventHandler?.Invoke(_animationEffect, _previewColor);
		}

		public void StartPreviewAnimation(AnimationEffect effect, SolidColorBrush color)
		{
			_animationEffect = effect;
			// Stopping before _previewColor is replaced clears the animation on the old brush, not
			// on the new one.
			StopPreviewAnimation();
			_colorArrayIndex = 0;
			_previewColor = color;
			switch (effect)
			{
				case AnimationEffect.RandomColor:
					RandomColorComplete(this, null);
					break;
				case AnimationEffect.Fade:
					FadeComplete(this, null);
					break;
				case AnimationEffect.ColorCycle:
					ColorCycleComplete(this, null);
					break;
				case AnimationEffect.Breathing:
					BreathingComplete(this, null);
					break;
				// ScreenGlow and unknown effects start nothing and raise no callback, so the brush
				// stays in its stopped state.
				case AnimationEffect.ScreenGlow:
				default:
					break;
			}
		}
	}
}
