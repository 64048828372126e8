/*
 * Previews memory lighting effects on a brush that is exposed through AniBrush for binding. The
 * constructor builds two gradient brushes and reusable lists of animations once. Start stops
 * whatever is running, reads a LightingAnimationData, and then takes one of two paths. For most
 * effects it builds a Storyboard, stores it in the application resources under a fixed key and
 * begins it. For the non-rainbow wave it drives a gradient stop through a chain of completion
 * callbacks instead. Stop halts either path, and the fields currentSB, currentAniData and
 * stopWaveGalaxy carry the state between these calls.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Enums;
using System.Windows.Controls;

namespace IXVEVO.Omen.MemoryLightingModule.ViewModels;
public class AnimationItem : BindableBase
{
    private Brush _aniBrush;
    /// <summary>
    /// Start swaps this among three brush instances, and Stop compares it by reference to detect
    /// the gradient-stop wave.
    /// </summary>
    public Brush AniBrush
    {
        get { return _aniBrush; }
        set { SetProperty(ref _aniBrush, value); }
    }

    /// <summary>
    /// These eight colors serve as the wave palette and also as the color cycle order. The wave
    /// steps through them backwards, while the cycle steps forwards.
    /// </summary>
    private readonly List<string> WaveGalaxyColors = new List<string> { "#ff0000", "#f5a623", "#f8e71c", "#0ffa36", "#4a90e2", "#0f36fa", "#8438ff", "#ff38c0" };
    /// <summary>
    /// This is the storyboard that Stop halts. It is null for the callback-driven wave, and the
    /// left-direction wave handlers switch it between the two wave storyboards.
    /// </summary>
    private Storyboard currentSB;
    private int currentWaveIdx;
    private LinearGradientBrush waveGalaxyBrush;
    private LinearGradientBrush waveCustomBrush;
    /// <summary>
    /// It starts true, so StartWaveGalaxy does nothing until Start clears it.
    /// </summary>
    private bool stopWaveGalaxy = true;
    private Storyboard waveToLeftSB;
    private Storyboard waveToRightSB;
    private List<DoubleAnimation> waveToLeftAniList;
    private List<DoubleAnimation> waveToRightAniList;
    /// <summary>
    /// Breathing, Blinking and ColorCycle share this brush, and the color cycle animations target
    /// this exact instance. It therefore has to stay the same object across calls.
    /// </summary>
    private SolidColorBrush effectBrush = new SolidColorBrush();
    private List<ColorAnimation> colorCycleAniList;
    private LightingAnimationData currentAniData;

    public AnimationItem()
    {
        waveGalaxyBrush = new LinearGradientBrush();
        // One stop is created per palette color, at offsets 0 through 7. StartWaveGalaxy later
        // colors only stops 0, 1 and 2.
        for (int i = 0; i < WaveGalaxyColors.Count; i++)
        {
            var stop = new GradientStop
            {
                Offset = i,
            };
            waveGalaxyBrush.GradientStops.Add(stop);
        }

        // x counts the stops that have received a fading alpha value so far.
        int x = 0;
        waveCustomBrush = new LinearGradientBrush();
        waveToRightAniList= new List<DoubleAnimation>();
        waveToLeftAniList = new List<DoubleAnimation>();
        for (int i=0;i<16;i++)
        {
            var stop = new GradientStop
            {
                
            };

            // The alpha fades through the middle stops. Stops 0, 1 and 13 to 15 get 0. Stop 2 gets
            // 255, stop 3 gets 255-21=234, and so on down to stop 12, which gets 255-2550/12=43
            // under integer division.
            byte oc = (byte)(255 - (x * 255 / 12));
            if(i>12||i<2)
            {
                oc = 0;
            }
            else
            {
              x++; 
            }
            stop.Color = System.Windows.Media.Color.FromArgb(oc, 0, 0, 0);
            waveCustomBrush.GradientStops.Add(stop);

            // Every stop starts at offset 0 and has its own left and right offset animation,
            // staggered by one second each. Stop i begins at i seconds and runs for 16 seconds, so
            // one pass lasts 31 seconds at a speed ratio of 1.
            var aniL = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(16))
            {
                BeginTime = TimeSpan.FromSeconds(i)
            };
            Storyboard.SetTarget(aniL, stop);
            Storyboard.SetTargetProperty(aniL, new PropertyPath(GradientStop.OffsetProperty));
            waveToLeftAniList.Add(aniL);

            var aniR = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(16))
            {
                BeginTime = TimeSpan.FromSeconds(i)
            };
            Storyboard.SetTarget(aniR, stop);
            Storyboard.SetTargetProperty(aniR, new PropertyPath(GradientStop.OffsetProperty));
            waveToRightAniList.Add(aniR);
        }

        colorCycleAniList = new List<ColorAnimation>();
        for(int i=0;i< WaveGalaxyColors.Count; i++)
        {
            var da = new ColorAnimation();
            // The last color's target wraps to index 0. With eight 2-second steps chained by their
            // begin times, one loop lasts 16 seconds.
            var e = i == WaveGalaxyColors.Count - 1 ? 0 : i + 1;

            da.From = (System.Windows.Media.Color)ColorConverter.ConvertFromString(WaveGalaxyColors[i]);
            da.To = (System.Windows.Media.Color)ColorConverter.ConvertFromString(WaveGalaxyColors[e]);
            da.Duration = TimeSpan.FromSeconds(2);
            da.BeginTime = TimeSpan.FromSeconds(i * 2);
            Storyboard.SetTarget(da, effectBrush);
            Storyboard.SetTargetProperty(da, new PropertyPath(SolidColorBrush.ColorProperty));
            colorCycleAniList.Add(da);
        }
    }

    /// <summary>
    /// Start returns to its caller at the await. Because it is async void, the caller cannot await
    /// it or observe its exceptions.
    /// </summary>
    public async void Start(LightingAnimationData aniData)
    {
        Stop();
        await Task.Delay(10);

        currentAniData = aniData;
        switch ((AnimationEffect)aniData.Effect)
        {
            case AnimationEffect.Wave:

                // The wave path that uses callbacks has no storyboard. Clearing this field keeps
                // the final Begin from restarting the previous effect's storyboard.
                currentSB = null;

                if (aniData.Theme == CommonAnimationTheme.Rainbow)
                {
                    waveToLeftSB = new Storyboard();
                    // A left wave alternates between two storyboards, each Completed handler
                    // beginning the other one. Any other direction replays the left storyboard
                    // alone.
                    if (aniData.Direction == LedDirections.Left)
                    {
                        waveToRightSB = new Storyboard();
                        waveToLeftSB.Completed += WaveToLeftSB_Completed;
                        waveToRightSB.Completed += WaveToRightSB_Completed;
                    }
                    else
                    {
                        waveToLeftSB.Completed += WaveSB_Completed;
                    }

                    AniBrush = waveCustomBrush;
                    for (int i = 0; i < waveToLeftAniList.Count; i++)
                    {
                        var gradientStop = waveCustomBrush.GradientStops[i];
                        // Only the first custom color is used, so CustomColors must hold at least
                        // one entry. Each stop keeps its fade alpha and takes its RGB from that
                        // color.
                        var nc = aniData.CustomColors[0].Color;
                        gradientStop.Color = System.Windows.Media.Color.FromArgb(gradientStop.Color.A, nc.R, nc.G, nc.B);

                        waveToLeftSB.Children.Add(waveToLeftAniList[i]);
                        if (aniData.Direction == LedDirections.Left)
                        {
                            waveToRightSB.Children.Add(waveToRightAniList[i]);
                        }
                    }

                    // A higher ratio runs faster. At Medium the ratio is 10, so the 31-second pass
                    // takes 3.1 seconds. Speeds outside the three listed keep a ratio of 1.
                    int speed = 1;
                    switch (aniData.Speed)
                    {
                        case LedRunSpeed.Slow:
                            speed = 5;
                            break;
                        case LedRunSpeed.Medium:
                            speed = 10;
                            break;
                        case LedRunSpeed.Fast:
                            speed = 20;
                            break;
                    }
                    waveToLeftSB.SpeedRatio = speed;
                    if (aniData.Direction == LedDirections.Left)
                    {
                        waveToRightSB.SpeedRatio = speed;
                        AddToResource(waveToRightSB, "FuryCustomWaveAnimationRaibow");
                    }
                    // AddToResource replaces any storyboard that an earlier Start stored under the
                    // same key.
                    AddToResource(waveToLeftSB, "FuryWaveAnimationRaibow");
                    currentSB = waveToLeftSB;
                }
                else
                {
                    // The index is reset to 0 and the stop flag cleared before the first step,
                    // because StartWaveGalaxy returns at once while the flag is true.
                    AniBrush = waveGalaxyBrush;
                    currentWaveIdx = 0;
                    stopWaveGalaxy = false;
                    StartWaveGalaxy();
                }
                break;
            case AnimationEffect.Breathing:
                AniBrush = effectBrush;
                effectBrush.Color = aniData.CustomColors[0].Color;

                // Opacity rises over one duration and falls over the next, so one breath lasts
                // twice the duration. At Medium that is 4+4=8 seconds.
                int duration = 3;
                switch (aniData.Speed)
                {
                    case LedRunSpeed.Slow:
                        duration= 8;
                        break;
                    case LedRunSpeed.Medium:
                        duration = 4;
                        break;
                    case LedRunSpeed.Fast:
                        duration = 2;
                        break;
                }

                var aniBreath = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(duration));
                Storyboard.SetTarget(aniBreath, effectBrush);
                Storyboard.SetTargetProperty(aniBreath, new PropertyPath(Brush.OpacityProperty));

                var aniBreathEnd = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(duration))
                {
                    BeginTime = TimeSpan.FromSeconds(duration)
                };
                Storyboard.SetTarget(aniBreathEnd, effectBrush);
                Storyboard.SetTargetProperty(aniBreathEnd, new PropertyPath(Brush.OpacityProperty));

                currentSB = new Storyboard();
                currentSB.RepeatBehavior = RepeatBehavior.Forever;

                currentSB.Children.Add(aniBreath);
                currentSB.Children.Add(aniBreathEnd);

                AddToResource(currentSB, "FuryBreathing");

                break;
            case AnimationEffect.Blinking:
                AniBrush = effectBrush;
                effectBrush.Color = aniData.CustomColors[0].Color;

                // The flash turns on over 0.1 seconds and holds at full opacity, through the
                // default HoldEnd fill, until aniOff begins. aniEmpty then keeps it dark for 0.5
                // seconds. At Slow one cycle ends at 1.5+0.5=2 seconds.
                var aniOn = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.1));
                var aniOff = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(0.1));
                var aniEmpty = new DoubleAnimation(0, 0, TimeSpan.FromSeconds(0.5));
                
                switch (aniData.Speed)
                {
                    case LedRunSpeed.Slow:
                        aniOff.BeginTime = TimeSpan.FromSeconds(1);
                        aniEmpty.BeginTime = TimeSpan.FromSeconds(1.5);
                        break;
                    case LedRunSpeed.Medium:
                        aniOff.BeginTime = TimeSpan.FromSeconds(0.6);
                        aniEmpty.BeginTime = TimeSpan.FromSeconds(1.1);
                        break;
                    case LedRunSpeed.Fast:
                        aniOff.BeginTime = TimeSpan.FromSeconds(0.4);
                        aniEmpty.BeginTime = TimeSpan.FromSeconds(0.6);

                        break;
                }

                Storyboard.SetTarget(aniOn, effectBrush);
                Storyboard.SetTargetProperty(aniOn, new PropertyPath(Brush.OpacityProperty));

                Storyboard.SetTarget(aniOff, effectBrush);
                Storyboard.SetTargetProperty(aniOff, new PropertyPath(Brush.OpacityProperty));

                Storyboard.SetTarget(aniEmpty, effectBrush);
                Storyboard.SetTargetProperty(aniEmpty, new PropertyPath(Brush.OpacityProperty));

                currentSB = new Storyboard();
                currentSB.RepeatBehavior = RepeatBehavior.Forever;

                currentSB.Children.Add(aniOn);
                currentSB.Children.Add(aniOff);
                currentSB.Children.Add(aniEmpty);

                AddToResource(currentSB, "FuryBlinking");
                break;
            case AnimationEffect.ColorCycle:
                AniBrush = effectBrush;
                currentSB = new Storyboard();
                currentSB.RepeatBehavior = RepeatBehavior.Forever;
                foreach(var colorAni in colorCycleAniList)
                {
                    currentSB.Children.Add(colorAni);
                }
                // The 16-second color loop takes 8 seconds at Medium and about 5.3 seconds at
                // Fast. This effect does not use the custom colors.
                switch (aniData.Speed)
                {
                    case LedRunSpeed.Slow:
                        currentSB.SpeedRatio = 1;
                        break;
                    case LedRunSpeed.Medium:
                        currentSB.SpeedRatio = 2;
                        break;
                    case LedRunSpeed.Fast:
                        currentSB.SpeedRatio = 3;

                        break;
                }
                AddToResource(currentSB, "FuryColorCycle");
                break;
        }

        if(currentSB != null)
        {
            currentSB.Begin();
        }
    }

    /// <summary>
    /// Each step colors stops 0, 1 and 2 with the previous, current and next palette colors, then
    /// slides stop 1 from offset 0 to 1. When currentWaveIdx is 0, the stops get colors 7, 0 and 1.
    /// </summary>
    private void StartWaveGalaxy()
    {
        if (stopWaveGalaxy)
        {
            return;
        }

        var la = currentWaveIdx - 1;
        la = la < 0 ? WaveGalaxyColors.Count - 1 : la;
        var ra = (currentWaveIdx + 1) % WaveGalaxyColors.Count;
        waveGalaxyBrush.GradientStops[0].Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString(WaveGalaxyColors[la]);
        waveGalaxyBrush.GradientStops[1].Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString(WaveGalaxyColors[currentWaveIdx]);
        waveGalaxyBrush.GradientStops[2].Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString(WaveGalaxyColors[ra]);

        var middleColorAni = new DoubleAnimation();
        middleColorAni.From = 0;
        middleColorAni.To = 1;
        // Slow steps take 1 second, Medium 600 milliseconds and Fast 300 milliseconds.
        switch (currentAniData.Speed)
        {
            case LedRunSpeed.Slow:
                middleColorAni.Duration = TimeSpan.FromSeconds(1);
                break;
            case LedRunSpeed.Medium:
                middleColorAni.Duration = TimeSpan.FromMilliseconds(600);
                break;
            case LedRunSpeed.Fast:
                middleColorAni.Duration = TimeSpan.FromMilliseconds(300);
                break;
        }

        // A new animation and handler are created on each step, and its completion triggers the
        // next step.
        middleColorAni.Completed += WaveGalaxyDa_Completed;

        waveGalaxyBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, middleColorAni);
    }

    /// <summary>
    /// The index moves backwards and wraps, so after index 0 comes 7, giving stops the colors 6, 7
    /// and 0. The loop continues until Stop sets stopWaveGalaxy.
    /// </summary>
    private void WaveGalaxyDa_Completed(object sender, EventArgs e)
    {
        currentWaveIdx--;
        currentWaveIdx = currentWaveIdx < 0 ? WaveGalaxyColors.Count - 1 : currentWaveIdx;
        StartWaveGalaxy();
    }

    /// <summary>
    /// This handler and the next one each make the other storyboard current before beginning it, so
    /// that Stop always halts the one that is playing.
    /// </summary>
    private void WaveToRightSB_Completed(object sender, EventArgs e)
    {
        currentSB = waveToLeftSB;
        waveToLeftSB.Begin();
    }

    private void WaveToLeftSB_Completed(object sender, EventArgs e)
    {
        currentSB = waveToRightSB;
        waveToRightSB.Begin();
    }

    /// <summary>
    /// For a non-left rainbow wave, this replays the single storyboard each time it completes.
    /// </summary>
    private void WaveSB_Completed(object sender, EventArgs e)
    {
        currentSB.Begin();
    }

    /// <summary>
    /// The storyboard is removed first so that repeated Start calls replace the entry under the
    /// same key.
    /// </summary>
    private void AddToResource(Storyboard sb, string name)
    {
        if(Application.Current.Resources.Contains(name))
        {
            Application.Current.Resources.Remove(name);
        }
        Application.Current.Resources.Add(name, sb);
    }

    /// <summary>
    /// Passing null to BeginAnimation removes the running offset animation, and the flag stops any
    /// further galaxy step. After that, the current storyboard, if there is one, is stopped.
    /// </summary>
    public void Stop()
    {
        if (AniBrush == waveGalaxyBrush)
        {
            waveGalaxyBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, null);
            stopWaveGalaxy = true;
        }

        if (currentSB == null)
        {
            return;
        }

        currentSB.Stop();
    }
}
