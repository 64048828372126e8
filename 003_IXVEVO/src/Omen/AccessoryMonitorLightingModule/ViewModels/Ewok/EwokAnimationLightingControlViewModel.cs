/*
 * Runs the animation controls for the Ewok monitor: an effect combo box with Fade, Breathing and
 * Random Color, speed handling, and flags that show or hide effect-specific controls. A per-effect
 * speed memory in animationData covers only Breathing and Random Color; it is reset to the
 * defaults on each navigation, updated on user speed changes and incoming lighting info, and read
 * back when the effect changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using UIResources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;
using HP1 = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Ewok
{
    public class EwokAnimationLightingControlViewModel : AnimationLightingControlViewModel
    {
        private bool _randomColorVisible;
        private bool _BreathingVisible;
        /// <summary>
        /// Built once, on first read, into the inherited backing field; only Breathing and Random
        /// Color get defaults, both Medium.
        /// </summary>
        public override Dictionary<AnimationEffect, AnimationSpeed> DefaultAnimationData
        {
            get
            {
                if (_defaultAnimationData == null)
                {
                    _defaultAnimationData = new Dictionary<AnimationEffect, AnimationSpeed>()
                    {
                        { AnimationEffect.Breathing, AnimationSpeed.Medium },
                        { AnimationEffect.RandomColor, AnimationSpeed.Medium },
                    };
                }

                return _defaultAnimationData;
            }
        }

        public bool RandomColorVisible
        {
            get { return _randomColorVisible; }
            set { SetProperty(ref _randomColorVisible, value); }
        }
        public bool BreathingVisible
        {
            get{ return _BreathingVisible; }
            set{ SetProperty(ref _BreathingVisible, value);}
        }
        protected override IMenuItem GetEffectComboBox()
        {
            var item = new ComboBoxMenuItem
            {
                MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["TurbulenceComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem
                    {
                        MenuName = UIResources.Text_ColorCycle,
                        MenuData = AnimationEffect.Fade.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = UIResources.Text_Breathing,
                        MenuData = AnimationEffect.Breathing.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties.Resources.Text_RandomColor,
                        MenuData = AnimationEffect.RandomColor.ToString()
                    },
                }
            };
            // Width measurement has to run before _comboboxActualWidth is read on the next line.
            CountingMaxLengthOfCombo(item, 19);
            item.MenuWidth = _comboboxActualWidth;
            return item;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Keys are copied with ToList so the loop can overwrite values without disturbing
            // enumeration of the live key collection.
            foreach (var effect in animationData.Keys.ToList())
            {
                if (DefaultAnimationData.ContainsKey(effect))
                {
                    animationData[effect] = DefaultAnimationData[effect];
                }
            }

            base.OnNavigatedTo(navigationContext);
        }

        protected override void EffectChange(ComboBoxMenuItem obj)
        {
            // Enum.Parse throws if MenuData is not an AnimationEffect name; the combo items above
            // use only valid names.
            _effect = (AnimationEffect)Enum.Parse(typeof(AnimationEffect), obj.MenuSelectedItem.MenuData);
            switch (_effect)
            {
                // Random Color shows speed and its own controls, Fade hides speed and both extra
                // panels, Breathing shows speed and its own controls.
                case AnimationEffect.RandomColor:
                    SpeedVisible = true;
                    RandomColorVisible = true;
                    BreathingVisible = false;
                    break;
                case AnimationEffect.Fade:
                    SpeedVisible = false;
                    RandomColorVisible = false;
                    BreathingVisible = false;
                    break;
                case AnimationEffect.Breathing:
                    SpeedVisible = true;
                    RandomColorVisible = false;
                    BreathingVisible = true;
                    break;
            }

            // Fade has no entry, so Speed keeps whatever value the previous effect left, and that
            // value is what gets published.
            if (animationData.ContainsKey(_effect))
            {
                Speed = animationData[_effect];
                if((int)Speed > 6)
                {
                    ChangeComboBox(Speed);
                }
            }
            // Publishes even for Fade, so every effect switch sends the current speed and effect.
            PublishAnimationInfo(Speed, _effect);
        }

        protected override void SpeedValueChanged()
        {
            if (animationData.ContainsKey(_effect))
            {
                // Stores the new speed for the current effect before the base handles the change;
                // speed changes while Fade is selected are not stored.
                animationData[_effect] = Speed;
            }
            base.SpeedValueChanged();
        }


        protected override void ReceivedLightingInfo(AnimationInfo info)
        {
            // Incoming info updates the memory only for effects already tracked, so a Fade report
            // changes nothing here before the base handles it.
            if (animationData.ContainsKey(info.Effect))
            {
                animationData[info.Effect] = info.Speed;
            }

            base.ReceivedLightingInfo(info);
        }

        public EwokAnimationLightingControlViewModel()
        {
            
        }
        /// <summary>
        /// Declared after the constructor, but field initializers run before any constructor body,
        /// so the dictionary exists from the start. Example: choose Breathing, set a new speed,
        /// switch to Random Color and back; EffectChange reads the stored value and Speed returns
        /// to that new speed.
        /// </summary>
        protected Dictionary<AnimationEffect, AnimationSpeed> animationData = new Dictionary<AnimationEffect, AnimationSpeed>()
        {
            { AnimationEffect.Breathing, AnimationSpeed.Medium },
            { AnimationEffect.RandomColor, AnimationSpeed.Medium },
        };
    }
}
