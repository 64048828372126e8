/*
 * Animates an on-screen preview of memory-module lighting by pointing the inherited AniBrush at
 * one of three brushes. The galaxy wave uses a gradient with one stop per galaxy colour, other
 * waves use a sixteen-stop fading gradient, and breathing, blinking and colour cycle use one solid
 * brush. The constructor builds gradient stops and animations once, and each run reuses them.
 * StartAnimation stops the previous run, stores the request in _currentAniData, picks colours
 * through SetEffectColors, builds or selects a storyboard into _currentSB, registers it in
 * application resources and begins it. Completed handlers keep the effect running by advancing
 * effectColorIndex, recolouring and restarting, while the galaxy wave chains single animations
 * until StopAnimation raises _stopWaveGalaxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Newtonsoft.Json;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.LightingItem
{
    public class MemoryLightingItem : LightingZoneItem
    {
        /// <summary>
        /// Theme colour lists, loaded on first access and reused after that; SetEffectColors reads
        /// them for every named theme except CUSTOM.
        /// </summary>
        private Dictionary<CommonAnimationTheme, List<SolidColorBrush>> _themeColorTable;
        public Dictionary<CommonAnimationTheme, List<SolidColorBrush>> ThemeColorTable
        {
            get
            {
                // The embedded JSON resource is read and deserialized only once, while the field
                // is still null.
                if (_themeColorTable == null)
                {
                    using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(@"IXVEVO.Omen.Core.Model.DataStructure.JSON.AniamtionThemeColors.json"))
                    {
                        string json = new StreamReader(stream).ReadToEnd();
                        _themeColorTable = JsonConvert.DeserializeObject<Dictionary<CommonAnimationTheme, List<SolidColorBrush>>>(json);
                    }
                }

                return _themeColorTable;
            }
        }
        /// <summary>
        /// The storyboard that is running now. StopAnimation stops it, and the looping handlers
        /// restart it, returning early when it is null.
        /// </summary>
        private Storyboard _currentSB;
        /// <summary>
        /// Eight galaxy colours treated as a ring. The galaxy wave picks neighbours with
        /// wrap-around indexes, and the galaxy colour cycle steps through the colours in order.
        /// </summary>
        private readonly List<string> WaveGalaxyColors = new List<string>
        {
            "#ff0000","#f5a623","#f8e71c","#0ffa36",
            "#4a90e2","#0f36fa","#8438ff","#ff38c0"
        };
        /// <summary>
        /// Index of the galaxy colour placed on the middle gradient stop; it is decremented after
        /// each sweep and wraps from 0 to 7.
        /// </summary>
        private int _currentWaveIdx;
        /// <summary>
        /// Gets one stop per galaxy colour. StartWaveGalaxy recolours only stops 0 to 2 and moves
        /// only stop 1.
        /// </summary>
        private LinearGradientBrush _waveGalaxyBrush;
        private LinearGradientBrush _waveCustomBrush;
        /// <summary>
        /// While true, StartWaveGalaxy returns at once, which ends its self-scheduling chain. It
        /// starts true, so the chain runs only after a galaxy wave has been requested.
        /// </summary>
        private bool _stopWaveGalaxy = true;
        private Storyboard _waveToLeftSB, _waveToRightSB;
        /// <summary>
        /// Per-stop offset animations for the custom wave, built once in the constructor and added
        /// to a new storyboard on each start.
        /// </summary>
        private List<DoubleAnimation> _waveToLeftAniList, _waveToRightAniList;
        /// <summary>
        /// Eight colour animations on _effectBrush. Animation i runs from 2i to 2i+2 seconds, so
        /// together they form one 16 second loop through the ring.
        /// </summary>
        private List<ColorAnimation> _colorCycleAniList;
        /// <summary>
        /// The single brush shared by breathing, blinking and colour cycle; its Color and Opacity
        /// are what those effects animate.
        /// </summary>
        private SolidColorBrush _effectBrush = new SolidColorBrush();
        private LightingAnimationData _currentAniData;
        private List<SolidColorBrush> effectColors;
        /// <summary>
        /// Position in effectColors. StartAnimation resets it to 0, and each step advances it
        /// modulo the list length, so with three colours it goes 0, 1, 2, 0.
        /// </summary>
        private int effectColorIndex;
        /// <summary>
        /// Only matters for the galaxy wave with direction Left, where it reverses both the colour
        /// order and the sweep.
        /// </summary>
        public bool IsDDR5;

        /// <summary>
        /// Builds every reusable brush and animation once, so StartAnimation only has to recolour
        /// them and group them into storyboards.
        /// </summary>
        public MemoryLightingItem()
        {
            _waveGalaxyBrush = new LinearGradientBrush();
            for (int i = 0; i < WaveGalaxyColors.Count; i++)
            {
                GradientStop stop = new GradientStop();
                // Offset equals the index, so stop 0 sits at 0 and stop 2 at 2, while stop 1 is
                // animated between 0 and 1.
                stop.Offset = i;
                _waveGalaxyBrush.GradientStops.Add(stop);
            }

            // Builds an alpha ramp across sixteen black stops. Stops 2 to 12 fade as 255 -
            // n*255/12 with n counting from 0, giving 255, 234, 213 and so on down to 43 at stop
            // 12. The other stops are transparent. SetWaveCustom later replaces only the RGB
            // values and keeps these alphas.
            int nonBlackCnt = 0;
            _waveCustomBrush = new LinearGradientBrush();
            _waveToRightAniList = new List<DoubleAnimation>();
            _waveToLeftAniList = new List<DoubleAnimation>();
            for (int i = 0; i < 16; i++)
            {
                GradientStop stop = new GradientStop();
                int alpha = 255 - nonBlackCnt * 255 / 12;
                // Transparent stops do not increment nonBlackCnt, so the ramp starts at full alpha
                // on stop 2.
                if (i > 12 || i < 2)
                {
                    alpha = 0;
                }
                else
                {
                    nonBlackCnt++;
                }
                stop.Color = Color.FromArgb((byte)alpha, (byte)0, (byte)0, (byte)0);
                _waveCustomBrush.GradientStops.Add(stop);

                // Each stop gets a leftward (1 to 0) and a rightward (0 to 1) 16 second offset
                // animation, each starting i seconds late. One storyboard therefore spans 31
                // seconds at SpeedRatio 1, and SetWaveCustom compresses that to 6.2 s at Slow and
                // 1.55 s at Fast.
                DoubleAnimation anitotinyb = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(16));
                anitotinyb.BeginTime = TimeSpan.FromSeconds(i);
                Storyboard.SetTarget(anitotinyb, stop);
                Storyboard.SetTargetProperty(anitotinyb, new PropertyPath(GradientStop.OffsetProperty));
                _waveToLeftAniList.Add(anitotinyb);

                DoubleAnimation anitotinya = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(16));
                anitotinya.BeginTime = TimeSpan.FromSeconds(i);
                Storyboard.SetTarget(anitotinya, stop);
                Storyboard.SetTargetProperty(anitotinya, new PropertyPath(GradientStop.OffsetProperty));
                _waveToRightAniList.Add(anitotinya);
            }

            _colorCycleAniList = new List<ColorAnimation>();
            for (int i = 0; i < WaveGalaxyColors.Count; i++)
            {
                ColorAnimation colorChangeTo = new ColorAnimation();
                // The last colour animates back to the first, which closes the ring so the
                // storyboard can repeat without a jump.
                var nextIdx = i == WaveGalaxyColors.Count - 1 ? 0 : (i + 1);
                colorChangeTo.From = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[i]);
                colorChangeTo.To = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[nextIdx]);
                colorChangeTo.Duration = TimeSpan.FromSeconds(2);
                colorChangeTo.BeginTime = TimeSpan.FromSeconds(i * 2);
                Storyboard.SetTarget(colorChangeTo, _effectBrush);
                Storyboard.SetTargetProperty(colorChangeTo, new PropertyPath(SolidColorBrush.ColorProperty));
                _colorCycleAniList.Add(colorChangeTo);
            }
        }

        /// <summary>
        /// Stops the old run and waits briefly before replacing any state, because the completion
        /// handlers of the old run read the same fields.
        /// </summary>
        public override async void StartAnimation(LightingAnimationData aniData)
        {
            StopAnimation();//stop first
            await Task.Delay(10);//wait stop
            // SetEffectColors, SetWaveCustom and StartWaveGalaxy all read _currentAniData, so it
            // must be stored before the switch.
            _currentAniData = aniData;
            effectColorIndex = 0;

            switch ((AnimationEffect)aniData.Effect)
            {
                case AnimationEffect.Wave:
                    // The galaxy branch leaves this null, so the final Begin does nothing; the
                    // galaxy wave runs through BeginAnimation on a stop instead.
                    _currentSB = null;

                    if (aniData.Theme == CommonAnimationTheme.GALAXY)
                    {
                        AniBrush = _waveGalaxyBrush;
                        _currentWaveIdx = 0;
                        _stopWaveGalaxy = false;
                        StartWaveGalaxy();
                    }
                    else
                    {
                        Storyboard selectedSB = null;
                        AniBrush = _waveCustomBrush;
                        // Every wave branch below reads effectColors[0], so the chosen list needs
                        // at least one colour.
                        SetEffectColors();

                        switch ((LedDirections)aniData.Direction)
                        {
                            // Ping-pong mode. The left storyboard runs first, and each
                            // storyboard's Completed begins the other one. Both use
                            // effectColors[0], and the colour never advances in this mode. The
                            // right storyboard is registered here, and the left one is registered
                            // under the shared key below.
                            case LedDirections.LEFT_TO_RIGHT_RIGHT_TO_LEFT:
                                _waveToLeftSB = new Storyboard();
                                _waveToRightSB = new Storyboard();
                                selectedSB = _waveToLeftSB;
                                _waveToLeftSB.Completed += WaveToLeftSB_Completed;
                                _waveToRightSB.Completed += WaveToRightSB_Completed;
                                // Ping-pong mode uses the first colour of the chosen theme or
                                // custom list. An empty colour list throws here.
                                SetWaveCustom(_waveToLeftAniList, _waveToLeftSB, effectColors[0].Color);
                                SetWaveCustom(_waveToRightAniList, _waveToRightSB, effectColors[0].Color);
                                AddToResource(_waveToRightSB, "FuryCustomWaveAnimationRaibow");
                                break;
                            // A single rightward storyboard that loops through WaveSB_Completed,
                            // which moves to the next colour on each pass.
                            case LedDirections.Right: //wave to right
                                _waveToRightSB = new Storyboard();
                                selectedSB = _waveToRightSB;
                                _waveToRightSB.Completed += WaveSB_Completed; //loop same animation
                                //We Only Use One Color as a wave!
                                SetWaveCustom(_waveToRightAniList, _waveToRightSB, effectColors[0].Color);
                                break;
                            // Left and any other direction value use the leftward animations.
                            default:
                                _waveToLeftSB = new Storyboard();
                                selectedSB = _waveToLeftSB;
                                _waveToLeftSB.Completed += WaveSB_Completed; //loop same animation
                                //We Only Use One Color as a wave!
                                SetWaveCustom(_waveToLeftAniList, _waveToLeftSB, effectColors[0].Color);
                                break;
                        }

                        // Registers under a fixed key, which replaces the storyboard from the
                        // previous run.
                        AddToResource(selectedSB, "FuryWaveAnimationRaibow");
                        _currentSB = selectedSB;
                    }

                    break;
                case AnimationEffect.Breathing:
                    AniBrush = _effectBrush;
                    SetEffectColors();
                    _effectBrush.Color = effectColors[0].Color;
                    // Stays at 3 seconds when the speed matches none of the cases below.
                    int durationSec = 3;
                    switch ((LedRunSpeed)aniData.Speed)
                    {
                        case LedRunSpeed.Slow:
                            durationSec = 8;
                            break;
                        case LedRunSpeed.Medium:
                            durationSec = 4;
                            break;
                        case LedRunSpeed.Fast:
                            durationSec = 2;
                            break;
                    }

                    // Fades in over durationSec, then fades out over the same time, so one breath
                    // at Slow lasts 16 s. AniSB_Completed then switches to the next colour.
                    DoubleAnimation breatheLed = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(durationSec));
                    Storyboard.SetTarget(breatheLed, _effectBrush);
                    Storyboard.SetTargetProperty(breatheLed, new PropertyPath(Brush.OpacityProperty));
                    DoubleAnimation darkenLed = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(durationSec));
                    darkenLed.BeginTime = TimeSpan.FromSeconds(durationSec);
                    Storyboard.SetTarget(darkenLed, _effectBrush);
                    Storyboard.SetTargetProperty(darkenLed, new PropertyPath(Brush.OpacityProperty));

                    _currentSB = new Storyboard();
                    _currentSB.Children.Add(breatheLed);
                    _currentSB.Children.Add(darkenLed);
                    _currentSB.Completed += AniSB_Completed;
                    AddToResource(_currentSB, "FuryBreathing");
                    break;
                case AnimationEffect.Blinking:
                    AniBrush = _effectBrush;
                    SetEffectColors();
                    _effectBrush.Color = effectColors[0].Color;
                    // Turns on over 0.1 s, turns off at the BeginTime chosen below, and then the
                    // zero-to-zero wait holds the brush dark for 0.5 s before Completed. At Medium
                    // the cycle is on at 0, off at 0.6 to 0.7 and dark until 1.6 s.
                    DoubleAnimation anitotinyb = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.1));
                    DoubleAnimation anitotinyf = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(0.1));
                    DoubleAnimation anitotinyWaitTime = new DoubleAnimation(0, 0, TimeSpan.FromSeconds(0.5));

                    // For speeds not listed, the BeginTime values stay unset, so all three
                    // animations start together.
                    switch ((LedRunSpeed)aniData.Speed)
                    {
                        case LedRunSpeed.Slow:
                            anitotinyf.BeginTime = TimeSpan.FromSeconds(1);
                            anitotinyWaitTime.BeginTime = TimeSpan.FromSeconds(1.5);
                            break;
                        case LedRunSpeed.Medium:
                            anitotinyf.BeginTime = TimeSpan.FromSeconds(0.6);
                            anitotinyWaitTime.BeginTime = TimeSpan.FromSeconds(1.1);
                            break;
                        case LedRunSpeed.Fast:
                            anitotinyf.BeginTime = TimeSpan.FromSeconds(0.4);
                            anitotinyWaitTime.BeginTime = TimeSpan.FromSeconds(0.6);
                            break;
                    }

                    Storyboard.SetTarget(anitotinyb, _effectBrush);
                    Storyboard.SetTargetProperty(anitotinyb, new PropertyPath(Brush.OpacityProperty));
                    Storyboard.SetTarget(anitotinyf, _effectBrush);
                    Storyboard.SetTargetProperty(anitotinyf, new PropertyPath(Brush.OpacityProperty));

                    Storyboard.SetTarget(anitotinyWaitTime, _effectBrush);
                    Storyboard.SetTargetProperty(anitotinyWaitTime, new PropertyPath(Brush.OpacityProperty));

                    _currentSB = new Storyboard();
                    _currentSB.Children.Add(anitotinyb);
                    _currentSB.Children.Add(anitotinyf);
                    _currentSB.Children.Add(anitotinyWaitTime);
                    _currentSB.Completed += AniSB_Completed;
                    AddToResource(_currentSB, "FuryBlinking");
                    break;
                case AnimationEffect.ColorCycle:
                    AniBrush = _effectBrush;

                    // The galaxy colour cycle repeats forever with no Completed handler and
                    // ignores effectColors. SpeedRatio 1, 2 and 3 give full loops of 16 s, 8 s and
                    // about 5.3 s.
                    if (aniData.Theme == CommonAnimationTheme.GALAXY)
                    {
                        _currentSB = new Storyboard();
                        _currentSB.RepeatBehavior = RepeatBehavior.Forever;//infinite
                        foreach (var ani in _colorCycleAniList)
                        {
                            _currentSB.Children.Add(ani);
                        }

                        switch ((LedRunSpeed)aniData.Speed)
                        {
                            case LedRunSpeed.Slow:
                                _currentSB.SpeedRatio = 1;
                                break;
                            case LedRunSpeed.Medium:
                                _currentSB.SpeedRatio = 2;
                                break;
                            case LedRunSpeed.Fast:
                                _currentSB.SpeedRatio = 3;
                                break;
                        }

                        AddToResource(_currentSB, "FuryColorCycle");
                    }
                    else
                    {
                        // Other themes build a one-step storyboard that ColorCycleSB_Completed
                        // rebuilds after each transition.
                        SetEffectColors();
                        SetColorCycleAnimation();
                    }

                    break;
            }

            // Null for the galaxy wave. For the custom colour cycle, SetColorCycleAnimation has
            // already set this field.
            _currentSB?.Begin();
        }

        /// <summary>
        /// Copies the given colour's RGB onto each of the sixteen stops while keeping their alpha
        /// ramp, then adds the shared animations to sb. The animation count matches the stop count,
        /// and both are sixteen.
        /// </summary>
        private void SetWaveCustom(List<DoubleAnimation> animations, Storyboard sb, Color color)
        {
            for (int i = 0; i < animations.Count; i++)
            {
                GradientStop gradientStop= _waveCustomBrush.GradientStops[i];
                gradientStop.Color = Color.FromArgb(gradientStop.Color.A, color.R,color.G, color.B);
                sb.Children.Add(animations[i]);
            }

            // Slow, Medium and Fast map to 5, 10 and 20; any other speed runs at 1.
            var SpeedRatio = 1;
            switch ((LedRunSpeed)_currentAniData.Speed)
            {
                case LedRunSpeed.Slow:
                    SpeedRatio = 5;
                    break;
                case LedRunSpeed.Medium:
                    SpeedRatio = 10;
                    break;
                case LedRunSpeed.Fast:
                    SpeedRatio = 20;
                    break;
                    
            }

            sb.SpeedRatio = SpeedRatio;
        }

        /// <summary>
        /// Runs one sweep step: colours the three leading stops around _currentWaveIdx and animates
        /// stop 1. For example, index 0 gives left 7 and right 1. The completion handler moves the
        /// index and calls this method again, until _stopWaveGalaxy is set.
        /// </summary>
        private void StartWaveGalaxy()
        {
            if (_stopWaveGalaxy)
            {
                return;
            }

            int leftIdx = _currentWaveIdx - 1;
            leftIdx = leftIdx < 0 ? (WaveGalaxyColors.Count - 1) : leftIdx;
            int rightIdx = (_currentWaveIdx + 1) % WaveGalaxyColors.Count;

            DoubleAnimation ani = new DoubleAnimation();
            // Mirrored layout: the neighbour colours swap sides, and stop 1 moves from 1 to 0
            // instead of 0 to 1.
            if ((LedDirections)_currentAniData.Direction == LedDirections.Left && IsDDR5)
            {
                _waveGalaxyBrush.GradientStops[0].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[rightIdx]);
                _waveGalaxyBrush.GradientStops[1].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[_currentWaveIdx]);
                _waveGalaxyBrush.GradientStops[2].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[leftIdx]);
                ani.From = 1;
                ani.To = 0;
            }
            else
            {
                _waveGalaxyBrush.GradientStops[0].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[leftIdx]);
                _waveGalaxyBrush.GradientStops[1].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[_currentWaveIdx]);
                _waveGalaxyBrush.GradientStops[2].Color = (Color)ColorConverter.ConvertFromString(WaveGalaxyColors[rightIdx]);
                ani.From = 0;
                ani.To = 1;
            }
            // Speeds not listed leave Duration at its default.
            switch ((LedRunSpeed)_currentAniData.Speed)
            {
                case LedRunSpeed.Slow:
                    ani.Duration = TimeSpan.FromSeconds(1);
                    break;
                case LedRunSpeed.Medium:
                    ani.Duration = TimeSpan.FromMilliseconds(600);
                    break;
                case LedRunSpeed.Fast:
                    ani.Duration = TimeSpan.FromMilliseconds(300);
                    break;
            }
            // Each step gets a new animation with its own handler. BeginAnimation on stop 1
            // replaces the animation from the previous step.
            ani.Completed += WaveGalaxyDa_Completed;
            _waveGalaxyBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, ani);
        }

        /// <summary>
        /// Shifting the index down by one each step makes the colours advance around the ring; from
        /// 0 it wraps to 7.
        /// </summary>
        private void WaveGalaxyDa_Completed(object sender, System.EventArgs e)
        {
            _currentWaveIdx--;
            _currentWaveIdx = _currentWaveIdx < 0 ? (WaveGalaxyColors.Count - 1) : _currentWaveIdx;
            StartWaveGalaxy();
        }

        /// <summary>
        /// Pointing _currentSB at the storyboard about to run lets StopAnimation stop whichever
        /// half of the ping-pong is active.
        /// </summary>
        private void WaveToRightSB_Completed(object sender, System.EventArgs e)
        {
            _currentSB = _waveToLeftSB;
            _waveToLeftSB.Begin();
        }

        private void WaveToLeftSB_Completed(object sender, System.EventArgs e)
        {
            _currentSB = _waveToRightSB;
            _waveToRightSB.Begin();
        }

        /// <summary>
        /// Loop step for one-direction waves: it stops the finished storyboard, recolours all stops
        /// with the next colour while keeping their alphas, and restarts. It does nothing when
        /// _currentSB has been cleared.
        /// </summary>
        private void WaveSB_Completed(object sender, System.EventArgs e)
        {
            if (_currentSB == null)
            {
                return;
            }

            _currentSB.Stop();//Stop to rerun
            effectColorIndex++;
            effectColorIndex %= effectColors.Count;
            // Both branches recolour the same sixteen stops, because both animation lists hold
            // sixteen entries.
            if ((LedDirections)_currentAniData.Direction == LedDirections.Right)
            {
                for (int i = 0; i < _waveToRightAniList.Count; i++)
                {
                    GradientStop gradientStop = _waveCustomBrush.GradientStops[i];
                    gradientStop.Color = Color.FromArgb(gradientStop.Color.A, effectColors[effectColorIndex].Color.R,
                        effectColors[effectColorIndex].Color.G, effectColors[effectColorIndex].Color.B);
                }
            }
            else
            {
                for (int i = 0; i < _waveToLeftAniList.Count; i++)
                {
                    GradientStop gradientStop = _waveCustomBrush.GradientStops[i];
                    gradientStop.Color = Color.FromArgb(gradientStop.Color.A, effectColors[effectColorIndex].Color.R,
                        effectColors[effectColorIndex].Color.G, effectColors[effectColorIndex].Color.B);
                }
            }

            _currentSB.Begin();
        }

        /// <summary>
        /// Builds a new one-transition storyboard from the current colour to the next one and
        /// advances the index. With three colours, successive calls animate 0 to 1, then 1 to 2,
        /// then 2 to 0. Each call replaces _currentSB and the registered resource.
        /// </summary>
        private void SetColorCycleAnimation()
        {
            _currentSB = new Storyboard();
            ColorAnimation colorChange = new ColorAnimation();
            colorChange.From = effectColors[effectColorIndex].Color;
            effectColorIndex++;
            effectColorIndex %= effectColors.Count;
            colorChange.To = effectColors[effectColorIndex].Color;
            // The duration in seconds comes from LightingAniColorSpeedHelper for the requested
            // speed.
            colorChange.Duration = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetColorCycleSpeed(_currentAniData.Speed)); // Set the duration
            Storyboard.SetTarget(colorChange, _effectBrush); // Set the target brush
            Storyboard.SetTargetProperty(colorChange, new PropertyPath(SolidColorBrush.ColorProperty)); // Set the property of the brush to be animated
            _currentSB.Children.Add(colorChange);
            _currentSB.Completed += ColorCycleSB_Completed;
            AddToResource(_currentSB, "FuryColorCycle");
        }

        private void ColorCycleSB_Completed(object sender, System.EventArgs e)
        {
            if (_currentSB == null)
            {
                return;
            }

            // The finished storyboard is discarded; SetColorCycleAnimation assigns a new one to
            // _currentSB before Begin.
            _currentSB.Stop();//Stop to rerun
            SetColorCycleAnimation();
            _currentSB.Begin();
        }

        /// <summary>
        /// Loop step for breathing and blinking: it switches _effectBrush to the next colour and
        /// replays the same storyboard. With a single colour, the colour never changes.
        /// </summary>
        private void AniSB_Completed(object sender, System.EventArgs e)
        {
            if (_currentSB == null)
            {
                return;
            }

            _currentSB.Stop();//Stop to rerun
            effectColorIndex++;
            effectColorIndex %= effectColors.Count;
            _effectBrush.Color = effectColors[effectColorIndex].Color;
            _currentSB.Begin();
        }

        /// <summary>
        /// Unknown themes fall through to CUSTOM and use the request's own list. Named themes are
        /// looked up in ThemeColorTable, and a theme missing from the JSON throws
        /// KeyNotFoundException. effectColors refers to the selected list itself rather than a copy
        /// of it.
        /// </summary>
        private void SetEffectColors()
        {
            switch (_currentAniData.Theme)
            {
                default:
                case CommonAnimationTheme.CUSTOM:
                    effectColors = _currentAniData.CustomColors;
                    break;
                case CommonAnimationTheme.FIRE:
                case CommonAnimationTheme.PASTEL:
                case CommonAnimationTheme.RAINBOW:
                case CommonAnimationTheme.ICE:
                case CommonAnimationTheme.GALAXY:
                    effectColors = ThemeColorTable[_currentAniData.Theme];
                    break;
            }
        }

        /// <summary>
        /// Removes any earlier entry first, so each key always holds the most recent storyboard
        /// instead of raising a duplicate-key error.
        /// </summary>
        private void AddToResource(Storyboard sb, string name)
        {
            if (System.Windows.Application.Current.Resources.Contains(name))
            {
                System.Windows.Application.Current.Resources.Remove(name);
            }

            System.Windows.Application.Current.Resources.Add(name, sb);
        }

        /// <summary>
        /// The galaxy wave has no storyboard. Passing null to BeginAnimation clears the animation
        /// on stop 1, and the flag stops any pending completion from scheduling another step. Any
        /// storyboard in _currentSB is then stopped.
        /// </summary>
        public override void StopAnimation()
        {
            if (AniBrush == _waveGalaxyBrush)
            {
                _waveGalaxyBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, null);
                _stopWaveGalaxy = true;
            }

            if (_currentSB == null)
            {
                return;
            }

            _currentSB.Stop();
        }
    }
}
