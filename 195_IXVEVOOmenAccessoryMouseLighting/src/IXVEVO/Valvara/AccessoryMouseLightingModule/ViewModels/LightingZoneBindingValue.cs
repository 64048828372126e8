/*
 * Holds the state behind one zone of a mouse lighting preview: menu collections, the selected
 * mode, color tables and the WPF animations that drive the polygon brush of the first image menu
 * item. UpdateImageBtnBinding is the entry point. It detaches Completed handlers from earlier
 * animations and clears the brush's animations, then paints a static color or the current DPI
 * level's color, or starts a color-loop, breathing or blinking chain. Each chain re-arms itself:
 * its Completed handler sets the next color, builds a fresh animation, subscribes itself and
 * starts it again, so it runs until StopAnimation or another update detaches the handler. The last
 * data passed in is kept so ReRunAnimation can replay it, and DPIChangeCallBack recolors the brush
 * while DPI mode is selected.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Duration = System.Windows.Duration;
using IXVEVO.Omen.Core.Model.Device;
using System.Windows;
using System.Windows.Threading;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class LightingZoneBindingValue
    {
        public ObservableCollection<LightingMenuItem> NumberMenuItem { get; set; }
        public ObservableCollection<LightingZoneMenuItem> ImageMenuItem { get; set; }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }
        public AccessoryMouseLightingConsts.MouseMode CurrentSelectMode { get; set; }
        public AccessoryMouseLightingConsts.Zone CurrentZone { get; set; }
        public MenuItem ZoneVisibility { get; set; }
        public Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable { get; set; }
        public Dictionary<int, string> DPIColorTable { get; set; }
        public DoubleAnimation AnimationBreathing { get; set; }
        public DoubleAnimation AnimationBlinking { get; set; }
        public ColorAnimation AnimationShuffle { get; set; }
        /// <summary>
        /// Color strings of the running effect, read by all three Completed handlers;
        /// ColorArrayIndex below is the position of the next color in this list.
        /// </summary>
        private List<string> ThisEffectColors { get; set; }
        private int ColorArrayIndex;
        private double LightSpeed { get; set; }
        /// <summary>
        /// Blinking phase toggle: false means the next BlinkingComplete call runs the dark phase,
        /// true means the lit phase.
        /// </summary>
        private bool isLighting;
        /// <summary>
        /// Last argument given to UpdateImageBtnBinding, kept for ReRunAnimation; it stays null
        /// until an update arrives while ImageMenuItem has items.
        /// </summary>
        private object previousData { get; set; } = null;

        /// <summary>
        /// Only the zone is set here; callers fill the collections and tables through the public
        /// setters, and several methods return early while those collections are null or empty.
        /// </summary>
        public LightingZoneBindingValue(AccessoryMouseLightingConsts.Zone zone)
        {
            this.CurrentZone = zone;
        }
        /// <summary>
        /// Passes DPIChangeCallBack to MelrodexInfoHelper; DescribeDPIChangeEvent passes the same
        /// method group to DescribeMouseDataChange, so the two are used as a pair.
        /// </summary>
        public void SubscribeDPIChangeEvent()
        {
            MelrodexInfoHelper.SubScribeMouseDataChange(this.DPIChangeCallBack);
        }
        public void DescribeDPIChangeEvent()
        {
            MelrodexInfoHelper.DescribeMouseDataChange(this.DPIChangeCallBack);
        }
        /// <summary>
        /// Only the first number item is checked or unchecked, and ZoneVisibility must already be
        /// assigned once NumberMenuItem has items.
        /// </summary>
        public void SetNumberBtnChecked(bool isCheck)
        {
            if (NumberMenuItem == null || NumberMenuItem.Count == 0)
            {
                return;
            }
            ((MenuItem)this.NumberMenuItem[0]).MenuChecked = isCheck;
            //For Dpi Animation set Zone GUI visibility
            this.ZoneVisibility.MenuVisibility = isCheck;
        }
        /// <summary>
        /// Update Image Button Color & Animation
        /// </summary>
        /// <param name="data"></param>
        public void UpdateImageBtnBinding(object data)
        {
            if (ImageMenuItem == null || ImageMenuItem.Count == 0)
            {
                return;
            }
            // Stored before the mode checks, so ReRunAnimation replays Off, Static and DPI updates
            // as well as animations.
            this.previousData = data;
            //Release Event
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

            if (this.CurrentSelectMode == AccessoryMouseLightingConsts.MouseMode.Off ||
                this.CurrentSelectMode == AccessoryMouseLightingConsts.MouseMode.Static)
            {
                // In Off and Static modes the data is treated as a color string through ToString.
                this.ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(data.ToString());
            }
            else if (this.CurrentSelectMode == AccessoryMouseLightingConsts.MouseMode.DPI)
            {
                // DPI mode ignores the data and uses the device's current DPI level as the key
                // into AccessoryColorTableHelper.DPIColorTable.
                int DpiIndex = (int)MelrodexInfoHelper.DeviceInfo.DPILv;
                string DpiColor = AccessoryColorTableHelper.DPIColorTable[DpiIndex];
                this.ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(DpiColor);
            }
            else if (this.CurrentSelectMode == AccessoryMouseLightingConsts.MouseMode.Animation)
            {
                // Animation mode expects MouseAnimationModeData; its Effect value selects the
                // entry in EffectList that supplies the scheme, speed, effect and colors.
                MouseAnimationModeData ThisEffect = (MouseAnimationModeData)data;

                var effectIndex = ThisEffect.Effect;
                var animationEffect = ThisEffect.EffectList[effectIndex];
                switch (animationEffect.Scheme)
                {
                    case KeyboardLightingConsts.KbColorScheme.Themes:
                        {
                            // An unknown theme returns here with the old handlers already detached
                            // and the brush animations cleared, so no animation runs.
                            if (!ThemeColorTable.ContainsKey(animationEffect.Themes))
                                return;
                            ThisEffectColors = ThemeColorTable[animationEffect.Themes];
                            // The first theme color becomes the brush's starting color before the
                            // animation chain takes over.
                            ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ThemeColorTable[animationEffect.Themes][0].ToString());
                            break;
                        }
                    case KeyboardLightingConsts.KbColorScheme.Custom:
                        {
                            // The Custom scheme uses the effect entry's own ColorArray instead of
                            // a theme table.
                            ThisEffectColors = ThisEffect.EffectList[effectIndex].ColorArray;
                            ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ThisEffectColors[0].ToString());
                            break;
                        }
                }
                UpdateAnimation(this.ImageMenuItem[0].MenuPolygonBrush, animationEffect.Speed, animationEffect.Effect, ThisEffectColors);
            }
        }
        /// <summary>
        /// Replays the last update, for example after StopAnimation, as long as one has been
        /// recorded.
        /// </summary>
        public void ReRunAnimation()
        {
            if(this.previousData != null)
            {
                this.UpdateImageBtnBinding(this.previousData);
            }
        }
        public void StopAnimation()
        {
            // Removing the running animations from the brush stops the self-rearming chain.
            if (AnimationShuffle != null)
            {
                AnimationShuffle.Completed -= ShuffleComplete;
                // A null BeginTime also keeps this animation object from starting if it is applied
                // again.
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
        }

        /// <summary>
        /// The argument is ignored; the DPI level is read again from MelrodexInfoHelper, and the
        /// brush changes only while DPI mode is selected.
        /// </summary>
        public void DPIChangeCallBack(object args)
        {
            //Whether to Refresh UI
            if (CurrentSelectMode == AccessoryMouseLightingConsts.MouseMode.DPI)
            {
                int DpiIndex = (int)MelrodexInfoHelper.DeviceInfo.DPILv;
                string DpiColor = AccessoryColorTableHelper.DPIColorTable[DpiIndex];
                this.ImageMenuItem[0].MenuPolygonBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(DpiColor);
            }
        }
        #region Private
        /// <summary>
        /// LightSpeed is the duration in seconds of each animation the chain builds; the index is
        /// reset here so every effect starts at the first color.
        /// </summary>
        private void UpdateAnimation(SolidColorBrush brush, KeyboardLightingConsts.LedRunSpeed speed,
            AccessoryMouseLightingConsts.MouseLightingEffect effect, List<string> colorArray)
        {
            //Color Settings
            this.ThisEffectColors = colorArray;
            this.ColorArrayIndex = 0;
            switch (effect)
            {
                case AccessoryMouseLightingConsts.MouseLightingEffect.ColorLoop:
                    {
                        // A color loop with fewer than two colors has nothing to cycle through, so
                        // the brush keeps the color the caller set.
                        if (colorArray.Count <= 1)
                            return;
                        if (speed == KeyboardLightingConsts.LedRunSpeed.Fast)
                        {
                            LightSpeed = 1.5;
                        }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium)
                        {
                            LightSpeed = 2.5;
                        }
                        else
                        {
                            LightSpeed = 4.0;
                        }
                        // Calling the Completed handler directly with null args starts the chain;
                        // after that the animation's own Completed events keep it going.
                        ShuffleComplete(this, null);
                        break;
                    }
                case AccessoryMouseLightingConsts.MouseLightingEffect.Breathing:
                    {
                        // Breathing fades opacity from 0 to 1 and back through AutoReverse, so one
                        // color lasts twice LightSpeed: Fast gives 2 × 1.3 = 2.6 seconds per
                        // color.
                        if (speed == KeyboardLightingConsts.LedRunSpeed.Fast)
                        {
                            LightSpeed = 1.3;
                        }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium)
                        {
                            LightSpeed = 2.5;
                        }
                        else
                        {
                            LightSpeed = 4.3;
                        }
                        BreathingComplete(this, null);
                        break;
                    }
                case AccessoryMouseLightingConsts.MouseLightingEffect.Blinking:
                    {
                        // Blinking also uses AutoReverse, so each lit or dark phase lasts twice
                        // LightSpeed: Fast gives 0.25 seconds per phase.
                        if (speed == KeyboardLightingConsts.LedRunSpeed.Fast)
                        {
                            LightSpeed = 0.125;
                        }
                        else if (speed == KeyboardLightingConsts.LedRunSpeed.Medium)
                        {
                            LightSpeed = 0.25;
                        }
                        else
                        {
                            LightSpeed = 0.325;
                        }
                        // Starting in the dark phase means the first call advances the index
                        // before any color is lit.
                        this.isLighting = false;
                        BlinkingComplete(this, null);
                        break;
                    }
            }

        }
        /// <summary>
        /// Passing null to BeginAnimation removes any animation from that property; frozen brushes
        /// are skipped because they cannot be animated.
        /// </summary>
        private void StopBrushAnimation()
        {
            if (ImageMenuItem == null || ImageMenuItem.Count == 0)
            {
                return;
            }
            var brush = this.ImageMenuItem[0].MenuPolygonBrush;
            if (brush != null && !brush.IsFrozen)
            {
                brush.BeginAnimation(SolidColorBrush.ColorProperty, null);
                brush.BeginAnimation(SolidColorBrush.OpacityProperty, null);
            }
        }
        //Animation Callback
        private void BreathingComplete(object sender, EventArgs e)
        {
            // The index wraps before use: with three colors, index 3 becomes 0, so the cycle
            // repeats.
            this.ColorArrayIndex %= this.ThisEffectColors.Count;
            // Only opacity is animated here, so the base color set on this line holds for the
            // whole fade.
            this.ImageMenuItem[0].MenuPolygonBrush.Color = (Color)ColorConverter.ConvertFromString(this.ThisEffectColors[this.ColorArrayIndex]);
            this.ImageMenuItem[0].MenuDropShadowEffectColor = this.ImageMenuItem[0].MenuPolygonBrush.Color;
            AnimationBreathing = new DoubleAnimation(0.0, 1.0, System.TimeSpan.FromSeconds(LightSpeed));
            AnimationBreathing.AutoReverse = true;
            AnimationBreathing.Completed += this.BreathingComplete;
            // SnapshotAndReplace takes the current opacity as the new starting point and replaces
            // any running opacity animation.
            this.ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(SolidColorBrush.OpacityProperty, AnimationBreathing, HandoffBehavior.SnapshotAndReplace);
            // Advanced after the animation starts, so the next Completed event shows the following
            // color.
            this.ColorArrayIndex++;
        }
        private void ShuffleComplete(object sender, EventArgs e)
        {
            // Animates from the current color to the next one: with colors A, B, C and index 2, it
            // goes from C, the index becomes 3 % 3 = 0, and it ends at A.
            Color fromMenuPolygonBrushColor = (Color)ColorConverter.ConvertFromString(this.ThisEffectColors[this.ColorArrayIndex].ToString());
            this.ImageMenuItem[0].MenuPolygonBrush.Color = fromMenuPolygonBrushColor;
            this.ImageMenuItem[0].MenuDropShadowEffectColor = fromMenuPolygonBrushColor;
            this.ColorArrayIndex++;
            this.ColorArrayIndex %= this.ThisEffectColors.Count;
            Color toMenuPolygonBrushColor = (Color)ColorConverter.ConvertFromString(this.ThisEffectColors[this.ColorArrayIndex].ToString());
            AnimationShuffle = new ColorAnimation(fromMenuPolygonBrushColor, toMenuPolygonBrushColor, System.TimeSpan.FromSeconds(LightSpeed));
            AnimationShuffle.Completed += this.ShuffleComplete;
            // Compose hands over from any color animation still on the brush instead of cutting it
            // off.
            this.ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(SolidColorBrush.ColorProperty, AnimationShuffle, HandoffBehavior.Compose);
        }
        /// <summary>
        /// Each call runs one phase and flips isLighting. Dark phases hold opacity at 0, give the
        /// shadow a fixed dark gray and advance the index. Lit phases animate opacity between 0.8
        /// and 1.0 in the current color. With colors A, B the sequence is dark A, lit B, dark B,
        /// lit A, dark A.
        /// </summary>
        private void BlinkingComplete(object sender, EventArgs e)
        {
            this.ColorArrayIndex %= this.ThisEffectColors.Count;
            this.ImageMenuItem[0].MenuPolygonBrush.Color = (Color)ColorConverter.ConvertFromString(ThisEffectColors[ColorArrayIndex]);
            if (isLighting == true)
            {
                this.ImageMenuItem[0].MenuDropShadowEffectColor = this.ImageMenuItem[0].MenuPolygonBrush.Color;
                AnimationBlinking = new DoubleAnimation(0.8, 1.0, System.TimeSpan.FromSeconds(LightSpeed));
            }
            else
            {
                this.ImageMenuItem[0].MenuDropShadowEffectColor = (Color)ColorConverter.ConvertFromString("#FF424242");
                AnimationBlinking = new DoubleAnimation(0.0, 0.0, System.TimeSpan.FromSeconds(LightSpeed));
                this.ColorArrayIndex++;
            }
            AnimationBlinking.AutoReverse = true;
            AnimationBlinking.Completed += this.BlinkingComplete;
            isLighting = !isLighting;
            this.ImageMenuItem[0].MenuPolygonBrush.BeginAnimation(SolidColorBrush.OpacityProperty, AnimationBlinking, HandoffBehavior.SnapshotAndReplace);
        }

        /// <summary>
        /// The mode's numeric value is used as its index in ModeMenuCollection, so that collection
        /// must be ordered like the enum; with an empty collection the mode is not stored at all.
        /// </summary>
        public void SetSelectMode(AccessoryMouseLightingConsts.MouseMode mode)
        {
            if (ModeMenuCollection == null || ModeMenuCollection.Count == 0)
            {
                return;
            }
            this.CurrentSelectMode = mode;
            ModeMenuCollection[(int)mode].MenuChecked = true;
        }

        #endregion
    }
}
