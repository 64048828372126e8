/*
 * Backs the animation settings panel, with one combo box for the effect and another for the random
 * color interval. Each selection parses the item's MenuData back into its enum. It then publishes
 * an Animation mode AccessoryMonitorLightingInfo through AccessoryMonitorLightingEvents, carrying
 * both the current speed and the current effect. On navigation in, the incoming AnimationInfo is
 * applied on the UI dispatcher and the matching combo items are selected. Combo widths are derived
 * from the longest item label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

using Application = System.Windows.Application;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    /// <summary>
    /// Animation Lighting Control ViewModel
    /// </summary>
    public class AnimationLightingControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Both builders are virtual and called from the constructor, so a derived override runs
        /// before the derived class's own constructor body. Each builder also overwrites
        /// _comboboxActualWidth.
        /// </summary>
        public AnimationLightingControlViewModel()
        {
            EffectComboBox = GetEffectComboBox();
            RandomSpeedComboBox = GetRandomSpeedComboBox();
        }
        protected Dictionary<AnimationEffect, AnimationSpeed> _defaultAnimationData;
        /// <summary>
        /// Returns _defaultAnimationData unchanged; the property is virtual so derived classes can
        /// supply their own data.
        /// </summary>
        public virtual Dictionary<AnimationEffect, AnimationSpeed> DefaultAnimationData =>
        _defaultAnimationData;

        #region property(get/set)
        protected AnimationEffect _effect;
        /// <summary>
        /// Stays at Medium until a speed is picked or received through navigation.
        /// </summary>
        private AnimationSpeed _speed = AnimationSpeed.Medium;

        /// <summary>
        /// EffectChange sets this to true only for RandomColor.
        /// </summary>
        private bool _speedVisible = false;

        public AnimationSpeed Speed
        {
            get => _speed;
            set => SetProperty(ref _speed, value);
        }

        public bool SpeedVisible
        {
            get => _speedVisible;
            set => SetProperty(ref _speedVisible, value);
        }

        private DelegateCommand _speedValueChangedCommand;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DelegateCommand SpeedValueChangedCommand =>
            _speedValueChangedCommand ?? (_speedValueChangedCommand = new DelegateCommand(SpeedValueChanged));

        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private DelegateCommand<ComboBoxMenuItem> _speedSelectedChangeCommand;

        /// <summary>
        /// effect
        /// </summary>
        private IMenuItem _effectComboBox;

        public IMenuItem EffectComboBox
        {
            get => _effectComboBox;
            set => SetProperty(ref _effectComboBox, value);
        }

        /// <summary>
        /// The first read happens inside GetEffectComboBox during construction, which binds the
        /// command to EffectChange.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand =>
            _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange));

        public DelegateCommand<ComboBoxMenuItem> SpeedSelectedChangeCommand =>
       _speedSelectedChangeCommand ?? (_speedSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(RandomColorSpeedChange));

        /// <summary>
        /// speed
        /// </summary>
        private IMenuItem _randomSpeedComboBox;

        public IMenuItem RandomSpeedComboBox
        {
            get => _randomSpeedComboBox;
            set => SetProperty(ref _randomSpeedComboBox, value);
        }

        /// <summary>
        /// Starts at 208, but CountingMaxLengthOfCombo overwrites it before each builder reads it.
        /// </summary>
        protected int _comboboxActualWidth = 208;

        private string _descriptionText = string.Empty;

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Expects an AnimationInfo under the key LightingData. Any other value arrives as null and
        /// fails later inside the dispatched callback.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            ReceivedLightingInfo(navigationContext.Parameters["LightingData"] as AnimationInfo);
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        #endregion

        /// <summary>
        /// Offers RandomColor and Fade, storing the enum member name in MenuData. With a floor of
        /// 19, labels of 19 characters or fewer give 19 × 11 = 209, and a 25-character label gives
        /// 275.
        /// </summary>
        protected virtual IMenuItem GetEffectComboBox()
        {
            ComboBoxMenuItem comboBox = new ComboBoxMenuItem
            {
                MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["TurbulenceComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem(){MenuName = Resources.Text_RandomColor,MenuData = nameof(AnimationEffect.RandomColor)},
                    new MenuItem(){MenuName = Resources.Text_Fade,MenuData = nameof(AnimationEffect.Fade)},
                },
            };
             int maxStrLength = 19; CountingMaxLengthOfCombo(comboBox, maxStrLength);
            comboBox.MenuWidth = _comboboxActualWidth;

            return comboBox;
        }



        /// <summary>
        /// Offers ten intervals from 5 seconds to 60 minutes, with MenuData holding the enum member
        /// name. With a floor of 5, short labels give a width of 55, and a 12-character label gives
        /// 132.
        /// </summary>
        protected virtual IMenuItem GetRandomSpeedComboBox()
        {
            ComboBoxMenuItem comboBox = new ComboBoxMenuItem()
            {
                MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["TurbulenceComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = SpeedSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumSecond,"5"),MenuData = nameof(AnimationSpeed.Seconds_5)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumSecond,"10"),MenuData = nameof(AnimationSpeed.Seconds_10)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumSecond,"30"),MenuData = nameof(AnimationSpeed.Seconds_30)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumSecond,"45"),MenuData = nameof(AnimationSpeed.Seconds_45)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"1"),MenuData = nameof(AnimationSpeed.Minutes_1)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"5"),MenuData = nameof(AnimationSpeed.Minutes_5)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"10"),MenuData = nameof(AnimationSpeed.Minutes_10)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"20"),MenuData = nameof(AnimationSpeed.Minutes_20)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"30"),MenuData = nameof(AnimationSpeed.Minutes_30)},
                    new MenuItem(){MenuName = string.Format(Resources.Text_NumMinute,"60"),MenuData = nameof(AnimationSpeed.Hours_1)},
                },
            };
            int maxStrLength = 5; CountingMaxLengthOfCombo(comboBox, maxStrLength);
            comboBox.MenuWidth = _comboboxActualWidth;

            return comboBox;
        }

        /// <summary>
        /// Finds the longest label, never going below maxStrLength, and stores that length times
        /// 11. The result goes into a shared field, so each builder must read it before the next
        /// combo is built.
        /// </summary>
        protected void CountingMaxLengthOfCombo(ComboBoxMenuItem comboObj, int maxStrLength = 19)
        {
            foreach (IMenuItem item in comboObj.MenuItemsSource)
            {
                int itemLength = item.MenuName.Length;
                if (itemLength > maxStrLength)
                {
                    maxStrLength = itemLength;
                }
            }
            _comboboxActualWidth = maxStrLength * 11;
        }


        /// <summary>
        /// Throws if nothing is selected or if MenuData is not an AnimationSpeed member name.
        /// Otherwise it republishes with the current effect.
        /// </summary>
        protected virtual void RandomColorSpeedChange(ComboBoxMenuItem obj)
        {
            Speed = (AnimationSpeed)System.Enum.Parse(typeof(AnimationSpeed), obj.MenuSelectedItem.MenuData);
            SpeedValueChanged();
        }
        /// <summary>
        /// Only RandomColor shows the speed combo. The description and the published info update on
        /// every effect change.
        /// </summary>
        protected virtual void EffectChange(ComboBoxMenuItem obj)
        {
            _effect = (AnimationEffect)System.Enum.Parse(typeof(AnimationEffect), obj.MenuSelectedItem.MenuData);
            if (_effect == AnimationEffect.RandomColor)
            {
                SpeedVisible = true;
            }
            else
            {
                SpeedVisible = false;
            }
            UpdateDescriptionText();
            PublishAnimationInfo(Speed, _effect);
        }

        /// <summary>
        /// ScreenGlow has a description here even though the effect combo does not offer it. Any
        /// other effect leaves the text as it was.
        /// </summary>
        protected void UpdateDescriptionText()
        {
            switch (_effect)
            {
                case AnimationEffect.RandomColor:
                    DescriptionText = Resources.Text_ShuffleDescription;
                    break;
                case AnimationEffect.Fade:
                    DescriptionText = Resources.Text_FadeDescription;
                    break;
                case AnimationEffect.ScreenGlow:
                    DescriptionText = Resources.Text_ScreenGlowDescription;
                    break;
            }
        }
        protected virtual void SpeedValueChanged()
        {
            PublishAnimationInfo(Speed, _effect);
        }

        /// <summary>
        /// Builds a fresh AnimationInfo on each call and publishes it with LightingControl as the
        /// broadcaster.
        /// </summary>
        protected void PublishAnimationInfo(AnimationSpeed speed, AnimationEffect effect)
        {
            AnimationInfo aniData = new AnimationInfo()
            {
                Speed = speed,
                Effect = effect,
            };

            AccessoryMonitorLightingInfo lightingData = new AccessoryMonitorLightingInfo()
            {
                Mode = LightingMode.Animation,
                Data = aniData,
                Broadcaster = Broadcaster.LightingControl
            };
            AccessoryMonitorLightingEvents.Instance.Publish(lightingData);
        }

        /// <summary>
        /// Queued with BeginInvoke, so the state and selection changes run on the UI thread after
        /// this call returns. The effect combo is always synced. The speed combo is synced only
        /// when the speed's underlying value is above 6; other speeds keep whatever item is shown.
        /// </summary>
        protected virtual void ReceivedLightingInfo(AnimationInfo info)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                _effect = info.Effect;
                Speed = info.Speed;
                ChangeComboBox(_effect);
                if ((int)Speed>6)
                {
                    ChangeComboBox(Speed);
                }
            }));

        }


        /// <summary>
        /// Selects the item whose MenuData equals the effect's enum name. If no item matches, the
        /// selection is left unchanged.
        /// </summary>
        private void ChangeComboBox(AnimationEffect effect)
        {
            ComboBoxMenuItem effectComboBoxMenuItem = (ComboBoxMenuItem)EffectComboBox;
            var selectSpeedMenu = effectComboBoxMenuItem.MenuItemsSource.Where(i => i.MenuData == effect.ToString()).FirstOrDefault();
            if (selectSpeedMenu != null)
            {
                effectComboBoxMenuItem.MenuSelectedItem = selectSpeedMenu;
            }
        }

        /// <summary>
        /// Works like the effect overload, but matches speed member names in the interval combo.
        /// </summary>
        protected void ChangeComboBox(AnimationSpeed aniSpeed)
        {
            ComboBoxMenuItem speedComboBoxMenuItem = (ComboBoxMenuItem)RandomSpeedComboBox;
            var selectSpeedMenu = speedComboBoxMenuItem.MenuItemsSource.Where(i => i.MenuData == aniSpeed.ToString()).FirstOrDefault();
            if (selectSpeedMenu != null)
            {
                speedComboBoxMenuItem.MenuSelectedItem = selectSpeedMenu;
            }
        }
    }
}
