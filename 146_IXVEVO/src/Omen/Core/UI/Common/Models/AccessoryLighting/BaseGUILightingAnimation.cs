/*
 * Drives a WPF preview of a lighting effect by animating one SolidColorBrush. StartAnimation
 * resets the colour index and the blink phase, rebuilds both timelines and then calls
 * AnimationCompleted directly. That method takes the brush colour from AnimationColorList and then
 * either sets a fixed alpha (Static, Wave, Off) or starts one timed segment. Each segment's
 * Completed event calls AnimationCompleted again, so _colorIdx and _isUpLight carry the effect
 * from segment to segment until StopAnimation unhooks the handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using LightingSDK = Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting
{
    public class BaseGUILightingAnimation : Prism.Mvvm.BindableBase
    {
        private bool _animationVisibility;
        private SolidColorBrush _animationBrushColor;
        private BrightnessLevel _animationBrightness;
        private LightingSDK.LedRunSpeed _animationSpeed;
        /// <summary>
        /// Maps each brightness level to a 0–1 factor, used as brush opacity and, times 255, as
        /// colour alpha; a level missing here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<BrightnessLevel, double> _brightnessDictionary = new Dictionary<BrightnessLevel, double>()
        {
            {BrightnessLevel.Percent25, 0.25},
            {BrightnessLevel.Percent50, 0.5},
            {BrightnessLevel.Percent75, 0.75},
            {BrightnessLevel.Percent100, 1},
        };

        private DoubleAnimation _doubleAnimation;
        private ColorAnimation _colorAnimation;
        /// <summary>
        /// Position in AnimationColorList of the colour for the next segment; it is wrapped by
        /// modulo wherever it advances.
        /// </summary>
        private int _colorIdx;
        /// <summary>
        /// Blinking phase: false means the next segment is the dark half, true the lit half.
        /// </summary>
        private bool _isUpLight;

        /// <summary>
        /// When true, AdjustColorOpacity uses alpha 255 whatever the brightness level; the Blinking
        /// and Breathing opacity values ignore it.
        /// </summary>
        public bool FullBrightness;

        public bool AnimationVisibility
        {
            get => _animationVisibility;
            set => SetProperty(ref _animationVisibility, value);
        }

        public virtual SolidColorBrush AnimationBrushColor
        {
            get => _animationBrushColor;
            set => SetProperty(ref _animationBrushColor, value);
        }

        public BrightnessLevel AnimationBrightness
        {
            get => _animationBrightness;
            set => SetProperty(ref _animationBrightness, value);
        }

        public LedRunSpeed AnimationSpeed
        {
            get => _animationSpeed;
            set => SetProperty(ref _animationSpeed, value);
        }

        public LightingEffectType AnimationEffectType { get; set; }

        public KeyboardLightingConsts.KbColorScheme AnimationScheme { get; set; }

        public KeyboardLightingConsts.KbThemes AnimationThemes { get; set; }

        public List<string> AnimationColorList { get; set; }

        public BaseGUILightingAnimation()
        {
            _doubleAnimation = new DoubleAnimation();
            _colorAnimation = new ColorAnimation();
            _doubleAnimation.Completed += AnimationCompleted;
            _colorAnimation.Completed += AnimationCompleted;
        }

        public virtual void StartAnimation()
        {
            // Drops the old timelines and their handlers so the null checks below build fresh
            // ones, with no AutoReverse or From/To left over from an earlier effect.
            StopAnimation();

            _colorIdx = 0;
            _isUpLight = false;
            AnimationVisibility = AnimationEffectType != LightingEffectType.Off;
            if (_doubleAnimation == null)
            {
                _doubleAnimation = new DoubleAnimation();
                _doubleAnimation.Completed += AnimationCompleted;
            }

            if (_colorAnimation == null)
            {
                _colorAnimation = new ColorAnimation();
                _colorAnimation.Completed += AnimationCompleted;
            }

            // Called directly to show the first colour and start the first segment.
            AnimationCompleted(null, null);
        }

        public void StopAnimation()
        {
            if (_doubleAnimation != null)
            {
                _doubleAnimation.Completed -= AnimationCompleted;
                _doubleAnimation = null;
            }

            if (_colorAnimation != null)
            {
                _colorAnimation.Completed -= AnimationCompleted;
                _colorAnimation = null;
            }
        }

        protected virtual void AnimationCompleted(object sender, EventArgs e)
        {
            // With an empty list (Count 0, index 0) nothing is drawn, and the modulo steps further
            // down, which would divide by zero, are never reached.
            if (AnimationColorList.Count <= _colorIdx)
            {
                return;
            }

            AnimationBrushColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AnimationColorList[_colorIdx]);
            double speed = 0;
            // These are the defaults for the opacity effects; Colorloop swaps in the colour
            // timeline and, through its ref argument, ColorProperty.
            AnimationTimeline aniTimeLine = _doubleAnimation;
            var handOffBehavior = HandoffBehavior.SnapshotAndReplace;
            DependencyProperty dependencyProperty = SolidColorBrush.OpacityProperty;
            switch (AnimationEffectType)
            {
                // These effects start no timeline, so no further Completed event follows and the
                // colour stays as set.
                case LightingEffectType.Static:
                case LightingEffectType.Wave:
                    AnimationBrushColor.Color = AdjustColorOpacity(AnimationBrushColor.Color, AnimationBrightness);
                    return;
                case LightingEffectType.Off:
                    AnimationBrushColor.Color =  Colors.Transparent;
                    return;
                case LightingEffectType.Colorloop:
                    ColorLoopAnimation(_colorAnimation, ref speed, ref dependencyProperty);
                    aniTimeLine = _colorAnimation;
                    break;
                case LightingEffectType.Blinking:
                    BlinkingAnimation(_doubleAnimation, ref speed);
                    break;
                case LightingEffectType.Breathing:
                    BreathingAnimation(_doubleAnimation, ref speed);
                    break;
                case LightingEffectType.Music:
                    return;
            }

            // speed is in milliseconds; e.g. Breathing at medium gives 8688 / 2 = 4344 ms.
            aniTimeLine.Duration = TimeSpan.FromMilliseconds(speed);
            // SnapshotAndReplace replaces any animation already on the property, so segments do
            // not stack.
            AnimationBrushColor.BeginAnimation(dependencyProperty, aniTimeLine, handOffBehavior);
        }

        private Color AdjustColorOpacity(Color color, BrightnessLevel brightness)
        {
            // Alpha is 255 × factor truncated to a byte: Percent75 gives 191.25 → 191, Percent50
            // gives 127, FullBrightness gives 255.
            color.A = FullBrightness ? (byte)((255 * _brightnessDictionary[BrightnessLevel.Percent100])) : (byte)((255 * _brightnessDictionary[brightness]));
            return color;
        }

        private void ColorLoopAnimation(ColorAnimation ani, ref double speed, ref DependencyProperty dp)
        {
            // The galaxy interval is used only for the preset rainbow theme under the Themes
            // scheme; the speed enum is cast by numeric value.
            speed = LightingFormula.GetColorCycleColorInterval(KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW == AnimationThemes && AnimationScheme == KeyboardLightingConsts.KbColorScheme.Themes, (KeyboardLightingConsts.LedRunSpeed)AnimationSpeed);

            Color preFromColor = (Color)ColorConverter.ConvertFromString(AnimationColorList[_colorIdx].ToString());
            _colorIdx++;
            // Fades from the current colour to the next one and wraps round: with three colours
            // the segments run 0→1, 1→2, 2→0.
            _colorIdx %= AnimationColorList.Count;
            Color preToColor = (Color)ColorConverter.ConvertFromString(AnimationColorList[_colorIdx].ToString());

            ani.From = AdjustColorOpacity(preFromColor, AnimationBrightness);
            ani.To = AdjustColorOpacity(preToColor, AnimationBrightness);

            dp = SolidColorBrush.ColorProperty;
        }

        private void BlinkingAnimation(DoubleAnimation ani, ref double speed)
        {
            // Each half gets half the interval, so a dark half plus a lit half make one blink;
            // medium gives 500 ms per half.
            speed = LightingFormula.GetBlinkingColorInterval((KeyboardLightingConsts.LedRunSpeed)AnimationSpeed) / 2;
            // From equals To, so each half holds a constant opacity rather than fading. The index
            // advances after the lit half, so the next dark-then-lit pair uses the next colour.
            if (_isUpLight)
            {
                ani.From = _brightnessDictionary[AnimationBrightness];
                ani.To = _brightnessDictionary[AnimationBrightness];
                _colorIdx++;
                _colorIdx %= AnimationColorList.Count;
            }
            else
            {
                ani.From = 0;
                ani.To = 0;
            }

            _isUpLight = !_isUpLight;
        }

        private void BreathingAnimation(DoubleAnimation ani, ref double speed)
        {
            // Half the interval per direction; AutoReverse fades back to 0 before Completed fires,
            // so one rise and fall take the full interval.
            speed = LightingFormula.GetBreathingColorInterval((KeyboardLightingConsts.LedRunSpeed)AnimationSpeed) / 2;
            ani.From = 0;
            ani.To = _brightnessDictionary[AnimationBrightness];
            ani.AutoReverse = true;
            _colorIdx++;
            _colorIdx %= AnimationColorList.Count;
        }
    }
}
