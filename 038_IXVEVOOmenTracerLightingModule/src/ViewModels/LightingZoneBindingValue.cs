/*
 * Keeps the view-model state for one lighting zone and drives the zone's preview polygon brush.
 * UpdateImageBtnBinding takes a ZoneData and detaches the previous effect and vitals callback. It
 * then sets a fixed brush, starts a self-rearming animation chain through UpdateAnimation, or
 * registers ReceiveMsg_PerformanceMonitor to colour the brush by a live CPU or GPU reading. In
 * each chain, the handler for one animation's Completed event builds the next animation and
 * subscribes itself to it. ThisEffectColors, ColorArrayIndex and LightSpeed carry over from cycle
 * to cycle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class LightingZoneBindingValue
    {
        #region Constructor & Deconstructor
        /// <summary>
        /// Only CurrentZone is set here; the menu collections, ZoneVisibility, SystemVitalInfo and
        /// ThemeColorTable stay null until assigned from outside, and the update methods
        /// dereference them without checks.
        /// </summary>
        public LightingZoneBindingValue(Zone zone)
        {
            CurrentZone = zone;
        }
        #endregion Constructor & Deconstructor

        #region properties
        /// <summary>
        /// Only the first entry of this collection and of ImageMenuItem is read or written;
        /// ImageMenuItem[0] owns the preview brush that every effect changes.
        /// </summary>
        public ObservableCollection<LightingMenuItem> NumberMenuItem { get; set; }
        public ObservableCollection<LightingZoneMenuItem> ImageMenuItem { get; set; }
        public ObservableCollection<MenuItem> ModeMenuCollection { get; set; }
        public WakeSleepMode CurrentWakeSleep { get; set; }
        public MenuMode CurrentSelectMode { get; set; }
        public Zone CurrentZone { get; set; }
        public MenuItem ZoneVisibility { get; set; }
        /// <summary>
        /// Looked up by theme only when the scheme is Themes; a theme missing from the table makes
        /// the indexer throw KeyNotFoundException.
        /// </summary>
        public Dictionary<KeyboardLightingConsts.KbThemes, List<SolidColorBrush>> ThemeColorTable { get; set; }
        /// <summary>
        /// Each of these holds the latest animation of its chain; a handler replaces it with a new
        /// object every cycle, so unsubscribing from the current one ends that chain.
        /// </summary>
        public DoubleAnimation AnimationBreathing { get; set; }
        public DoubleAnimation AnimationBlinking { get; set; }
        public ColorAnimation AnimationShuffle { get; set; }
        public MenuItem SystemVitalInfo { get; set; }
        /// <summary>
        /// Replaced by the ZoneData's vitals settings in SystemVitals mode; Mode picks the reading
        /// and label, Preset picks the gradient.
        /// </summary>
        private SystemVitalsData SystemVitalsData = new SystemVitalsData();
        /// <summary>
        /// Label prefixes for SystemVitalInfo.MenuName; a Mode outside these four keys makes the
        /// indexer throw.
        /// </summary>
        private readonly Dictionary<SystemVitals, string> SystemVitalsTextTable = new Dictionary<SystemVitals, string>
        {
            { SystemVitals.CpuUtilization, Properties.Resources.Text_CPU_Utilization},
            { SystemVitals.CpuTemperature, Properties.Resources.Text_CPU_Temperature },
            { SystemVitals.GpuUtilization, Properties.Resources.Text_GPU_Utilization},
            { SystemVitals.GpuTemperature, Properties.Resources.Text_GPU_Temperature }
        };
        /// <summary>
        /// Colour list of the running effect, shared by the Complete handlers and the vitals
        /// updates; in SystemVitals mode the reading is the index, so a reading of 57 shows entry
        /// 57.
        /// </summary>
        private List<SolidColorBrush> ThisEffectColors { get; set; }
        /// <summary>
        /// Position in ThisEffectColors; UpdateAnimation resets it to 0 and each handler wraps it
        /// by the list's count.
        /// </summary>
        private int ColorArrayIndex;
        private double LightSpeed { get; set; }
        /// <summary>
        /// True means the next BlinkingComplete starts a lit phase, false a dark one.
        /// </summary>
        private bool isLighting;
        /// <summary>
        /// These are static, so every zone shares one GPU snapshot and one CPU snapshot. Each holds
        /// zero readings until a message of its type arrives.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
        #endregion properties


        #region Public Methods
        /// <summary>
        /// Checks or clears the first number item and mirrors the flag onto ZoneVisibility, which
        /// must be set whenever NumberMenuItem has items.
        /// </summary>
        public void SetNumberBtnChecked(bool isCheck)
        {
            if (NumberMenuItem == null || NumberMenuItem.Count == 0)
            {
                return;
            }

            NumberMenuItem[0].MenuChecked = isCheck;
            ZoneVisibility.MenuVisibility = isCheck;

        }

        /// <summary>
        /// Removing the running animations from the brush ends each cycle chain, because each
        /// handler re-arms the next cycle. This also stops the vitals updates for this zone.
        /// </summary>
        public void StopAnimation()
        {
            if (AnimationShuffle != null)
            {
                AnimationShuffle.Completed -= ShuffleComplete;
                AnimationShuffle.BeginTime = null;
            }
            if (AnimationBreathing != null)
            {
                AnimationBreathing.Completed -= BreathingComplete;
                AnimationBreathing.BeginTime = null;
            }
            if (AnimationBlinking != null)
            {
                AnimationBlinking.Completed -= BlinkingComplete;
                AnimationBlinking.BeginTime = null;
            }
            StopBrushAnimation();

            IXVEVO.Omen.Core.Common.Utilities.SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(CurrentZone);
        }

        /// <summary>
        /// data must be a non-null ZoneData, since cdata is dereferenced without a check; the three
        /// animated modes are handled after the switch.
        /// </summary>
        public void UpdateImageBtnBinding(object data)
        {
            if (ImageMenuItem == null || ImageMenuItem.Count == 0)
            {
                return;
            }
            // The previous effect's animations are removed first so it does not start another
            // cycle. Each new chain attaches to new animation objects.
            if (AnimationShuffle != null)
            {
                AnimationShuffle.Completed -= ShuffleComplete;
            }
            if (AnimationBreathing != null)
            {
                AnimationBreathing.Completed -= BreathingComplete;
            }
            if (AnimationBlinking != null)
            {
                AnimationBlinking.Completed -= BlinkingComplete;
            }
            StopBrushAnimation();

            var cdata = data as ZoneData;
            bool isAnimation = false;
            // The vitals item is hidden and this zone's vitals callback dismissed on every call;
            // only the SystemVitals case turns them back on.
            SystemVitalInfo.MenuVisibility = false;
            IXVEVO.Omen.Core.Common.Utilities.SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(CurrentZone);
            switch (cdata.LightingMode)
            {
                case TracerLightIngMode.StaticColor:
                    ImageMenuItem[0].MenuPolygonBrush = cdata.Brushs[0];
                    break;
                case TracerLightIngMode.Blinking:
                case TracerLightIngMode.Breathing:
                case TracerLightIngMode.ColorLoop:
                    isAnimation = true;
                    break;
                case TracerLightIngMode.OFF:
                    // Uses the same colour string as the shadow in BlinkingComplete's dark phase.
                    ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#FF424242");
                    break;
                case TracerLightIngMode.AudioPulse:
                    ImageMenuItem[0].MenuPolygonBrush = cdata.Brushs[0];
                    break;
                case TracerLightIngMode.SystemVitals:
                    {
                        SystemVitalsData = cdata.SysVitalData;
                        SystemVitalInfo.MenuVisibility = true;
                        ThisEffectColors = ColorTableHelper.Gradient2ColorTable;
                        if (SystemVitalsData.Preset == SystemVitalsPreset.Gradient1)
                        {
                            ThisEffectColors = ColorTableHelper.Gradient1ColorTable;
                        }
                        // Registers ReceiveMsg_PerformanceMonitor under this zone's key; that
                        // handler recolours the brush from the readings it receives.
                        IXVEVO.Omen.Core.Common.Utilities.SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(CurrentZone, ReceiveMsg_PerformanceMonitor);

                        break;
                    }

                default:
                    break;
            }

            if (isAnimation)
            {
                KeyboardLightingConsts.KbColorScheme scheme = cdata.AniModeInfo.Scheme;
                KeyboardLightingConsts.KbThemes theme = cdata.AniModeInfo.Theme;
                KeyboardLightingConsts.LedRunSpeed ledSpeed = cdata.AniModeInfo.LedSpeed;
                TracerLightIngMode tracerMode = cdata.LightingMode;

                // Colours come from the ZoneData brushes unless the scheme is Themes, where the
                // theme's table replaces them.
                ThisEffectColors = cdata.Brushs;
                if (scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    ThisEffectColors = ThemeColorTable[theme];
                }
                // The preview gets a brush converted from the first colour's string form rather
                // than that list entry, so the handlers' writes to its Color leave the colour list
                // alone.
                ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ThisEffectColors[0].ToString());

                UpdateAnimation(ImageMenuItem[0].MenuPolygonBrush, ledSpeed, tracerMode, ThisEffectColors);
            }
        }

        /// <summary>
        /// Checks the first item whose MenuData equals the enum name of mode; other items keep
        /// their MenuChecked value, and if none match, only CurrentSelectMode changes.
        /// </summary>
        public void SetSelectMode(MenuMode mode)
        {
            if (ModeMenuCollection == null || ModeMenuCollection.Count == 0)
            {
                return;
            }
            CurrentSelectMode = mode;

            foreach (var item in ModeMenuCollection)
            {
                if (item.MenuData.Equals(mode.ToString()) == true)
                {
                    item.MenuChecked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Uses ℃ for temperatures and % otherwise. The text keeps the full double while the index
        /// truncates: 57.9 displays as 57.9% and picks entry 57.
        /// </summary>
        public void UpdateSystemVitalsInfo(Dictionary<SystemVitals, double> systemDatas)
        {
            string result = systemDatas[SystemVitalsData.Mode].ToString();
            string info = string.Empty;
            if (SystemVitalsData.Mode == SystemVitals.CpuTemperature || SystemVitalsData.Mode == SystemVitals.GpuTemperature)
            {
                info = result + "℃";
            }
            else
            {
                info = result + "%";
            }
            SystemVitalInfo.MenuData = info;
            SystemVitalInfo.MenuName = SystemVitalsTextTable[SystemVitalsData.Mode] + ":";
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // ThisEffectColors is read when the dispatcher runs this action, not when it is
                // queued.
                ImageMenuItem[0].MenuPolygonBrush = ThisEffectColors[(int)systemDatas[SystemVitalsData.Mode]];
            }));
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// obj must be a PerseusRevMsg, as the cast throws otherwise. GPU_SIMPLE or CPU_SIMPLE
        /// refreshes the matching shared snapshot; other types change neither, but the label and
        /// colour still refresh from stored values.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)IXVEVO.Omen.Core.Common.Enums.PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                // Invoke blocks until the copy has run on the UI thread, so the switch below sees
                // the new snapshot.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    PerformanceMonitorData_Simple data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, data);
                }));
            }
            else if (message.FuncType == (int)IXVEVO.Omen.Core.Common.Enums.PerformanceMonitorRegisterType.CPU_SIMPLE)
            {

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    PerformanceMonitorData_Simple data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, data);
                }));
            }

            // percent also carries the temperature in the temperature modes; a Mode outside the
            // four cases leaves it 0.
            int percent = 0;
            string info = string.Empty;
            switch (SystemVitalsData.Mode)
            {
                case SystemVitals.CpuUtilization:
                    {
                        percent = _cpu_Perf_Data.UsageInt;
                        break;
                    }
                case SystemVitals.GpuUtilization:
                    {
                        percent = _gpu_Perf_Data.UsageInt;
                        break;
                    }
                case SystemVitals.CpuTemperature:
                    {
                        percent = _cpu_Perf_Data.TemperatureInt;
                        break;
                    }
                case SystemVitals.GpuTemperature:
                    {
                        percent = _gpu_Perf_Data.TemperatureInt;
                        break;
                    }
                default:
                    break;
            }

            // Negative readings are clamped, so -3 shows as 0 and picks the first colour.
            if (percent < 0)
            {
                percent = 0;
            }

            string result = percent.ToString();
            if (SystemVitalsData.Mode == SystemVitals.CpuTemperature || SystemVitalsData.Mode == SystemVitals.GpuTemperature)
            {
                info = result + "℃";
            }
            else
            {
                info = result + "%";
            }

            SystemVitalInfo.MenuData = info;
            SystemVitalInfo.MenuName = SystemVitalsTextTable[SystemVitalsData.Mode] + ":";

            var colors = ThisEffectColors;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // percent and the colour list are captured now. The action does nothing if the
                // zone's colour list has changed by the time the dispatcher runs it.
                if (colors != ThisEffectColors) { return; }
                ImageMenuItem[0].MenuPolygonBrush = colors[percent];
            }));
        }

        /// <summary>
        /// Stores the colours, resets the index, picks LightSpeed from speed and calls the effect's
        /// handler directly to run the first cycle; speeds other than High or Medium get the
        /// slowest value.
        /// </summary>
        private void UpdateAnimation(SolidColorBrush brush, KeyboardLightingConsts.LedRunSpeed speed, TracerLightIngMode effect, List<SolidColorBrush> colorArray)
        {
            ThisEffectColors = colorArray;
            ColorArrayIndex = 0;

            switch (effect)
            {
                case TracerLightIngMode.ColorLoop:
                    {
                        // A loop needs two colours to move between; with fewer, nothing starts and
                        // the brush keeps the colour set by the caller.
                        if (colorArray.Count <= 1)
                        {
                            return;
                        }
                        if (speed == KeyboardLightingConsts.LedRunSpeed.High) { LightSpeed = 1.5; }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium) { LightSpeed = 2.5; }
                        else { LightSpeed = 4; }
                        ShuffleComplete(this, null);
                        break;
                    }
                case TracerLightIngMode.Breathing:
                    {
                        // Breathing fades in and back out, so one colour lasts twice LightSpeed:
                        // 1.4 s at High.
                        if (speed == KeyboardLightingConsts.LedRunSpeed.High) { LightSpeed = 0.7; }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium) { LightSpeed = 1.4; }
                        else { LightSpeed = 2.8; }

                        BreathingComplete(this, null);
                        break;
                    }
                case TracerLightIngMode.Blinking:
                    {
                        if (speed == KeyboardLightingConsts.LedRunSpeed.High) { LightSpeed = 0.5; }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium) { LightSpeed = 1; }
                        else { LightSpeed = 2; }
                        // Starting false makes the first phase dark. With three colours: dark 0,
                        // lit 1, dark 1, lit 2, dark 2, lit 0.
                        isLighting = false;
                        BlinkingComplete(this, null);
                        break;
                    }
                default:
                    break;
            }
        }

        private void StopBrushAnimation()
        {
            if (ImageMenuItem == null || ImageMenuItem.Count == 0)
            {
                return;
            }
            var brush = ImageMenuItem[0].MenuPolygonBrush;
            // A frozen brush cannot be animated and BeginAnimation on it would throw; passing null
            // removes the property's animation.
            if (brush != null && !brush.IsFrozen)
            {
                brush.BeginAnimation(SolidColorBrush.ColorProperty, null);
                brush.BeginAnimation(Brush.OpacityProperty, null);
            }
        }

        /// <summary>
        /// Wraps the index first, because the previous call left it one past the colour shown; with
        /// three colours the order is 0, 1, 2, 0, each fading opacity 0 to 1 and back.
        /// </summary>
        private void BreathingComplete(object sender, EventArgs e)
        {
            ColorArrayIndex %= ThisEffectColors.Count;
            ImageMenuItem[0].MenuPolygonBrush.Color = ThisEffectColors[ColorArrayIndex].Color;
            ImageMenuItem[0].MenuDropShadowEffectColor = ImageMenuItem[0].MenuPolygonBrush.Color;

            AnimationBreathing = new DoubleAnimation(0.0, 1.0, TimeSpan.FromSeconds(LightSpeed));
            AnimationBreathing.AutoReverse = true;
            AnimationBreathing.Completed += BreathingComplete;
            ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(Brush.OpacityProperty, AnimationBreathing, HandoffBehavior.SnapshotAndReplace);

            ColorArrayIndex++;
        }

        /// <summary>
        /// Shows the current colour, advances with wrap-around, then animates to the next colour
        /// over LightSpeed; with three colours at Medium, 0 to 1, 1 to 2, 2 to 0 take 2.5 s each.
        /// </summary>
        private void ShuffleComplete(object sender, EventArgs e)
        {
            var now = ThisEffectColors[ColorArrayIndex].Color;
            ImageMenuItem[0].MenuPolygonBrush.Color = now;
            ImageMenuItem[0].MenuDropShadowEffectColor = now;
            ColorArrayIndex++;
            ColorArrayIndex %= ThisEffectColors.Count;

            Color next = ThisEffectColors[ColorArrayIndex].Color;

            AnimationShuffle = new ColorAnimation(now, next, TimeSpan.FromSeconds(LightSpeed));
            AnimationShuffle.Completed += ShuffleComplete;
            // Each animation sets both From and To, so replacing the previous one keeps the
            // colour shown continuous.
            ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(SolidColorBrush.ColorProperty, AnimationShuffle, HandoffBehavior.SnapshotAndReplace);

        }

        /// <summary>
        /// Alternates phases of twice LightSpeed: lit, fading opacity 0.8 to 1 and back with a
        /// shadow in the colour; dark, holding opacity 0 with a grey shadow. The index advances
        /// only after a dark phase; at High one colour takes 2 s.
        /// </summary>
        private void BlinkingComplete(object sender, EventArgs e)
        {
            ColorArrayIndex %= ThisEffectColors.Count;
            ImageMenuItem[0].MenuPolygonBrush.Color = ThisEffectColors[ColorArrayIndex].Color;
            if (isLighting == true)
            {
                ImageMenuItem[0].MenuDropShadowEffectColor = ImageMenuItem[0].MenuPolygonBrush.Color;
                AnimationBlinking = new DoubleAnimation(0.8, 1.0, TimeSpan.FromSeconds(LightSpeed));
            }
            else
            {
                ImageMenuItem[0].MenuDropShadowEffectColor = (Color)ColorConverter.ConvertFromString("#FF424242");
                AnimationBlinking = new DoubleAnimation(0.0, 0.0, TimeSpan.FromSeconds(LightSpeed));
                ColorArrayIndex++;
            }
            AnimationBlinking.AutoReverse = true;
            AnimationBlinking.Completed += BlinkingComplete;
            isLighting = !isLighting;
            ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(Brush.OpacityProperty, AnimationBlinking, HandoffBehavior.SnapshotAndReplace);
        }

        #endregion Private Methods
    }
}
