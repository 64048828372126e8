/*
 * Drives the preview of the lighting-zone menu items. A chosen theme and effect become a repeating
 * chain of WPF brush animations. For system vitals, the item instead takes its colour and label
 * from live CPU or GPU readings. StartAnimation resets state, builds the colour list and starts a
 * chain by calling its Completed handler directly; each handler paints a new brush, starts an
 * animation on it and subscribes itself to that animation's Completed event, so the chain runs
 * until StopAnimation detaches the handlers. Assigning MenuPolygonBrush derives
 * MenuDropShadowEffectColor, and the bar and CPU fan subclasses also rebuild
 * MenuDropShadowEffectBrush from it with their own alpha. Performance messages update two static
 * readings shared by all items, which each item turns into a label and an index into its gradient
 * table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using AnimationEffect = IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums.AnimationEffect;

namespace IXVEVO.Omen.OrisaLightingModule.ViewModels
{
    /// <summary>
    /// LightingZone function Item View Model
    /// </summary>
    public class LightingZoneItem : MenuItem
    {
        protected SolidColorBrush _menuPolygonBrush;
        /// <summary>
        /// Assigning a brush also sets MenuDropShadowEffectColor, so the shadow colour follows the
        /// fill; the subclasses override this to rebuild the shadow brush as well.
        /// </summary>
        public virtual SolidColorBrush MenuPolygonBrush
        {
            get
            {
                return _menuPolygonBrush;
            }
            set
            {
                SetProperty(ref _menuPolygonBrush, value);
                // The brush text (for a SolidColorBrush, an #AARRGGBB string) is parsed back to a
                // Color by the standard converter, and a null brush gives Transparent. Animations
                // started later on the brush change its colour without passing through here, so
                // this holds the colour at assignment.
                MenuDropShadowEffectColor = _menuPolygonBrush == null ? Colors.Transparent : (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(_menuPolygonBrush.ToString());
            }
        }

        #region MenuDropShadowEffect

        private Brush _aniBrush;
        public Brush AniBrush
        {
            get
            {
                return _aniBrush;
            }
            set
            {
                SetProperty(ref _aniBrush, value);

            }
        }

        /// <summary>
        /// Set in the MenuPolygonBrush setter; ColorCycle and the subclass setters read it to build
        /// shadow colours.
        /// </summary>
        private Color _menuDropShadowEffectColor;
        public Color MenuDropShadowEffectColor
        {
            get
            {
                return _menuDropShadowEffectColor;
            }
            set
            {
                SetProperty(ref _menuDropShadowEffectColor, value);
            }
        }

        /// <summary>
        /// May be null until ColorCycle or a subclass setter assigns it, which is why the breathing
        /// and blinking handlers reach it through ?. .
        /// </summary>
        private Brush _menuDropShadowEffectBrush;
        public Brush MenuDropShadowEffectBrush
        {
            get
            {
                return _menuDropShadowEffectBrush;
            }
            set
            {
                SetProperty(ref _menuDropShadowEffectBrush, value);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Settings of the running effect, read again at every step of a chain, so speed and
        /// system-vitals mode come from the latest StartAnimation call.
        /// </summary>
        private LightingAnimationData aniData;
        private List<Color> effectColors;
        /// <summary>
        /// Position in effectColors of the colour painted next; each handler advances it modulo the
        /// list count, e.g. with three colours 2 becomes 3 and wraps to 0.
        /// </summary>
        private int effectColorIndex;
        /// <summary>
        /// The latest animation of each chain, kept so StopAnimation can unsubscribe its Completed
        /// handler and end the loop.
        /// </summary>
        private DoubleAnimation breatingDa;
        private ColorAnimation colorCycleDa;
        private DoubleAnimation blinkingDa;
        /// <summary>
        /// Blinking phase: true means the next step shows the colour, false means it hides it.
        /// </summary>
        private bool blinkLightOn = true;
        /// <summary>
        /// Alpha byte for shadow colours; 255 here, lowered by each subclass constructor.
        /// </summary>
        protected byte shadowOpacity = 255;

        public virtual void StartAnimation(LightingAnimationData _aniData)
        {
            // Ends any running chain and drops a system-vitals subscription first, so a restart
            // leaves no earlier chain or callback active for this item.
            StopAnimation();
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(this);

            aniData = _aniData;
            effectColorIndex = 0;
            switch (aniData.Theme)
            {
                case CommonAnimationTheme.Galaxy:
                case CommonAnimationTheme.Volcano:
                case CommonAnimationTheme.Jungle:
                case CommonAnimationTheme.Ocean:
                case CommonAnimationTheme.Unicorn:
                    // Predefined themes reuse the shared colour table, while Custom builds a new
                    // list from the user's colours. For any other theme the list stays empty, and
                    // no colour-driven effect is started.
                    effectColors = LightingAniColorSpeedHelper.ThemeColorTable[aniData.Theme];
                    break;

                case CommonAnimationTheme.Custom:
                    //Customize Theme
                    effectColors = new List<Color>();
                    foreach (var item in aniData.CustomColors)
                    {
                        effectColors.Add(item.Color);
                    }

                    break;

                default:
                    effectColors = new List<Color>();
                    break;
            }

            AnimationEffect effect = (AnimationEffect)aniData.Effect;
            // Breathing, colour cycle and blinking index effectColors, so with no colours they are
            // not started and the item keeps whatever brush it had.
            if (effectColors.Count == 0 && (effect == AnimationEffect.Breathing || effect == AnimationEffect.ColorCycle || effect == AnimationEffect.Blinking))
            {
                return;
            }

            switch ((AnimationEffect)aniData.Effect)
            {
                case AnimationEffect.Breathing:
                    // Each chain is started by calling its Completed handler directly with null
                    // arguments; from then on the handler re-subscribes itself to every new
                    // animation.
                    BreatingDa_Completed(this, null);
                    break;
                case AnimationEffect.ColorCycle:
                    ColorCycleDa_Completed(this, null);
                    break;
                case AnimationEffect.Blinking:
                    // Resetting the phase makes blinking open with the colour shown.
                    blinkLightOn = true;
                    BlinkingDa_Completed(this, null);
                    break;
                case AnimationEffect.AudioPulse:
                    // Uses the first custom colour as a still fill, so CustomColors must hold at
                    // least one entry for this effect.
                    MenuPolygonBrush = aniData.CustomColors[0];
                    break;
                case AnimationEffect.SystemVitals:
                    MenuPolygonBrush = Brushes.Transparent;
                    // The gradient table is chosen before the callback is added, because both
                    // UpdateSystemVitalsInfo and ReceiveMsg_PerformanceMonitor index it.
                    gradientColors = aniData.SystemVitalsPresetMode == SystemVitalsPreset.Gradient1 ? CommonDataStructureHelper.SystemVitalsGradient1ColorTable : CommonDataStructureHelper.SystemVitalsGradient2ColorTable;
                    SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(this, ReceiveMsg_PerformanceMonitor);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One breathing step: a new brush in the current colour fades from 0 to 1 opacity and back
        /// (AutoReverse), and when that round trip ends the handler runs again with the next
        /// colour.
        /// </summary>
        private void BreatingDa_Completed(object sender, EventArgs e)
        {
            MenuPolygonBrush = new SolidColorBrush(effectColors[effectColorIndex]);

            breatingDa = new DoubleAnimation(
                0,
                1,
                TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(aniData.Speed)))
            {
                AutoReverse = true
            };

            breatingDa.Completed += BreatingDa_Completed;

            // The shadow gets its own animation with the same duration, so it fades in step with
            // the fill.
            DoubleAnimation aniDropShadow = new DoubleAnimation(
                0,
                1,
                TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(aniData.Speed)))
            {
                AutoReverse = true,
            };

            MenuPolygonBrush.BeginAnimation(
             Brush.OpacityProperty,
             breatingDa, HandoffBehavior.SnapshotAndReplace);
            MenuDropShadowEffectBrush?.BeginAnimation(
            Brush.OpacityProperty,
            aniDropShadow, HandoffBehavior.SnapshotAndReplace);

            // The index advances after the brush was painted, so with colours A and B the steps
            // show A, B, A, and so on.
            effectColorIndex++;
            effectColorIndex %= effectColors.Count;
        }
        /// <summary>
        /// One colour-cycle step: the fill jumps to the current colour, then animates toward the
        /// next over the cycle time, and the next step starts from the colour reached. Example with
        /// A, B, C at index 0: paint A, index becomes 1, animate A to B; the next step paints B and
        /// animates B to C.
        /// </summary>
        private void ColorCycleDa_Completed(object sender, EventArgs e)
        {
            Color nextcolor = effectColors[effectColorIndex];
            MenuPolygonBrush = new SolidColorBrush(nextcolor);

            //Set DropShadow Color
            Color targetColor = Color.FromArgb(shadowOpacity, MenuDropShadowEffectColor.R, MenuDropShadowEffectColor.G, MenuDropShadowEffectColor.B);
            // MenuDropShadowEffectColor was just derived from the new fill, so the shadow starts
            // at the fill colour with this item's shadowOpacity as alpha; this also replaces any
            // shadow brush a subclass setter built.
            MenuDropShadowEffectBrush = new SolidColorBrush(targetColor);

            effectColorIndex++;
            effectColorIndex %= effectColors.Count;
            colorCycleDa = new ColorAnimation(
                             MenuPolygonBrush.Color,
                             effectColors[effectColorIndex],
                             TimeSpan.FromSeconds(
                                 LightingAniColorSpeedHelper.GetColorCycleSpeed(
                                     aniData.Speed)));

            colorCycleDa.Completed += ColorCycleDa_Completed;

            // The shadow target keeps the same alpha as its start, so only its RGB changes during
            // the step.
            Color DropShadownextcolor = Color.FromArgb(shadowOpacity, effectColors[effectColorIndex].R, effectColors[effectColorIndex].G, effectColors[effectColorIndex].B);
            ColorAnimation colorCycleDaDropShadow = new ColorAnimation(
                             targetColor,
                             DropShadownextcolor,
                             TimeSpan.FromSeconds(
                                 LightingAniColorSpeedHelper.GetColorCycleSpeed(
                                     aniData.Speed)));

            MenuPolygonBrush.BeginAnimation(
            SolidColorBrush.ColorProperty,
            colorCycleDa, HandoffBehavior.Compose);

            // MenuDropShadowEffectBrush was assigned above in this step, so unlike the other
            // effects it needs no null check here.
            MenuDropShadowEffectBrush.BeginAnimation(
            SolidColorBrush.ColorProperty,
            colorCycleDaDropShadow, HandoffBehavior.Compose);

        }
        /// <summary>
        /// One blinking step, alternating an on phase (opacity 0.99 to 1, effectively fully shown)
        /// with an off phase (0 to 0, hidden), each lasting the blinking time. The index advances
        /// only in the off phase, after that phase's brush was built, so colours A and B give A on,
        /// A off, B on, B off, A on.
        /// </summary>
        private void BlinkingDa_Completed(object sender, EventArgs e)
        {
            MenuPolygonBrush = new SolidColorBrush(effectColors[effectColorIndex]);

            double opStart;
            double opEnd;

            if (blinkLightOn)
            {
                opStart = 0.99;
                opEnd = 1;
            }
            else
            {
                opStart = 0;
                opEnd = 0;
                effectColorIndex++;
                effectColorIndex %= effectColors.Count;
            }

            blinkingDa = new DoubleAnimation(
                    opStart,
                    opEnd,
                    TimeSpan.FromSeconds(
                        LightingAniColorSpeedHelper.GetBlinkingSpeed(
                            aniData.Speed)));

            blinkingDa.Completed += BlinkingDa_Completed;

            DoubleAnimation aniDropShadow = new DoubleAnimation(
                    opStart,
                    opEnd,
                    TimeSpan.FromSeconds(
                        LightingAniColorSpeedHelper.GetBlinkingSpeed(
                            aniData.Speed)));
            // The phase flips before the animation starts, so the run triggered by its Completed
            // event uses the other phase.
            blinkLightOn = !blinkLightOn;
            MenuPolygonBrush.BeginAnimation(
             Brush.OpacityProperty,
             blinkingDa, HandoffBehavior.SnapshotAndReplace);

            MenuDropShadowEffectBrush?.BeginAnimation(
            Brush.OpacityProperty,
            aniDropShadow, HandoffBehavior.SnapshotAndReplace);
        }

        /// <summary>
        /// Formats the reading for the current SystemVitalsMode with a degree or percent sign and
        /// recolours the fill. The dictionary must contain that mode, and the value cast to int
        /// (57.8 truncates to 57) must be a valid index into gradientColors, which is set only
        /// after StartAnimation chose the SystemVitals effect.
        /// </summary>
        public void UpdateSystemVitalsInfo(Dictionary<SystemVitals, double> systemDatas)
        {
            string updateMenuName = systemDatas[aniData.SystemVitalsMode].ToString();
            string percentageSymbol = string.Empty;
            if (aniData.SystemVitalsMode == SystemVitals.CPUTemperature ||
                               aniData.SystemVitalsMode == SystemVitals.GPUTemperature)
            {
                percentageSymbol = updateMenuName + "℃";
            }
            else
            {
                percentageSymbol = updateMenuName + "%";
            }

            MenuName = percentageSymbol;


            // The brush is assigned on the UI thread through the dispatcher, while MenuName is set
            // on the calling thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MenuPolygonBrush = gradientColors[(int)systemDatas[aniData.SystemVitalsMode]];
            }));

        }

        /// <summary>
        /// Unsubscribes the Completed handler of the latest animation of each chain, so the running
        /// animation plays out but no further step starts; the performance callback is removed
        /// separately in StartAnimation. It also clears the label written by the system-vitals
        /// handlers.
        /// </summary>
        public virtual void StopAnimation()
        {


            if (breatingDa != null)
            {
                breatingDa.Completed -= BreatingDa_Completed;
                breatingDa = null;
            }
            if (colorCycleDa != null)
            {
                colorCycleDa.Completed -= ColorCycleDa_Completed;
                colorCycleDa = null;
            }
            if (blinkingDa != null)
            {
                blinkingDa.Completed -= BlinkingDa_Completed;
                blinkingDa = null;
            }
            MenuName = string.Empty;
        }

        /// <summary>
        /// Static, so the latest CPU and GPU readings are shared by every item; a message for one
        /// device leaves the other reading as it was.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;
        private List<SolidColorBrush> gradientColors;
        /// <summary>
        /// Performance-monitor callback: a GPU or CPU message updates the matching static reading,
        /// then the item shows usage or temperature for its SystemVitalsMode. A message of any
        /// other FuncType still refreshes the label and colour from the stored readings.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;

            if (message.FuncType == (byte)Enums.PerformanceMonitorCommand.GPUCallback)
            {
                // Invoke waits for completion, so the static reading is updated on the UI thread
                // before the switch below reads it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var _pmf = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, _pmf);
                }));
            }
            else if (message.FuncType == (byte)Enums.PerformanceMonitorCommand.CPUCallback)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var _pmf = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, _pmf);
                }));
            }

            int percent = 0;
            string percentageSymbol = string.Empty;
            // Modes other than these four leave percent at 0.
            switch (aniData.SystemVitalsMode)
            {
                case SystemVitals.CpuUtilization:
                    percent = _cpu_Perf_Data.UsageInt;
                    break;
                case SystemVitals.GpuUtilization:
                    percent = _gpu_Perf_Data.UsageInt;
                    break;
                case SystemVitals.CPUTemperature:
                    percent = _cpu_Perf_Data.TemperatureInt;
                    break;
                case SystemVitals.GPUTemperature:
                    percent = _gpu_Perf_Data.TemperatureInt;
                    break;
            }

            // Negative readings are clamped to 0 because percent is used directly as an index into
            // gradientColors, so it must also stay below that table's count.
            if (percent < 0)
            {
                percent = 0;
            }
            string _percent = percent.ToString();
            if (aniData.SystemVitalsMode == SystemVitals.CPUTemperature ||
                               aniData.SystemVitalsMode == SystemVitals.GPUTemperature)
            {
                percentageSymbol = _percent + "℃";
            }
            else
            {
                percentageSymbol = _percent + "%";
            }

            MenuName = percentageSymbol;

            // Unlike the reading above, this is queued without waiting; the lambda captures
            // percent after clamping.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MenuPolygonBrush = gradientColors[percent];
            }));
        }

        #endregion
    }

    /// <summary>
    /// Bar zone: shadow alpha 38 and a fading gradient shadow rebuilt on every fill change.
    /// </summary>
    public class LightingZoneItemBar : LightingZoneItem
    {
        public LightingZoneItemBar()
        {
            shadowOpacity = 38;
        }
        public override SolidColorBrush MenuPolygonBrush
        {
            get
            {
                return base.MenuPolygonBrush;
            }
            set
            {
                base.MenuPolygonBrush = value;

                //DropShadowEffect Gradient Brush
                if (MenuDropShadowEffectColor == Colors.Transparent || MenuDropShadowEffectColor == Colors.Gray)
                {
                    // A Transparent or exactly Gray shadow colour produces an invisible shadow
                    // instead of a gradient.
                    MenuDropShadowEffectBrush = new SolidColorBrush(Colors.Transparent);

                }
                else
                {
                    // The gradient fades from alpha 38 to 12 in the shadow colour; a
                    // LinearGradientBrush with default points runs from the top-left to the
                    // bottom-right corner.
                    Color gradientStop1 = Color.FromArgb(38, MenuDropShadowEffectColor.R, MenuDropShadowEffectColor.G, MenuDropShadowEffectColor.B);
                    Color gradientStop2 = Color.FromArgb(12, MenuDropShadowEffectColor.R, MenuDropShadowEffectColor.G, MenuDropShadowEffectColor.B);

                    LinearGradientBrush viewConeGradient = new LinearGradientBrush();
                    viewConeGradient.GradientStops.Add(new GradientStop(gradientStop1, 0.0));
                    viewConeGradient.GradientStops.Add(new GradientStop(gradientStop2, 1.00));

                    MenuDropShadowEffectBrush = viewConeGradient;
                }
            }
        }
    }

    /// <summary>
    /// CPU fan zone: shadow alpha 76 and a solid shadow brush rebuilt on every fill change.
    /// </summary>
    public class LightingZoneItemCpuFan : LightingZoneItem
    {
        public LightingZoneItemCpuFan()
        {
            shadowOpacity = 76;
        }
        public override SolidColorBrush MenuPolygonBrush
        {
            get
            {
                return base.MenuPolygonBrush;
            }
            set
            {
                base.MenuPolygonBrush = value;

                //DropShadowEffect Brush
                if (MenuDropShadowEffectColor == Colors.Transparent || MenuDropShadowEffectColor == Colors.Gray)
                {
                    // As for the bar, a Transparent or exactly Gray shadow colour gives an
                    // invisible shadow.
                    MenuDropShadowEffectBrush = new SolidColorBrush(Colors.Transparent);

                }
                else
                {
                    // The shadow uses the fill's RGB with this item's shadowOpacity, 76, as alpha.
                    SolidColorBrush DropShadowBrush = new SolidColorBrush(Color.FromArgb(shadowOpacity, MenuDropShadowEffectColor.R, MenuDropShadowEffectColor.G, MenuDropShadowEffectColor.B));
                    MenuDropShadowEffectBrush = DropShadowBrush;
                }
            }
        }
    }
}
