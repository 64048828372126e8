/*
 * Drives the chassis lighting animation page, where the user picks one of three effects (color
 * cycle, audio pulse, system vitals), edits a working copy of its colors or settings, and then
 * applies or discards it. The constructor builds a separate zone-button set for each effect and
 * fills the working copies (_stageColorInfo, _colorInfo, zoneInfo, _durationSetting) from
 * _animationSettingData, which holds the last saved settings and must already be set at that
 * point. Picker changes arrive as pub/sub events that are subscribed in OnNavigatedTo and removed
 * in OnNavigatedFrom, and this class replies by publishing CommonColorPickerData messages that
 * tell the picker what to show. After each edit, ShowApplyDiscardButton compares the working data
 * with the saved data to enable Discard and Apply. In system vitals mode, performance readings
 * received through a callback recolor each zone from a gradient table.
 */
namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.TyphonLightingModule.Enums;
    using IXVEVO.Omen.TyphonLightingModule.Models;
    using Newtonsoft.Json;
    using Prism.Commands;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public class ChassisAnimationColorControlV2ViewModel : ChassisBaseControlViewModelV2, INavigationAware
    {
        /// <summary>
        /// Used only to load the color picker view into "AnimationColorPickerRegion" when the page
        /// is entered and to clear it when the page is left.
        /// </summary>
        private IRegionManager _regionManager;
        /// <summary>
        /// Last saved settings. Apply writes the working data into this object, Discard reads it
        /// back, and ShowApplyDiscardButton compares the working data against it.
        /// </summary>
        private ChassisLightingDefaultData _animationSettingData;
        /// <summary>
        /// Effect currently chosen in the combo box. It selects which zone collection is shown and
        /// which branch almost every method below takes.
        /// </summary>
        private TyphonLightingEffect _currentEffect;
        /// <summary>
        /// Static, so the latest GPU reading is shared by all instances. It is filled by
        /// ReceiveMsg_PerformanceMonitor from messages with FuncType 0.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        /// <summary>
        /// Static CPU reading, filled by ReceiveMsg_PerformanceMonitor from messages with FuncType
        /// 1.
        /// </summary>
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;

        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get
            {
                // Created on first read and then reused. The combo box built in GetEffectComboBox
                // uses it as its selection-changed command, so each selection runs EffectChange.
                return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange));
            }
        }

        /// <summary>
        /// Tells the picker which audio band is being edited. The value is the checked zone label's
        /// MenuData, which GetAudioModeZoneButtonCollection sets to "Treble" or "Bass".
        /// </summary>
        private void ChangeTrebleBassButton(string frequencyColor)
        {
            var data = new CommonColorPickerData()
            {
                Message = "TrebleBass",
                TrebleBass = frequencyColor
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(data);
        }

        /// <summary>
        /// One zone-button collection per effect, built once in the constructor. Changing effect
        /// only points ZoneButtonCollection at the stored collection, so each effect keeps its own
        /// brushes while the user switches between them.
        /// </summary>
        private Dictionary<TyphonLightingEffect, ObservableCollection<ChassisLightingInfoValue>> _buttonCollectionList = new Dictionary<TyphonLightingEffect, ObservableCollection<ChassisLightingInfoValue>>();

        /// <summary>
        /// Called when the picker switches between treble and bass. The enum's numeric value is
        /// passed as text to RefreshButtonSelection, so a value of 1 becomes "1".
        /// </summary>
        private void ChangeAudioPulseZoneButtonSelection(Core.UI.Common.Enums.AudioTrebleBass trebleBass)
        {
            int trebleBassIdx = (int)trebleBass;
            RefreshButtonSelection(trebleBassIdx.ToString());
        }

        /// <summary>
        /// Audio pulse has unsaved edits when any displayed zone brush differs from the brush at
        /// the same index in _colorInfo. Brushes are compared by their text form, so two separate
        /// brush objects with the same color count as equal. The loop stops at the first mismatch,
        /// and _colorInfo needs at least as many entries as there are zones (two here).
        /// </summary>
        private bool IsAudioPulseDataDifferent()
        {
            bool isDataDifferent = false;
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                if (ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush.ToString() != _colorInfo[i].ToString())
                {
                    isDataDifferent = true;
                    break;
                }
            }
            return isDataDifferent;
        }

        /// <summary>
        /// Discard path for audio pulse: repaints the zones from _colorInfo, which holds the colors
        /// last sent to the device, and then calls ColorTransfer.
        /// </summary>
        private void RestoreAudioPulseSetting()
        {
            RefreshColor(_colorInfo);
            ColorTransfer();
        }

        private void InitializeAudioPulseData()
        {
            _colorInfo = _animationSettingData.AudioPulseColorInfo;
        }

        /// <summary>
        /// Builds the two audio zones. The first is the outer treble zone and is checked by
        /// default; the second is the inner bass zone. Positions come in triples per zone (button,
        /// lighting polygon, label): entries 0 to 2 belong to zone 1 and entries 3 to 5 to zone 2.
        /// Both polygons start red and share one ScaleTransform. The label MenuData is what
        /// LightingZoneButtonClick forwards to ChangeTrebleBassButton.
        /// </summary>
        private ObservableCollection<ChassisLightingInfoValue> GetAudioModeZoneButtonCollection()
        {
            List<Point> btnPosition = new List<Point>()
            {
                new Point(275, 38),
                new Point(211, 22),
                new Point(328, 32),
                new Point(275, 125),
                new Point(211, 22),
                new Point(328, 116),
            };

            ScaleTransform scaleTransf = new ScaleTransform(0.58, 0.62);
            return new ObservableCollection<ChassisLightingInfoValue>()
                  {
                      new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {
                           MenuName = Properties.Resources.Text_1, MenuLeft= btnPosition[0].X, MenuTop =btnPosition[0].Y,MenuVisibility=true,MenuLightingCommand=ZoneButtonClickCommand,MenuChecked=true},
                          ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = "1" ,MenuLeft= btnPosition[1].X,MenuTop =btnPosition[1].Y,MenuPolygonBrush=Application.Current.Resources["RedColor"] as SolidColorBrush,MenuRenderTransform=scaleTransf, MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonAudioOuterZoneLightingStyle"] as Style },
                          ZoneLabelMenuItem = new LightingMenuItem(){MenuName=Properties.Resources.Text_Treble,MenuLeft= btnPosition[2].X,MenuTop =btnPosition[2].Y,MenuData="Treble",MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["AudioZoneLabelStyle"] as Style} },

                           new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {MenuName = Properties.Resources.Text_2, MenuLeft= btnPosition[3].X, MenuTop =btnPosition[3].Y,MenuVisibility=true,MenuLightingCommand=ZoneButtonClickCommand },
                            ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = "2" ,MenuLeft= btnPosition[4].X,MenuTop =btnPosition[4].Y,MenuImage="/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png",MenuPolygonBrush=Application.Current.Resources["RedColor"] as SolidColorBrush,MenuRenderTransform=scaleTransf, MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonAudioInnerZoneLightingStyle"] as Style},
                            ZoneLabelMenuItem = new LightingMenuItem(){MenuName=Properties.Resources.Text_Bass,MenuLeft= btnPosition[5].X,MenuData="Bass",MenuTop =btnPosition[5].Y,MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["AudioZoneLabelStyle"] as Style} },
                      };
        }

        /// <summary>
        /// Combo box width in pixels. The default of 208 is replaced by CountingMaxLengthOfCombo
        /// before the combo is returned.
        /// </summary>
        private int _comboboxActualWidth = 208;

        private DelegateCommand<string> _discard_applyCommand;
        /// <summary>
        /// Created on first read. The Discard and Apply buttons share this command and tell their
        /// action apart by the string in MenuData.
        /// </summary>
        private DelegateCommand<string> DiscardApplyMenuClickCommand
        {
            get
            {
                return _discard_applyCommand ?? (_discard_applyCommand =
                    new DelegateCommand<string>(DiscardApplyMenuClick));
            }
        }

        /// <summary>
        /// True only in color cycle mode on hardware that supports internal lighting (see
        /// ChangeViewVisibility).
        /// </summary>
        private bool _interiorVisibility;

        public bool InteriorVisibility
        {
            get
            {
                return _interiorVisibility;
            }
            set
            {
                SetProperty<bool>(ref _interiorVisibility, value);
            }
        }

        private IMenuItem _effectComboBox;
        public IMenuItem EffectComboBox
        {
            get
            {
                return _effectComboBox;
            }
            set
            {
                SetProperty<IMenuItem>(ref _effectComboBox, value);
            }
        }

        private TooltipControlViewModel _tooltipVM;
        public TooltipControlViewModel TooltipVM
        {
            get
            {
                return _tooltipVM;
            }
            set
            {
                SetProperty<TooltipControlViewModel>(ref _tooltipVM, value);
            }
        }

        /// <summary>
        /// The items must stay in the same order as the numeric values of TyphonLightingEffect.
        /// EffectChange turns the selected index directly into an effect, and ChangeComboBox turns
        /// an effect back into an index. The width is worked out from the translated item names
        /// after the list is built.
        /// </summary>
        private IMenuItem GetEffectComboBox()
        {
            var combo = new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new Core.UI.Common.Models.MenuItem()
                    {
                        MenuName =Properties.Resources.Text_ColorCycle,MenuData=TyphonLightingEffect.ColorCycle.ToString()
                    },
                     new Core.UI.Common.Models.MenuItem()
                    {
                        MenuName =Properties.Resources.Text_AudioPulse,MenuData=TyphonLightingEffect.AudioPulse.ToString()
                    },
                       new Core.UI.Common.Models.MenuItem()
                    {
                        MenuName =Properties.Resources.Text_SystemMonitoring,MenuData=TyphonLightingEffect.SystemVitals.ToString()
                    },
                }
            };
            CountingMaxLengthOfCombo(combo);
            combo.MenuWidth = _comboboxActualWidth;
            return combo;
        }

        /// <summary>
        /// Width is 11 pixels per character of the longest item name, with a floor of 19
        /// characters. If every name has 19 characters or fewer, the width is 19 × 11 = 209. A
        /// 25-character name gives 275.
        /// </summary>
        private void CountingMaxLengthOfCombo(ComboBoxMenuItem comboObj)
        {
            int maxLen = 19;
            foreach (var item in comboObj.MenuItemsSource)
            {
                int currItemLen = item.MenuName.Length;
                if (currItemLen > maxLen)
                {
                    maxLen = currItemLen;
                }
            }
            _comboboxActualWidth = maxLen * 11;
        }

        /// <summary>
        /// Discard must stay at index 0 and Apply at index 1, because ShowApplyDiscardButton
        /// enables them by position. The data strings are the enum names that DiscardApplyMenuClick
        /// parses back.
        /// </summary>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetMenuItem(Properties.Resources.Text_Discard,DiscardApplyMenuClickCommand,KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),Application.Current.Resources["StyleIntelOCButton"] as Style,string.Empty),
                GetMenuItem(Properties.Resources.Text_Apply,DiscardApplyMenuClickCommand,KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),Application.Current.Resources["StyleIntelOCButton"] as Style,string.Empty)
            };
        }

        private MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style, string group, bool visibility = true)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = command,
                MenuData = data,
                MenuStyle = style,
                MenuGroupName = group,
                MenuVisibility = visibility
            };
        }

        /// <summary>
        /// The selected index is parsed as a number, so index 2 becomes the effect whose value is
        /// 2. If that value has no collection in _buttonCollectionList, the lookup throws. The
        /// collection is swapped first so that the following steps work on the new effect's zones.
        /// The button check runs last because changing effect away from the saved mode is itself a
        /// change worth applying.
        /// </summary>
        protected void EffectChange(ComboBoxMenuItem obj)
        {
            _currentEffect = (TyphonLightingEffect)Enum.Parse(typeof(TyphonLightingEffect), obj.MenuSelectedIndex.ToString());
            ZoneButtonCollection = _buttonCollectionList[_currentEffect];
            ChangeColorPickerStatus();
            ChangeViewVisibility();
            ChangeTooltipDescription();
            RefreshButtonSelection("");

            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Keeps the combo box in line with _currentEffect after a restore or on navigation. The
        /// cast works only because item order matches the enum values.
        /// </summary>
        private void ChangeComboBox(int index)
        {
            ((ComboBoxMenuItem)EffectComboBox).MenuSelectedIndex = index;
        }

        /// <summary>
        /// Publishes one "Visibility" message that sets every picker panel flag for the current
        /// effect. Color cycle shows add/delete and the inner basic/advanced buttons. Audio pulse
        /// shows the scheme buttons and the outer basic/advanced buttons. System vitals shows only
        /// its theme and scheme buttons. Any other effect sends the message with default flags.
        /// </summary>
        private void ChangeColorPickerStatus()
        {
            var data = new CommonColorPickerData()
            {
                Message = "Visibility"
            };
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    data.BasicAdvColorPickerVisible = true;
                    data.OtherSettingVisible = true;
                    data.AddDelColorButtonsVisible = true;
                    data.SchemeButtonsVisible = false;
                    data.SystemVitalsThemeButtonsVisible = false;
                    data.SystemVitalsSchemeButtonsVisible = false;
                    data.InnerBasicAdvBtnVisible = true;
                    data.OutterBasicAdvBtnVisible = false;
                    break;
                case TyphonLightingEffect.AudioPulse:
                    data.BasicAdvColorPickerVisible = true;
                    data.OtherSettingVisible = false;
                    data.AddDelColorButtonsVisible = false;
                    data.SchemeButtonsVisible = true;
                    data.SystemVitalsThemeButtonsVisible = false;
                    data.SystemVitalsSchemeButtonsVisible = false;
                    data.InnerBasicAdvBtnVisible = false;
                    data.OutterBasicAdvBtnVisible = true;
                    break;
                case TyphonLightingEffect.SystemVitals:
                    data.BasicAdvColorPickerVisible = false;
                    data.OtherSettingVisible = false;
                    data.AddDelColorButtonsVisible = false;
                    data.SchemeButtonsVisible = false;
                    data.SystemVitalsThemeButtonsVisible = true;
                    data.SystemVitalsSchemeButtonsVisible = true;
                    data.InnerBasicAdvBtnVisible = false;
                    data.OutterBasicAdvBtnVisible = false;
                    break;
            }
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(data);
        }

        /// <summary>
        /// Only color cycle can show the interior view, and only when IsSupportInternalLighting is
        /// true. Any other effect value leaves the current visibility as it is.
        /// </summary>
        private void ChangeViewVisibility()
        {
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    InteriorVisibility = IsSupportInternalLighting;
                    break;
                case TyphonLightingEffect.AudioPulse:
                    InteriorVisibility = false;
                    break;
                case TyphonLightingEffect.SystemVitals:
                    InteriorVisibility = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Color cycle has no tooltip text, so the tip button is disabled and an empty string is
        /// sent. The other two effects enable the button and send their own text.
        /// </summary>
        private void ChangeTooltipDescription()
        {
            var tooltipToolString = string.Empty;
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    TooltipVM.TipButton.MenuEnabled = false;
                    break;
                case TyphonLightingEffect.AudioPulse:
                    tooltipToolString = Properties.Resources.Text_Tooltip_AudioPulse;
                    TooltipVM.TipButton.MenuEnabled = true;
                    break;
                case TyphonLightingEffect.SystemVitals:
                    tooltipToolString = Properties.Resources.Text_Tooltip_SystemVitals;
                    TooltipVM.TipButton.MenuEnabled = true;
                    break;
                default:
                    break;
            }
            TooltipVM.UpdateInfoPop(tooltipToolString);
        }

        /// <summary>
        /// The order of steps matters. The collections must exist before RefreshLastSettingColors
        /// paints them. InitializeLastSettingData sets _currentEffect before it is used as a key.
        /// RefreshLastSettingColors leaves ZoneButtonCollection on whichever collection it visited
        /// last, so it is reset afterwards. CommonButtonCollection must exist before
        /// ShowApplyDiscardButton indexes it. The performance callback is registered under the key
        /// "SystemVitalUpdate", and OnNavigatedFrom dismisses it by that key.
        /// </summary>
        public ChassisAnimationColorControlV2ViewModel(ITyphonLightingModel lightingModel, IRegionManager regionManager) : base(lightingModel)
        {
            _buttonCollectionList[TyphonLightingEffect.ColorCycle] = Get10ZoneButtonCollection();
            _buttonCollectionList[TyphonLightingEffect.AudioPulse] = GetAudioModeZoneButtonCollection();
            _buttonCollectionList[TyphonLightingEffect.SystemVitals] = GetSystemVitalModeZoneButtonCollection();
            InitializeLastSettingData();
            RefreshLastSettingColors();

            ZoneButtonCollection = _buttonCollectionList[_currentEffect];
            CommonButtonCollection = GetCommonButtonCollection();
            RefreshButtonSelection("");
            EffectComboBox = GetEffectComboBox();
            TooltipVM = new TooltipControlViewModel(string.Empty, Core.UI.Common.Enums.PopMsgType.General, null, "", "", "");
            _regionManager = regionManager;
            ShowApplyDiscardButton();
            Core.Common.Utilities.SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback("SystemVitalUpdate", ReceiveMsg_PerformanceMonitor);
        }

        /// <summary>
        /// Paints every effect's collection with its saved data. ZoneButtonCollection is pointed at
        /// each collection in turn so that the calls inside act on it. Color cycle uses the colors
        /// of the current stage (_currentStage 1 reads _stageColorInfo[0]). Audio pulse uses
        /// _colorInfo. System vitals reloads zoneInfo and uses continue to skip RefreshColor.
        /// </summary>
        private void RefreshLastSettingColors()
        {
            SolidColorBrush[] SetColor = null;
            foreach (var kvp in _buttonCollectionList)
            {
                ZoneButtonCollection = kvp.Value;
                switch (kvp.Key)
                {
                    case TyphonLightingEffect.ColorCycle:
                        SetColor = _stageColorInfo[_currentStage - 1];
                        break;
                    case TyphonLightingEffect.AudioPulse:
                        SetColor = _colorInfo;
                        break;
                    case TyphonLightingEffect.SystemVitals:
                        RefreshLastSetting_SystemVitals();
                        continue;
                    default:
                        break;
                }
                RefreshColor(SetColor);
            }
        }

        /// <summary>
        /// The string is parsed by enum name, so it must match a name in Enums.CommonButtonActions,
        /// or Enum.Parse throws. Apply stores the mode before SendSetColorCMD, which also copies
        /// the effect's working data into _animationSettingData. It then publishes the lighting
        /// mode and a hardware rating event. Discard restores from saved data. Both paths finish by
        /// re-checking the buttons.
        /// </summary>
        private void DiscardApplyMenuClick(string obj)
        {
            var selectAct = (Enums.CommonButtonActions)Enum.Parse(typeof(Enums.CommonButtonActions), obj);
            switch (selectAct)
            {
                case Enums.CommonButtonActions.Apply:
                    _animationSettingData.Mode = (int)ConvertToOldMode(_currentEffect);
                    SendSetColorCMD();
                    OmenPubSubEventBase<ChassisLightingEvents<LightingMode>, LightingMode>.Instance.Publish(ConvertToOldMode(_currentEffect));
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    break;
                case Enums.CommonButtonActions.Discard:
                    RestoreSetting();
                    break;
                default:
                    break;
            }
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Returns to the saved effect and not just the saved colors. _currentEffect is set from
        /// the saved Mode and the combo box is moved to match before that effect's data is
        /// restored.
        /// </summary>
        private void RestoreSetting()
        {
            _currentEffect = ConvertToEffect((LightingMode)_animationSettingData.Mode);
            ChangeComboBox((int)_currentEffect);
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    RestoreColorCycleSetting();
                    break;
                case TyphonLightingEffect.AudioPulse:
                    RestoreAudioPulseSetting();
                    break;
                case TyphonLightingEffect.SystemVitals:
                    RestoreSystemVitalSetting();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Answers the picker's request for its initial state with everything tied to the selected
        /// zone: its color, the current speed, the label texts, its system vitals mode and preset,
        /// and its color in each of the four stages. Zone names are 1-based numbers, so zone "3"
        /// reads index 2 of each stage array. zoneInfo must contain the selected zone's name, or
        /// the lookup throws.
        /// </summary>
        private void InitializeColorPicker(string obj)
        {
            CommonColorPickerData colorData = new CommonColorPickerData()
            {
                Message = "initColorPickerData",
                Color = typhonSelectedZoneItem.MenuPolygonBrush,
                Speed = ((LedRunSpeed)DurationSpeedConverter((int)_durationSetting)),
                HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png",
                BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png",
                LabelHue = Properties.Resources.Text_Hue,
                LabelBright = Properties.Resources.Text_Brightness,
                SpeedMenuLabel = Properties.Resources.Text_Speed,
                SlowMenuLabel = Properties.Resources.Text_Slow,
                MediumMenuLabel = Properties.Resources.Text_Medium,
                FastMenuLabel = Properties.Resources.Text_Fast,
                LabelBasic = Properties.Resources.Text_Basic,
                LabelAdvanced = Properties.Resources.Text_Advanced,
                SystemVitalMode = (int)zoneInfo[typhonSelectedZoneItem.MenuName].Mode,
                SystemVitalPreset = (byte)zoneInfo[typhonSelectedZoneItem.MenuName].Preset,
                StageButtonColor = new SolidColorBrush[]
                {
                    _stageColorInfo[0][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                    _stageColorInfo[1][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                    _stageColorInfo[2][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                    _stageColorInfo[3][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                }
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(colorData);
        }

        /// <summary>
        /// Applies a picked color to the selected zone's polygon. In color cycle mode the color is
        /// also stored into the current stage, which is the data that IsColorCycleDataDifferent and
        /// Apply use; for example, stage 2 and zone "4" write _stageColorInfo[1][3]. In audio pulse
        /// mode only the brush changes, and it is compared with _colorInfo.
        /// </summary>
        private void ReceivedColorChanged(SolidColorBrush colorBrush)
        {
            typhonSelectedZoneItem.MenuPolygonBrush = colorBrush;
            if (_currentEffect == TyphonLightingEffect.ColorCycle)
            {
                _stageColorInfo[_currentStage - 1][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1] = typhonSelectedZoneItem.MenuPolygonBrush;
                RefreshStageButtonColor();
            }
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// The base class handles the click first, so the checked zone read below is the one just
        /// clicked. Both FirstOrDefault branches expect exactly one checked zone; with none, the
        /// following member access fails. Audio pulse forwards the zone's "Treble"/"Bass" label
        /// data. System vitals forwards the zone name so the picker shows that zone's mode and
        /// preset.
        /// </summary>
        protected override void LightingZoneButtonClick(object obj)
        {
            base.LightingZoneButtonClick(obj);
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    RefreshStageButtonColor();
                    break;
                case TyphonLightingEffect.AudioPulse:
                    var curCheckObj = ZoneButtonCollection.Where(item => item.ZoneButtonMenuItem.MenuChecked).FirstOrDefault();
                    string curFrequencyColor = curCheckObj.ZoneLabelMenuItem.MenuData;
                    ChangeTrebleBassButton(curFrequencyColor);
                    break;
                case TyphonLightingEffect.SystemVitals:
                    var curData = ZoneButtonCollection.Where(item => item.ZoneButtonMenuItem.MenuChecked).FirstOrDefault();
                    var zoneName = curData.ZoneLightingMenuItem.MenuName;
                    ChangeSystemVitalSettings(zoneName);
                    break;
            }
        }

        /// <summary>
        /// Discard is enabled when the working data or the chosen effect differs from the saved
        /// data. Apply is also enabled when the current effect's mode differs from _oldMode, which
        /// is the mode captured at initialization. For example, if the saved mode is audio pulse
        /// and the user picks color cycle without editing anything, isDifferentTypeData is true and
        /// both buttons are enabled.
        /// </summary>
        protected void ShowApplyDiscardButton()
        {
            bool isModifiedUserData = false;
            bool isDifferentTypeData = !(_currentEffect == ConvertToEffect((LightingMode)_animationSettingData.Mode));
            bool isDifferentColorType = !(_oldMode == ConvertToOldMode(_currentEffect));

            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    isModifiedUserData = IsColorCycleDataDifferent();
                    break;
                case TyphonLightingEffect.AudioPulse:
                    isModifiedUserData = IsAudioPulseDataDifferent();
                    break;
                case TyphonLightingEffect.SystemVitals:
                    isModifiedUserData = IsSystemVitalDataDifferent();
                    break;
                default:
                    break;
            }
            CommonButtonCollection[0].MenuEnabled = (isModifiedUserData || isDifferentTypeData);
            CommonButtonCollection[1].MenuEnabled = (isModifiedUserData || isDifferentTypeData || isDifferentColorType);
        }

        /// <summary>
        /// Keeps the new saved data and pads its color loop to four stages before the base class
        /// uses it, because the working data and RefreshStageButtonColor expect exactly four
        /// stages.
        /// </summary>
        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            _animationSettingData = obj;
            CheckStageCountsIsFour(obj);
            base.RefreshLastSetting(obj);
        }


        /// <summary>
        /// Appends default stages until there are four. Each new stage is ten references to one
        /// brush made from DefaultPhaseColorInfo at that stage's position; with two stages present,
        /// entries [2] and [3] are used. With more than four stages, needToAddCounts is negative
        /// and nothing is added.
        /// </summary>
        private void CheckStageCountsIsFour(ChassisLightingDefaultData obj)
        {
            var currentStageCounts = obj.ColorLoopColorInfo.Count;
            if (obj.ColorLoopColorInfo.Count != 4)
            {
                var needToAddCounts = 4 - obj.ColorLoopColorInfo.Count;
                for (var counter = 0; counter < needToAddCounts; counter++)
                {
                    var colorArray = Enumerable.Repeat((SolidColorBrush)brushConverter.ConvertFromString(TyphonLightingConsts.DefaultPhaseColorInfo[currentStageCounts + counter]), 10).ToArray();
                    obj.ColorLoopColorInfo.Add(colorArray);
                }
            }
        }

        /// <summary>
        /// Loads the color cycle data first and the audio data next, then picks the effect from the
        /// saved mode. The mode is also kept in _oldMode, where ShowApplyDiscardButton uses it for
        /// the Apply button.
        /// </summary>
        protected void InitializeLastSettingData()
        {
            InitialezeColorCycleData();
            InitializeAudioPulseData();
            InitialLightingEffectFromMode(_animationSettingData.Mode);
            _oldMode = (LightingMode)_animationSettingData.Mode;
        }

        /// <summary>
        /// Enum.Parse on a numeric string accepts any integer, including one with no named
        /// LightingMode, and ConvertToEffect decides what it becomes.
        /// </summary>
        private void InitialLightingEffectFromMode(int mode)
        {
            var chassisMode = (LightingMode)Enum.Parse(typeof(LightingMode), mode.ToString());
            _currentEffect = ConvertToEffect(chassisMode);
        }

        /// <summary>
        /// Sends only the current effect. Color cycle first stores the duration number and copies
        /// the stage colors into the saved data, and both are then sent. Audio pulse updates
        /// _colorInfo and then sends it. System vitals stores and sends zoneInfo's values in the
        /// dictionary's own order.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            switch (_currentEffect)
            {
                case TyphonLightingEffect.ColorCycle:
                    _animationSettingData.Duration = GetDuration(_durationSetting);
                    CopyListValue(_stageColorInfo, _animationSettingData.ColorLoopColorInfo);
                    _lightingModel.SetColorLoop(ChassisLightingConsts.BrightnessSetting.Custom, _durationSetting, _stageColorInfo);
                    break;
                case TyphonLightingEffect.AudioPulse:
                    UpdateColorInfo(ref _colorInfo);
                    _lightingModel.SetAudioPulse(ChassisLightingConsts.BrightnessSetting.Custom, _colorInfo);
                    break;
                case TyphonLightingEffect.SystemVitals:
                    _animationSettingData.SystemVitalsInfo = zoneInfo.Values.ToList();
                    _lightingModel.SetSystemVitalsMode(ChassisLightingConsts.BrightnessSetting.Custom, zoneInfo.Values.ToList());
                    break;
            }
        }

        /// <summary>
        /// Subscribes the six picker handlers, loads the picker view, syncs the combo box and
        /// buttons, and registers the performance callback again. OnNavigatedFrom reverses each of
        /// these steps, so the two methods need to stay in step.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            OmenPubSubEventBase<CommonColorPickerEvents<string>, string>.Instance.Subscribe(InitializeColorPicker);
            OmenPubSubEventBase<CommonColorPickerEvents<SolidColorBrush>, SolidColorBrush>.Instance.Subscribe(ReceivedColorChanged);
            OmenPubSubEventBase<CommonColorPickerEvents<int>, int>.Instance.Subscribe(RefreshStageLightingZoneColor);
            OmenPubSubEventBase<CommonColorPickerEvents<Core.UI.Common.Enums.AudioTrebleBass>, Core.UI.Common.Enums.AudioTrebleBass>.Instance.Subscribe(ChangeAudioPulseZoneButtonSelection);
            OmenPubSubEventBase<CommonColorPickerEvents<Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed>, Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed>.Instance.Subscribe(ReceiveSpeedChanged);
            OmenPubSubEventBase<CommonColorPickerEvents<TyphonColorPickerControlViewModel.SystemVitalInfo>, TyphonColorPickerControlViewModel.SystemVitalInfo>.Instance.Subscribe(OnDataChange);

            _regionManager.RequestNavigate("AnimationColorPickerRegion", "TyphonColorPickerControl");
            ChangeComboBox((int)_currentEffect);
            ShowApplyDiscardButton();

            Core.Common.Utilities.SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback("SystemVitalUpdate", ReceiveMsg_PerformanceMonitor);
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on every navigation to the view, so the
        /// working data survives leaving the page and coming back.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Mirrors OnNavigatedTo: removes the same six handlers, clears the picker region, and
        /// stops the "SystemVitalUpdate" callback while the page is not shown.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OmenPubSubEventBase<CommonColorPickerEvents<string>, string>.Instance.Unsubscribe(InitializeColorPicker);
            OmenPubSubEventBase<CommonColorPickerEvents<SolidColorBrush>, SolidColorBrush>.Instance.Unsubscribe(ReceivedColorChanged);
            OmenPubSubEventBase<CommonColorPickerEvents<int>, int>.Instance.Unsubscribe(RefreshStageLightingZoneColor);
            OmenPubSubEventBase<CommonColorPickerEvents<Core.UI.Common.Enums.AudioTrebleBass>, Core.UI.Common.Enums.AudioTrebleBass>.Instance.Unsubscribe(ChangeAudioPulseZoneButtonSelection);
            OmenPubSubEventBase<CommonColorPickerEvents<Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed>, Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed>.Instance.Unsubscribe(ReceiveSpeedChanged);
            OmenPubSubEventBase<CommonColorPickerEvents<TyphonColorPickerControlViewModel.SystemVitalInfo>, TyphonColorPickerControlViewModel.SystemVitalInfo >.Instance.Unsubscribe(OnDataChange);

            _regionManager.RequestNavigate("AnimationColorPickerRegion", string.Empty);
            Core.Common.Utilities.SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback("SystemVitalUpdate");
        }

        private bool _addDelColorButtonsVisible;

        public bool AddDelColorButtonsVisible
        {
            get { return _addDelColorButtonsVisible; }
            set { SetProperty(ref _addDelColorButtonsVisible, value); }
        }

        private const int _totalStage = 4;
        /// <summary>
        /// 1-based number of the color cycle stage being edited; stage n is stored at
        /// _stageColorInfo[n - 1]. It is set by the picker through RefreshStageLightingZoneColor.
        /// </summary>
        private int _currentStage = 1;

        /// <summary>
        /// Sends the selected zone's color in each of the four stages so the picker's stage buttons
        /// show them. The zone name is 1-based, so zone "1" reads index 0 of each stage.
        /// </summary>
        private void RefreshStageButtonColor()
        {
            CommonColorPickerData colorData = new CommonColorPickerData()
            {
                Message = "StageColor",
                StageButtonColor = new SolidColorBrush[] { _stageColorInfo[0][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                                                           _stageColorInfo[1][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                                                           _stageColorInfo[2][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1],
                                                           _stageColorInfo[3][Convert.ToInt32(typhonSelectedZoneItem.MenuName) - 1]
                }
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(colorData);
        }

        /// <summary>
        /// idx is the 1-based stage number from the picker. The zones are repainted with that
        /// stage's colors, so stage 1 shows _stageColorInfo[0].
        /// </summary>
        private void RefreshStageLightingZoneColor(int idx)
        {
            _currentStage = idx;
            RefreshColor(_stageColorInfo[_currentStage - 1]);
            ColorTransfer();
        }

        /// <summary>
        /// The picker sends a speed and this class stores a duration. DurationSpeedConverter maps
        /// between them in both directions, after which the buttons are re-checked.
        /// </summary>
        private void ReceiveSpeedChanged(LedRunSpeed speed)
        {
            _durationSetting = (ChassisLightingConsts.DurationSetting)DurationSpeedConverter((int)speed);
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Four stages of ten empty slots. InitialezeColorCycleData replaces them with arrays sized
        /// to match the saved data.
        /// </summary>
        private List<SolidColorBrush[]> _stageColorInfo = new List<SolidColorBrush[]>()
        {
            new SolidColorBrush[10],
            new SolidColorBrush[10],
            new SolidColorBrush[10],
            new SolidColorBrush[10]
        };

        /// <summary>
        /// Medium applies until InitialezeColorCycleData reads the saved Duration.
        /// </summary>
        private ChassisLightingConsts.DurationSetting _durationSetting = ChassisLightingConsts.DurationSetting.Medium;

        /// <summary>
        /// Copies the saved stages back into the existing working arrays, repaints the current
        /// stage, and refreshes the stage buttons. It then restores the speed and publishes a
        /// "Speed" message so the picker's speed control matches.
        /// </summary>
        protected void RestoreColorCycleSetting()
        {
            CopyListValue(_animationSettingData.ColorLoopColorInfo, _stageColorInfo);
            RefreshStageLightingZoneColor(_currentStage);
            RefreshStageButtonColor();
            _durationSetting = GetDurationSetting(_animationSettingData.Duration);

            var data = new CommonColorPickerData()
            {
                Message = "Speed",
                Speed = ((LedRunSpeed)DurationSpeedConverter((int)_durationSetting))
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(data);
        }

        /// <summary>
        /// Maps n to 2 − n, which swaps 0 and 2 and keeps 1. Applying it twice gives back the
        /// input, so one method serves both speed-to-duration and duration-to-speed.
        /// </summary>
        private int DurationSpeedConverter(int input)
        {
            int convertedValue = 2 - input;
            return convertedValue;
        }

        /// <summary>
        /// All four working stages get the length of the first saved stage, so the saved data needs
        /// at least one stage. CopyListValue copies nothing unless the saved data has exactly four
        /// stages, and it stops at the first stage whose length differs.
        /// </summary>
        private void InitialezeColorCycleData()
        {
            var colorLen = _animationSettingData.ColorLoopColorInfo[0].Length; //based on the first index length
            _stageColorInfo = new List<SolidColorBrush[]>()
                                    {
                                     new SolidColorBrush[colorLen],
                                     new SolidColorBrush[colorLen],
                                     new SolidColorBrush[colorLen],
                                     new SolidColorBrush[colorLen]
                                    };
            CopyListValue(_animationSettingData.ColorLoopColorInfo, _stageColorInfo);
            _durationSetting = GetDurationSetting(_animationSettingData.Duration);
        }

        /// <summary>
        /// Stored durations map 1 to Short, 3 to Medium and 6 to Long. Any other stored value
        /// falls back to Short.
        /// </summary>
        private ChassisLightingConsts.DurationSetting GetDurationSetting(int duration)
        {
            ChassisLightingConsts.DurationSetting durationSetting = ChassisLightingConsts.DurationSetting.Short;
            switch (duration)
            {
                case 1:
                    durationSetting = ChassisLightingConsts.DurationSetting.Short;
                    break;

                case 3:
                    durationSetting = ChassisLightingConsts.DurationSetting.Medium;
                    break;

                case 6:
                    durationSetting = ChassisLightingConsts.DurationSetting.Long;
                    break;

                default:
                    break;
            }
            return durationSetting;
        }

        /// <summary>
        /// This is the inverse of GetDurationSetting. Any setting not listed gives 0, and reading 0
        /// back returns Short.
        /// </summary>
        private int GetDuration(ChassisLightingConsts.DurationSetting durationSetting)
        {
            int durationCounter = 0;
            switch (durationSetting)
            {
                case ChassisLightingConsts.DurationSetting.Short:
                    durationCounter = 1;
                    break;

                case ChassisLightingConsts.DurationSetting.Medium:
                    durationCounter = 3;
                    break;

                case ChassisLightingConsts.DurationSetting.Long:
                    durationCounter = 6;
                    break;

                default:
                    break;
            }
            return durationCounter;
        }

        /// <summary>
        /// Compares every saved stage color with the working color at the same position by its text
        /// form, then compares the speed. The loops follow the saved data's sizes, so the working
        /// arrays must be at least as large. A stored duration outside 1, 3 and 6 counts as Short
        /// here.
        /// </summary>
        private bool IsColorCycleDataDifferent()
        {
            for (int i = 0; i < _animationSettingData.ColorLoopColorInfo.Count; i++)
            {
                for (int j = 0; j < _animationSettingData.ColorLoopColorInfo[i].Length; j++)
                {
                    if (_animationSettingData.ColorLoopColorInfo[i][j].ToString() != _stageColorInfo[i][j].ToString())
                    {
                        return true;
                    }
                }
            }

            if (GetDurationSetting(_animationSettingData.Duration) != _durationSetting)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies element by element into the destination's existing arrays instead of replacing
        /// them, so other references to those arrays see the new colors; the brushes themselves are
        /// copied as references. It returns without copying on a stage-count mismatch. On a length
        /// mismatch at stage i, stages before i have already been copied.
        /// </summary>
        private void CopyListValue(List<SolidColorBrush[]> source, List<SolidColorBrush[]> destination)
        {
            if (source.Count != destination.Count)
            {
                return;
            }
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].Length != destination[i].Length)
                {
                    return;
                }
                Array.Copy(source[i], destination[i], source[i].Length);
            }
        }

        /// <summary>
        /// System vitals working data, keyed by zone name "1" to "4". Entries are added or replaced
        /// only through RefreshZoneInfos.
        /// </summary>
        private Dictionary<string, SystemVitalsData> zoneInfo = new Dictionary<string, SystemVitalsData>();

        /// <summary>
        /// Publishes the zone's mode and preset as a "SystemVitalData" message. The lookup throws
        /// if the zone has no entry yet.
        /// </summary>
        private void ChangeSystemVitalSettings(string selectedName)
        {
            var data = zoneInfo[selectedName];
            var colorData = new CommonColorPickerData()
            {
                Message = "SystemVitalData",
                SystemVitalMode = (int)data.Mode,
                SystemVitalPreset = (byte)data.Preset
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(colorData);
        }

        /// <summary>
        /// Builds the four system vitals zones, with zone 1 checked. Positions come in triples per
        /// zone (button, polygon, label), so zone k uses entries 3(k−1) to 3(k−1)+2. Every polygon
        /// starts as #424242 until readings arrive. Labels start empty, and SelectZone later writes
        /// the zone's mode name into them.
        /// </summary>
        private ObservableCollection<ChassisLightingInfoValue> GetSystemVitalModeZoneButtonCollection()
        {
            string zoneName1 = "1";
            string zoneName2 = "2";
            string zoneName3 = "3";
            string zoneName4 = "4";

            ScaleTransform scaleTransf = new ScaleTransform(0.58, 0.62);

            List<Point> btnPosition = new List<Point>()
            {
                new Point(274, 36),
                new Point(211, 23),
                new Point(330, 30),

                new Point(414, 172),
                new Point(211, 23),
                new Point(470,165),

                new Point(274, 308),
                new Point(211, 23),
                new Point(330,300),

                new Point(136, 172),
                new Point(211, 23),
                new Point(-120,165),
            };

            return new ObservableCollection<ChassisLightingInfoValue>()
                  {
                      new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {
                           MenuName = Properties.Resources.Text_1, MenuLeft= btnPosition[0].X, MenuTop =btnPosition[0].Y,MenuVisibility=true, MenuLightingCommand=ZoneButtonClickCommand, MenuChecked=true},
                          ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = zoneName1 ,MenuLeft= btnPosition[1].X,MenuTop =btnPosition[1].Y,MenuPolygonBrush=brushConverter.ConvertFromString("#424242") as SolidColorBrush,MenuRenderTransform=scaleTransf, MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone1LightingStyle"] as Style },
                          ZoneLabelMenuItem = new LightingMenuItem(){MenuName=string.Empty,MenuLeft= btnPosition[2].X,MenuTop =btnPosition[2].Y,MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style} },

                           new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {MenuName = Properties.Resources.Text_2, MenuLeft= btnPosition[3].X, MenuTop =btnPosition[3].Y,MenuVisibility=true,MenuLightingCommand=ZoneButtonClickCommand },
                            ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = zoneName2 ,MenuLeft= btnPosition[4].X,MenuTop =btnPosition[4].Y,MenuPolygonBrush=brushConverter.ConvertFromString("#424242") as SolidColorBrush,MenuRenderTransform=scaleTransf, MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone2LightingStyle"] as Style},
                            ZoneLabelMenuItem = new LightingMenuItem(){MenuName=string.Empty,MenuLeft= btnPosition[5].X,MenuTop =btnPosition[5].Y,MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style} },

                                new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {MenuName = Properties.Resources.Text_3, MenuLeft= btnPosition[6].X, MenuTop =btnPosition[6].Y,MenuVisibility=true,MenuLightingCommand=ZoneButtonClickCommand },
                            ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = zoneName3 ,MenuLeft= btnPosition[7].X,MenuTop =btnPosition[7].Y,MenuPolygonBrush=brushConverter.ConvertFromString("#424242") as SolidColorBrush,MenuRenderTransform=scaleTransf,MenuImage="/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png", MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone3LightingStyle"] as Style},
                            ZoneLabelMenuItem = new LightingMenuItem(){MenuName=string.Empty,MenuLeft= btnPosition[8].X,MenuTop =btnPosition[8].Y,MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style} },

                                  new ChassisLightingInfoValue() { ZoneButtonMenuItem = new LightingMenuItem() {MenuName = Properties.Resources.Text_4, MenuLeft= btnPosition[9].X, MenuTop =btnPosition[9].Y,MenuVisibility=true,MenuLightingCommand=ZoneButtonClickCommand },
                            ZoneLightingMenuItem = new LightingZoneMenuItem() { MenuName = zoneName4 ,MenuLeft= btnPosition[10].X,MenuTop =btnPosition[10].Y,MenuPolygonBrush=brushConverter.ConvertFromString("#424242") as SolidColorBrush,MenuRenderTransform=scaleTransf, MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone4LightingStyle"] as Style},
                            ZoneLabelMenuItem = new LightingMenuItem(){MenuName=string.Empty,MenuLeft= btnPosition[11].X,MenuTop =btnPosition[11].Y,MenuVisibility=true, MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone3LabelStyle"] as Style} },
                      };
        }

        /// <summary>
        /// The indexer read fails if the selected zone has no entry, before anything is changed.
        /// The picker's mode and preset are copied into a new record, and RefreshZoneInfos
        /// normalizes the preset before storing it.
        /// </summary>
        private void OnDataChange(TyphonColorPickerControlViewModel.SystemVitalInfo newData)
        {
            var currentZoneName = typhonSelectedZoneItem.MenuName;
            _ = zoneInfo[currentZoneName];
            var newMode = (int)newData.Mode;
            var newPreset = (SystemVitalsPreset)newData.Preset;

            var newSettingData = new SystemVitalsData() { Mode = (SystemVitals)newMode, Preset = newPreset };

            RefreshZoneInfos(currentZoneName, newSettingData);
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Zone name "3" gives index 2 in ZoneButtonCollection, so this expects the system vitals
        /// collection to be the one shown. The zone's label shows its mode name, and the picker is
        /// then told the zone's settings.
        /// </summary>
        private void SelectZone(string zoneName)
        {
            var index = Int32.Parse(zoneName) - 1;
            var zone = ZoneButtonCollection[index].ZoneLabelMenuItem;
            var data = zoneInfo[zoneName];
            zone.MenuName = data.Mode.ToString();

            ChangeSystemVitalSettings(zoneName);
        }

        /// <summary>
        /// Only two presets are stored. Preset1 and Preset2 become Preset2, Preset3 and Preset5
        /// become Preset5, and any other preset falls back to Preset2. The mode is kept as it is.
        /// The entry is added or replaced, and the zone is then selected to refresh its label and
        /// the picker.
        /// </summary>
        private void RefreshZoneInfos(string zoneName, SystemVitalsData data)
        {
            SystemVitalsPreset preset = SystemVitalsPreset.Preset2;
            switch (data.Preset)
            {
                case SystemVitalsPreset.Preset1:
                case SystemVitalsPreset.Preset2:
                    preset = SystemVitalsPreset.Preset2;
                    break;

                case SystemVitalsPreset.Preset3:
                case SystemVitalsPreset.Preset5:
                    preset = SystemVitalsPreset.Preset5;
                    break;

                default:
                    break;
            }

            var settingData = new SystemVitalsData() { Mode = data.Mode, Preset = preset };
            if (!zoneInfo.Keys.Contains(zoneName))
            {
                zoneInfo.Add(zoneName, settingData);
            }
            else
            {
                zoneInfo[zoneName] = settingData;
            }
            SelectZone(zoneName);
        }

        /// <summary>
        /// Reloads every zone from the saved list, then selects the zone that is currently selected
        /// again so the picker shows its restored settings.
        /// </summary>
        private void RestoreSystemVitalSetting()
        {
            RefreshLastSetting_SystemVitals();
            SelectZone(typhonSelectedZoneItem.MenuName);
        }

        /// <summary>
        /// Saved entry i belongs to zone name i + 1, so the third entry fills zone "3". Each entry
        /// passes through RefreshZoneInfos and is therefore normalized.
        /// </summary>
        private void RefreshLastSetting_SystemVitals()
        {
            for (int i = 0; i < _animationSettingData.SystemVitalsInfo.Count; i++)
            {
                string zoneName = (i + 1).ToString();
                var data = _animationSettingData.SystemVitalsInfo[i];
                RefreshZoneInfos(zoneName, data);
            }
        }

        /// <summary>
        /// Only zones present in the saved list are compared, by mode and preset. A saved entry
        /// without a matching zoneInfo key makes the lookup throw.
        /// </summary>
        private bool IsSystemVitalDataDifferent()
        {
            for (int i = 0; i < _animationSettingData.SystemVitalsInfo.Count; i++)
            {
                string zoneName = (i + 1).ToString();
                var oldData = _animationSettingData.SystemVitalsInfo[i];
                var data = zoneInfo[zoneName];
                if (oldData.Mode != data.Mode || oldData.Preset != data.Preset)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Has no effect unless system vitals is the current effect. The recoloring runs on the UI
        /// thread because the zone brushes are bound to the view.
        /// </summary>
        public void UpdateSystemVitalsInfo(Dictionary<SystemVitals, double> systemDatas)
        {
            if (_currentEffect != TyphonLightingEffect.SystemVitals)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var selectTable = new List<SolidColorBrush>();
                for (int i = 0; i < zoneInfo.Values.Count; i++)
                {
                    var settingData = zoneInfo.Values.ToList()[i];
                    // The reading for the zone's mode is cast to int, which truncates toward zero
                    // (57.9 gives index 57). systemDatas must contain every mode in use.
                    // zoneInfo's value order must match the zone order in ZoneButtonCollection.
                    var systemValue = (int)systemDatas[settingData.Mode];
                    if (settingData.Preset == SystemVitalsPreset.Preset2)
                    {
                        selectTable = ColorTableHelper.Gradient1ColorTable;
                    }
                    else
                    {
                        selectTable = ColorTableHelper.Gradient2ColorTable;
                    }
                    ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush = selectTable[systemValue];
                }
            }));
        }

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // FuncType 0 carries GPU data and 1 carries CPU data as JSON text in SendParameter.
            // Each is deserialized and copied into the static fields synchronously on the UI
            // thread, so the copy is finished before the recoloring below is queued.
            PerseusRevMsg message = (PerseusRevMsg)obj;
            if (message.FuncType == 0)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var tempData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, tempData);
                }));
            }
            else if (message.FuncType == 1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var tempData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, tempData);
                }));
            }
            // Readings are always stored, but zones are recolored only in system vitals mode.
            if (_currentEffect != TyphonLightingEffect.SystemVitals)
            {
                return;
            }
            // Queued on the UI thread without waiting. Each zone takes the reading that matches
            // its mode, and a mode not listed below uses 0.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var selectTable = new List<SolidColorBrush>();
                for (int i = 0; i < zoneInfo.Values.Count; i++)
                {
                    var settingData = zoneInfo.Values.ToList()[i];
                    var systemValue = 0;
                    switch (settingData.Mode)
                    {
                        case SystemVitals.CpuUtilization:
                            systemValue = _cpu_Perf_Data.UsageInt;
                            break;
                        case SystemVitals.GpuUtilization:
                            systemValue = _gpu_Perf_Data.UsageInt;
                            break;
                        case SystemVitals.CpuTemperature:
                            systemValue = _cpu_Perf_Data.TemperatureInt;
                            break;
                        case SystemVitals.GpuTemperature:
                            systemValue = _gpu_Perf_Data.TemperatureInt;
                            break;
                        default:
                            break;
                    }
                    // A negative reading such as −1 is raised to 0, so it selects the first table
                    // entry.
                    if (systemValue < 0)
                    {
                        systemValue = 0;
                    }
                    // Preset2 zones use the first gradient table and every other preset uses the
                    // second. After RefreshZoneInfos the only other stored preset is Preset5.
                    if (settingData.Preset == SystemVitalsPreset.Preset2)
                    {
                        selectTable = ColorTableHelper.Gradient1ColorTable;
                    }
                    else
                    {
                        selectTable = ColorTableHelper.Gradient2ColorTable;
                    }
                    ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush = selectTable[systemValue];
                }
            }));
        }
    }
}
