/*
 * Drives the chassis lighting page with a five-entry mode combo box, per-mode brightness and a
 * duration setting, swapping in one prebuilt settings control per mode. Saved defaults arrive
 * through a ChassisLightingDefaultData event: RefreshLastSetting rebuilds the brightness table,
 * sets Duration, may send launch analytics and selects the saved mode by index in the combo box. A
 * selection change runs ModeChange, which calls RefreshModeData to set control visibility,
 * brightness and the shown control, then publishes the resulting mode. Brightness and Duration
 * setters publish their values as events, and TyphonLightingHelper.CurrentMode is the shared state
 * that decides whether a brightness write is stored and published.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TyphonLightingModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using IXVEVO.Omen.TyphonLightingModule.Views;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    public class TyphonLightingControlViewModel : BindableBase, IViewModelBase
    {
        private ITyphonLightingModel _typhonLightingModel;
        /// <summary>
        /// One control instance per mode, created once in the constructor and reused on every mode
        /// switch.
        /// </summary>
        private Dictionary<LightingMode, UIElement> chassisLightingSettingControlList;
        /// <summary>
        /// Per-mode brightness, filled only in RefreshLastSetting and with no OFF entry;
        /// RefreshModeData and the Brightness setter read it, so both need that event to have
        /// arrived first.
        /// </summary>
        private Dictionary<LightingMode, ChassisLightingConsts.BrightnessSetting> chassisLightingBrightnessSettingList;
        private UIElement _lightingSettingControl;
        private IMenuItem _modeComboBox;
        private ChassisLightingConsts.BrightnessSetting _brightness;
        private bool _brightnessControlVisibility;
        private ChassisLightingConsts.DurationSetting _durations;
        private bool _durationControlVisibility;
        private readonly IAnalyticsService _analyticsService;
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;

        public TyphonLightingControlViewModel(
            ITyphonLightingModel typhonLightingModel, IAnalyticsService analyticsService)
        {
            _typhonLightingModel = typhonLightingModel;
            _analyticsService = analyticsService;
            ModeComboBox = GetModeComboBox();

            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);

            // Keys must cover every mode reachable from the combo box, since RefreshModeData
            // indexes this table directly.
            chassisLightingSettingControlList = new Dictionary<LightingMode, UIElement>();
            chassisLightingSettingControlList.Add(LightingMode.StaticColor, new ChassisStaticColorControl());
            chassisLightingSettingControlList.Add(LightingMode.ColorLoop, new ChassisColorLoopControl());
            chassisLightingSettingControlList.Add(LightingMode.SystemVitals, new ChassisSystemVitalsControl());
            chassisLightingSettingControlList.Add(LightingMode.AudioPulse, new ChassisAudioPulseControl());
            chassisLightingSettingControlList.Add(LightingMode.OFF, new ChassisOffControl());

            _typhonLightingModel.InitialColorSettings();
        }

        private void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // Rebuilt on every event, so brightness changes made earlier in the session are
            // replaced by the event's values, each passed through ConvertBrightnessFromInt.
            chassisLightingBrightnessSettingList = new Dictionary<LightingMode, ChassisLightingConsts.BrightnessSetting>();
            chassisLightingBrightnessSettingList.Add(LightingMode.StaticColor, TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessStaticColorMode));
            chassisLightingBrightnessSettingList.Add(LightingMode.ColorLoop, TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessColorLoopMode));
            chassisLightingBrightnessSettingList.Add(LightingMode.SystemVitals, TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessSystemVitalsMode));
            chassisLightingBrightnessSettingList.Add(LightingMode.AudioPulse, TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessAudioPulseMode));

            // Only 1, 3 and 6 map to a setting (Short, Medium, Long); any other value keeps the
            // current Duration and publishes nothing.
            switch (obj.Duration)
            {
                case 1:
                    Duration = ChassisLightingConsts.DurationSetting.Short;
                    break;
                case 3:
                    Duration = ChassisLightingConsts.DurationSetting.Medium;
                    break;
                case 6:
                    Duration = ChassisLightingConsts.DurationSetting.Long;
                    break;
            }
            // Launch analytics run only when the model reports IsModeDefaultChange: a view hit
            // under its own id, then a custom dimension holding the saved mode name and a Launch
            // event that share a second id, which is also written into a UIActivityEvent log
            // message.
            if (_typhonLightingModel.IsModeDefaultChange)
            {
                var id = Guid.NewGuid().ToString();
                ModuleAnalyticsBase.TrackViewWithTrackId(id, "/LaunchHits");

                id = Guid.NewGuid().ToString();
                ModuleAnalyticsBase.SetCustomDimension(
                    id,
                    31,
                    ((LightingMode)obj.Mode).ToString(),
                    true);

                ModuleAnalyticsBase.TrackEvent(
                  id,
                  "Launch",
                  "ReadSavedLightingMode",
                  "LightingTyphon",
                  1L,
                  true);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + id + ", Category=Launch, Action=ReadSavedLightingMode");
            }
            (ModeComboBox as ComboBoxMenuItem).MenuSelectedIndex = (int)obj.Mode;
        }
        /// <summary>
        /// Handles the combo box selection command: RefreshModeData switches to the selected index
        /// and leaves CurrentMode set to that mode, which is then published; for an index below
        /// zero CurrentMode is left as it was and is still published.
        /// </summary>
        private void ModeChange(ComboBoxMenuItem obj)
        {
            RefreshModeData(obj.MenuSelectedIndex);
            OmenPubSubEventBase<ChassisLightingEvents<LightingMode>, LightingMode>.Instance.Publish(TyphonLightingHelper.CurrentMode);
        }

        private void RefreshModeData(int modeIndex)
        {
            // A negative index means no entry is selected, so nothing is changed.
            if (modeIndex < 0)
            {
                return;
            }
            // ModeChangine is not a key in the brightness table, so while it is current the
            // Brightness assignments below only update the bound property, neither overwriting the
            // stored value nor publishing a brightness event; the real mode is set once the switch
            // is done.
            TyphonLightingHelper.CurrentMode = LightingMode.ModeChangine;
            // The combo box position is converted straight to a LightingMode, so the item order in
            // GetModeComboBox must match the enum values.
            LightingMode mode = (LightingMode)Enum.ToObject(typeof(LightingMode), modeIndex);
            var newEvent = string.Empty;
            switch (mode)
            {
                case LightingMode.StaticColor:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = false;
                    Brightness = chassisLightingBrightnessSettingList[mode];
                    newEvent = "StaticColorModeClicked";
                    break;
                case LightingMode.ColorLoop:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = true;
                    Brightness = chassisLightingBrightnessSettingList[mode];
                    newEvent = "ColorLoopModeClicked";
                    break;
                case LightingMode.SystemVitals:
                    BrightnessControlVisibility = true;
                    DurationControlVisibility = false;
                    Brightness = chassisLightingBrightnessSettingList[mode];
                    newEvent = "SystemVitalsModeClicked";
                    break;
                case LightingMode.AudioPulse:
                    BrightnessControlVisibility = false;
                    DurationControlVisibility = false;
                    Brightness = chassisLightingBrightnessSettingList[mode];
                    newEvent = "AudioPulseModeClicked";
                    break;
                // OFF has no brightness entry, so Brightness keeps its previous value here.
                case LightingMode.OFF:
                    BrightnessControlVisibility = false;
                    DurationControlVisibility = false;
                    newEvent = "OffModeClicked";
                    break;
            }
            // Swaps the bound content to the cached control for this mode.
            LightingSettingControl = chassisLightingSettingControlList[mode];
            TyphonLightingHelper.CurrentMode = mode;

            // Click analytics are skipped until the model reports initialization finished; the
            // feature name and mode name go in as custom dimensions for this single call.
            if (_typhonLightingModel.IsInitializeFinish)
            {
                var analyticsDimensions = new CustomDimensionsForSingleCall(_analyticsService);
                analyticsDimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, "LightingTyphon", false));
                analyticsDimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, mode.ToString(), false));
                CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                  "LightingTyphon",
                  newEvent,
                  "/lighting",
                  0L,
                  analyticsDimensions,
                  false);
            }
        }
        public UIElement LightingSettingControl
        {
            get => _lightingSettingControl;
            set => SetProperty(ref _lightingSettingControl, value);
        }
        public IMenuItem ModuleHeader
        {
            // Returns a new MenuItem on each read and ignores writes.
            get => new MenuItem()
            {
                MenuName = Resources.Text_Lighting
            };
            set { }
        }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public string ModeMenuLabel
        {
            get => Resources.Text_Mode;
            set { }
        }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public IMenuItem ModeComboBox
        {
            get => _modeComboBox;
            set => SetProperty(ref _modeComboBox, value);
        }

        public ChassisLightingConsts.BrightnessSetting Brightness
        {
            get => _brightness;
            set
            {
                // Only when CurrentMode has a brightness entry (any mode but OFF) is the value
                // stored for that mode and published; during a mode switch or in OFF it only
                // updates the property. Publishing happens even for an unchanged value, before
                // change notification.
                if (chassisLightingBrightnessSettingList.ContainsKey(TyphonLightingHelper.CurrentMode))
                {
                    chassisLightingBrightnessSettingList[TyphonLightingHelper.CurrentMode] = value;
                    OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>, ChassisLightingConsts.BrightnessSetting>.Instance.Publish(value);
                }
                SetProperty(ref _brightness, value);
            }
        }

        public bool BrightnessControlVisibility
        {
            get => _brightnessControlVisibility;
            set => SetProperty(ref _brightnessControlVisibility, value);
        }

        public ChassisLightingConsts.DurationSetting Duration
        {
            get => _durations;
            set
            {
                // Published on every assignment, including an unchanged value, before the property
                // notifies.
                OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingConsts.DurationSetting>, ChassisLightingConsts.DurationSetting>.Instance.Publish(value);
                SetProperty(ref _durations, value);
            }
        }

        public bool DurationControlVisibility
        {
            get => _durationControlVisibility;
            set => SetProperty(ref _durationControlVisibility, value);
        }

        /// <summary>
        /// Created on first use, which is GetModeComboBox during construction, so the combo box and
        /// this property share one instance.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand => _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ModeChange));

        /// <summary>
        /// The five entries follow LightingMode order, because their positions are the indices
        /// RefreshModeData converts back to modes and that RefreshLastSetting selects from the
        /// saved mode.
        /// </summary>
        private IMenuItem GetModeComboBox()
        {
            return new ComboBoxMenuItem
                {
                    MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                    MenuItemsSource = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem {MenuName = Resources.Text_StaticColor},
                        new MenuItem {MenuName = Resources.Text_ColorLoop},
                        new MenuItem {MenuName = Resources.Text_SystemMonitoring},
                        new MenuItem {MenuName = Resources.Text_AudioPulse},
                        new MenuItem {MenuName = Resources.Text_Off}
                    }
                };
        }
    }
}
