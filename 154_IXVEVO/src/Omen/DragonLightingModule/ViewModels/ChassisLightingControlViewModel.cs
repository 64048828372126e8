/*
 * Hosts the shared lighting controls. It swaps in the settings control for each mode, keeps one
 * brightness per mode plus a duration, and reports both to the lighting model and, through event
 * singletons, to other view models. Saved data published as ChassisLightingDefaultData sets the
 * model's mode, rebuilds the brightness map, maps the stored duration and then replays the mode
 * click. Mode events choose the control and decide which of the brightness and duration controls
 * show. The brightness map exists only after saved data arrives, so mode or brightness changes
 * before that would hit a null dictionary.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    /// <summary>
    /// ChassisLightingControlViewModel
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ChassisLightingControlViewModel : BindableBase, IViewModelBase
    {
        private IMenuItem moduleHeader;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private string _modeMenuLabel;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private IChassisLightingModel _lightingModel;
        /// <summary>
        /// Settings control per mode, taken once from the model. A mode missing from this map makes
        /// ModeButtonClick throw KeyNotFoundException.
        /// </summary>
        private Dictionary<ChassisModeSetting, UIElement> chassisLightingSettingControlList;
        /// <summary>
        /// Brightness remembered per mode, keyed by StaticColor and ColorLoop. It is created only
        /// in RefreshLastSetting.
        /// </summary>
        private Dictionary<ChassisModeSetting, BrightnessSetting> chassisLightingBrightnessSettingList;
        private UIElement _chassisLightingSettingControl;
        private BrightnessSetting _brightness;
        private string _brightnessMenuLabel;
        private string _dimMenuLabel;
        private string _brightMenuLabel;
        private bool _brightnessControlVisibility;
        private DurationSetting _durations;
        private bool _durationControlVisibility;
        private string _durationMenuLabel;
        private string _shortMenuLabel;
        private string _mediumMenuLabel;
        private string _longMenuLabel;
        private string _backgroundImage;

        /// <summary>
        ///  ChassisLightingControlViewModel Constructor
        /// </summary>
        public ChassisLightingControlViewModel(IChassisLightingModel lightingModel)
        {
            // Labels, the mode menu and the control map come from the model before the
            // subscriptions below, whose handlers use ModeMenuCollection and the control map.
            _lightingModel = lightingModel;
            BackgroundImage = _lightingModel.BackgroundImage;
            ModeMenuLabel = _lightingModel.GetModeMenuLabel();
            ModeMenuCollection = _lightingModel.GetModeMenuCollection();
            BrightnessMenuLabel = _lightingModel.GetBrightnessMenuLabel();
            BrightMenuLabel = _lightingModel.GetBrightMenuLabel();
            DimMenuLabel = _lightingModel.GetDimMenuLabel();
            DurationMenuLabel = _lightingModel.GetDurationMenuLabel();
            ShortMenuLabel = _lightingModel.GetShortMenuLabel();
            MediumMenuLabel = _lightingModel.GetMediumMenuLabel();
            LongMenuLabel = _lightingModel.GetLongMenuLabel();
            chassisLightingSettingControlList = _lightingModel.GetChassisLightingSettingControlList();

            ChassisLightingEvents<ChassisModeSetting>.Instance.Subscribe(ModeButtonClick);
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
            ChassisLightingHelper.InitialColorSettings();
        }

        private void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // The stored integer mode is cast to the enum and set on the model first, because the
            // Brightness setter keys its map by the model's current mode.
            _lightingModel.CurrentChassisModeSetting = (ChassisModeSetting)obj.Mode;
            // A new map is built each time, so brightness held from earlier data is dropped.
            chassisLightingBrightnessSettingList = new Dictionary<ChassisModeSetting, BrightnessSetting>();
            chassisLightingBrightnessSettingList.Add(ChassisModeSetting.StaticColor, ConvertBrightnessFromInt(obj.BrightnessStaticColorMode));
            chassisLightingBrightnessSettingList.Add(ChassisModeSetting.ColorLoop, ConvertBrightnessFromInt(obj.BrightnessColorLoopMode));

            // Stored duration values 1, 3 and 6 map to Short, Medium and Long; any other value
            // leaves Duration as it is and publishes nothing. Each assignment publishes a
            // DurationSetting event, which ChassisColorLoopControlViewModel stores and resends
            // with the loop.
            switch (obj.Duration)
            {
                case 1:
                    Duration = DurationSetting.Short;
                    break;

                case 3:
                    Duration = DurationSetting.Medium;
                    break;

                case 6:
                    Duration = DurationSetting.Long;
                    break;
            }

            // Checks the first menu item whose MenuData matches the mode's enum name. Other items
            // are not unchecked here.
            foreach (var dataMenuItem in ModeMenuCollection)
            {
                if (dataMenuItem.MenuData == _lightingModel.CurrentChassisModeSetting.ToString())
                {
                    dataMenuItem.MenuChecked = true;
                    break;
                }
            }

            // Replays the mode click so the control, the visible sub-controls and the brightness
            // follow the saved mode.
            ModeButtonClick(_lightingModel.CurrentChassisModeSetting);
        }

        private BrightnessSetting ConvertBrightnessFromInt(int brightnessInt)
        {
            // 50 means Dim; 100 and every other value fall back to Bright.
            return brightnessInt switch
            {
                50 => BrightnessSetting.Dim,
                100 => BrightnessSetting.Bright,
                _ => BrightnessSetting.Bright
            };
        }

        private void ModeButtonClick(ChassisModeSetting obj)
        {
            // Runs for mode events and from RefreshLastSetting. StaticColor shows brightness only,
            // ColorLoop shows brightness and duration, and Off hides both and leaves Brightness
            // untouched.
            ChassisLightingSettingControl = chassisLightingSettingControlList[obj];
            switch (obj)
            {
                case ChassisModeSetting.StaticColor:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = false;
                    // Reassigning the stored brightness republishes it and resends it to the model
                    // even when it is unchanged.
                    Brightness = chassisLightingBrightnessSettingList[obj];
                    break;
                case ChassisModeSetting.ColorLoop:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = true;
                    Brightness = chassisLightingBrightnessSettingList[obj];
                    break;
                case ChassisModeSetting.Off:
                    BrightnessControlVisibility = false;
                    DurationControlVisibility = false;
                    break;
            }
        }

        /// <summary>
        /// ChassisLightingSettingControl
        /// </summary>
        public UIElement ChassisLightingSettingControl
        {
            get => _chassisLightingSettingControl;
            set => SetProperty(ref _chassisLightingSettingControl, value);
        }

        /// <summary>
        /// Module Header Menu Data
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get => moduleHeader;
            set => SetProperty(ref moduleHeader, value);
        }

        /// <summary>
        /// Top Nav Menu Collection
        /// </summary>
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get => _topNavMenuCollection;
            set => SetProperty(ref _topNavMenuCollection, value);
        }

        /// <summary>
        /// Mode Label
        /// </summary>
        public string ModeMenuLabel
        {
            get => _modeMenuLabel;
            set => SetProperty(ref _modeMenuLabel, value);
        }

        /// <summary>
        ///  Mode Menu Collection
        /// </summary>
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        /// <summary>
        /// Brightness
        /// </summary>
        public BrightnessSetting Brightness
        {
            get => _brightness;
            set
            {
                // The map entry uses the model's current mode, not the mode just clicked, so that
                // mode must be set before this runs. Every set, even to the same value, publishes
                // a BrightnessSetting event and calls SetBrightness before the property
                // notification.
                chassisLightingBrightnessSettingList[_lightingModel.CurrentChassisModeSetting] = value;
                ChassisLightingEvents<BrightnessSetting>.Instance.Publish(value);
                _lightingModel.SetBrightness(_lightingModel.CurrentChassisModeSetting, value);
                SetProperty(ref _brightness, value);
            }
        }

        /// <summary>
        /// Brightness Label
        /// </summary>
        public string BrightnessMenuLabel
        {
            get => _brightnessMenuLabel;
            set => SetProperty(ref _brightnessMenuLabel, value);
        }

        /// <summary>
        /// DimMenuLabel
        /// </summary>
        public string DimMenuLabel
        {
            get => _dimMenuLabel;
            set => SetProperty(ref _dimMenuLabel, value);
        }

        /// <summary>
        /// BrightMenuLabel
        /// </summary>
        public string BrightMenuLabel
        {
            get => _brightMenuLabel;
            set => SetProperty(ref _brightMenuLabel, value);
        }

        /// <summary>
        /// BrightnessControlVisibility
        /// </summary>
        public bool BrightnessControlVisibility
        {
            get => _brightnessControlVisibility;
            set => SetProperty(ref _brightnessControlVisibility, value);
        }

        /// <summary>
        /// Duration
        /// </summary>
        public DurationSetting Duration
        {
            get => _durations;
            set
            {
                // Publishes on every assignment, before the property changes, so subscribers run
                // even when the value is unchanged.
                ChassisLightingEvents<DurationSetting>.Instance.Publish(value);
                SetProperty(ref _durations, value);
            }
        }

        /// <summary>
        /// DurationControlVisibility
        /// </summary>
        public bool DurationControlVisibility
        {
            get => _durationControlVisibility;
            set => SetProperty(ref _durationControlVisibility, value);
        }

        /// <summary>
        /// DurationMenuLabel
        /// </summary>
        public string DurationMenuLabel
        {
            get => _durationMenuLabel;
            set => SetProperty(ref _durationMenuLabel, value);
        }

        /// <summary>
        /// ShortMenuLabel
        /// </summary>
        public string ShortMenuLabel
        {
            get => _shortMenuLabel;
            set => SetProperty(ref _shortMenuLabel, value);
        }

        /// <summary>
        /// MediumMenuLabel
        /// </summary>
        public string MediumMenuLabel
        {
            get => _mediumMenuLabel;
            set => SetProperty(ref _mediumMenuLabel, value);
        }

        /// <summary>
        /// LongMenuLabel
        /// </summary>
        public string LongMenuLabel
        {
            get => _longMenuLabel;
            set => SetProperty(ref _longMenuLabel, value);
        }

        /// <summary>
        ///  BackgroundImage
        /// </summary>
        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }
    }
}
