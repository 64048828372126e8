/*
 * Backs a mouse settings page by keeping two copies of the device and DPI settings. The hardware
 * snapshot holds the last values read from the model, and the user copy is edited by the bound
 * properties, sliders and level-count combo. Setters write into the user copy and then recompute
 * Apply/Discard enablement by asking the model whether the user copy differs from its current
 * setting. Navigation, profile changes, device-change notifications and device auto-reports all
 * run the same sequence on the UI dispatcher: reload the model, copy its current settings into
 * both snapshots, rebind the UI, then refresh the buttons. Apply, Discard and Reset push a chosen
 * set of settings to the model, then run that same reload and rebind sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Converter;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Background.Basic;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.ViewModels
{
    public class AccessoryMouseSettingV2ControlViewModel : BindableBase, IViewModelBase
    {
        /// <summary>
        /// Model that reads and writes the mouse; every load and save in this view model goes
        /// through it, and its CurrentDeviceInfo/CurrentDpiInfo are the source for both snapshots.
        /// </summary>
        private readonly IAccessoryMouseSettingModelV2 _accessoryMouseSettingControlModel;
        private IMenuItem _moduleHeader;
        /// <summary>
        /// User-edited DPI table, level count and indicator flag; Apply sends it to the model, and
        /// it is compared with the model to enable Apply and Discard.
        /// </summary>
        private DPILevelDetail _userDpiLevelDetail = new DPILevelDetail();
        private DeviceInfo _userDeviceInfo = new DeviceInfo();
        /// <summary>
        /// Snapshot of the settings last read from the model; Discard writes these values back, and
        /// DPI level reports from the mouse update its level.
        /// </summary>
        private DPILevelDetail _hardwareDpiInfo = new DPILevelDetail();
        private DeviceInfo _hardwareDeviceInfo = new DeviceInfo();
        private McCreeAutoReportHelper _infoHelper;
        /// <summary>
        /// Raised while BindingModelValues pushes model values into bound properties, so setters
        /// skip the button refresh and slider callbacks skip writing back. It is static, so every
        /// instance of this view model shares it.
        /// </summary>
        private static bool isRebindingValues = false;
        /// <summary>
        /// Bounds of the DPI level-count combo (1 to 8 choices); _maxDpiLevel is also the number of
        /// slider items built and the loop bound when enabling them.
        /// </summary>
        private int _minDpiLevel = 1, _maxDpiLevel = 8;

        public AccessoryMouseSettingV2ControlViewModel(IAccessoryMouseSettingModelV2 accessoryMouseSettingControlModel)
        {
            _accessoryMouseSettingControlModel = accessoryMouseSettingControlModel;
            BackgroundImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            ModuleHeader = ModuleHeaderItem;
            // Must run before GetDpiLevelSettingCollection, which indexes _dpiSliderColorList to
            // colour each slider item.
            InitDpiSliderColorList();
            DpiLevelSliderCollection = GetDpiLevelSettingCollection();
            NumberOfLevelsComboBox = GetNumberofLevelsComboBox();
            SensitivityToolTip = GetToolTip(Properties.Resources.Text_ResolutionOfMouseMovementInDPI, PopMsgType.Right);
            DpiIndicatorToolTip = GetToolTip(Properties.Resources.Text_ShowColorOnMouseWheelToReflectDPISetting, PopMsgType.Right);
            PollingRateToolTip = GetToolTip(Properties.Resources.Text_HowOftenTheMousePositionIsReportedBackToPC, PopMsgType.Right);
            LiftDistanceToolTip = GetToolTip(Properties.Resources.Text_DistanceTheMouseCanBeLifted, PopMsgType.Right);
            // Routes two auto-report types from the mouse to handlers that may be called off the
            // UI thread; each handler marshals its UI work to the dispatcher.
            _infoHelper = new McCreeAutoReportHelper(AccessoryEnums.AccessoryType.Mouse_McCree, new Dictionary<ReportType, ReceiveMsg>
            {
                {ReportType.WIRELESS_STATUS_CHANGE, WirelessStatusChange},
                {ReportType.DPI_LV_CHANGE, DPILvChange},
            });
            // Profile-change notifications are subscribed only while the view is active and
            // dropped when it becomes inactive.
            IsActiveChanged += OnActiveChanged;
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            // Marshalled to the dispatcher because it rebinds UI-bound properties; nothing happens
            // when no wired or wireless mouse is connected.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_infoHelper.IsPhysicalAttachedOrWirelessConnected)
                {
                    return;
                }
                _accessoryMouseSettingControlModel.ReloadMouseSetting();
                // When the reload yields no device info, the model's default device and DPI
                // settings are written through SetDeviceInfo/SetDpiInfo before the copies below
                // read them.
                if (_accessoryMouseSettingControlModel.CurrentDeviceInfo == null)
                {
                    _accessoryMouseSettingControlModel.SetDeviceInfo(_accessoryMouseSettingControlModel.DefaultDeviceInfo);
                    _accessoryMouseSettingControlModel.SetDpiInfo(_accessoryMouseSettingControlModel.DefaultDpiInfo);
                }

                // Both snapshots receive the same values, so right after a load the user copy
                // matches the model and Apply/Discard become disabled.
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_hardwareDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_hardwareDpiInfo);
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_userDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_userDpiLevelDetail);
                BindingModelValues();

                UpdateCommonButtonsEnableStatus();
            }));

        }

        private void BindingModelValues()
        {
            // The setters below still write into the user copy, but the raised flag stops them and
            // the slider callbacks from refreshing buttons or writing DPI values back.
            isRebindingValues = true;
            DpiIndicator = _userDpiLevelDetail.DpiIndicatorEnable ? DpiIndicator.On : DpiIndicator.Off;
            // Dictionary lookups: an SDK level with no entry in the converter table throws
            // KeyNotFoundException.
            LiftoffDistance = LiftDistanceConverter.LiftDistanceDictionary_sdk2ui[_userDeviceInfo.LiftCutOffLv];
            PollingRate = PollingRateConverter.ReportRateDictionary_sdk2ui[_userDeviceInfo.ReportRateLv];
            // The combo index is the level count minus _minDpiLevel; for example, 5 supported
            // levels select index 4, which shows the item "5".
            NumberOfLevelsComboBox.MenuSelectedIndex = _userDpiLevelDetail.DpiSupportLevels - _minDpiLevel;

            DpiLevel = _userDeviceInfo.DPILv;
            // The DPILv value cast to int is used directly as the index of the slider item to mark
            // as selected.
            DpiLevelSliderCollection[(int)DpiLevel].MenuChecked = true;

            foreach (DPISettingSliderMenuItem item in DpiLevelSliderCollection)
            {
                // MenuTag holds the DPILv name given in GetDpiLevelSettingCollection, so parsing
                // it recovers the level that the slider represents.
                var currentDpiLv = (DPILv)Enum.Parse(typeof(DPILv), item.MenuTag.ToString());
                // The model stores DPI in steps of _dpiTimes; for example, a stored 32 is shown on
                // the slider as "1600".
                int currentDpiValue = (int)_userDpiLevelDetail.DpiValueTable[currentDpiLv] *_dpiTimes;
                item.MenuData = currentDpiValue.ToString();
            }
            // Runs after the loop because the DPI label is read from the slider's freshly filled
            // MenuData.
            UpdateDpiBrushAndValue((int)DpiLevel);
            isRebindingValues = false;
        }

        /// <summary>
        /// Scale between model DPI units and displayed DPI; BindingModelValues multiplies by it and
        /// OnSliderValueChanged divides by it.
        /// </summary>
        private const int _dpiTimes = 50;

        private Brush _dpiBrush;
        public Brush DpiBrush
        {
            // The getter derives the brush from the colour-list entry for the user copy's DPI
            // level, with an "ff" opaque alpha prefixed to the stored hex colour; the setter
            // raises the change notification.
            get => _dpiBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + _dpiSliderColorList[(int)_userDeviceInfo.DPILv]);
            set => SetProperty(ref _dpiBrush, value);
        }

        private string _dpiValue;
        public string DpiValue
        {
            get => _dpiValue;
            set => SetProperty(ref _dpiValue, value);
        }


        private DpiIndicator _dpiIndicator;
        public DpiIndicator DpiIndicator
        {
            get => _dpiIndicator;
            set
            {
                // The UI On/Off enum maps onto the boolean flag in the user DPI copy; nothing
                // reaches the mouse until Apply.
                if (value == DpiIndicator.On)
                {
                    _userDpiLevelDetail.DpiIndicatorEnable = true;
                }
                else
                {
                    _userDpiLevelDetail.DpiIndicatorEnable = false;
                }

                // The user copy is written before the button refresh, so the difference check sees
                // the new value.
                SetProperty(ref _dpiIndicator, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private DPILv _dpiLevel;
        public DPILv DpiLevel
        {
            get => _dpiLevel;
            set
            {
                // Only the user copy changes here; the hardware snapshot keeps the old level so
                // Discard can restore it.
                _userDeviceInfo.DPILv = value;
                SetProperty(ref _dpiLevel, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private LiftoffDistance _liftoffDistance;
        public LiftoffDistance LiftoffDistance
        {
            get => _liftoffDistance;
            set
            {
                // The UI enum is translated to the SDK lift cut-off level through the converter's
                // UI-to-SDK table.
                _userDeviceInfo.LiftCutOffLv = LiftDistanceConverter.LiftDistanceDictionary_ui2sdk[value];
                SetProperty(ref _liftoffDistance, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private PollingRate _pollingRate;
        public PollingRate PollingRate
        {
            get => _pollingRate;
            set
            {
                // The UI polling rate is translated to the SDK report-rate level through the
                // converter's UI-to-SDK table.
                _userDeviceInfo.ReportRateLv = PollingRateConverter.ReportRateDictionary_ui2sdk[value];
                SetProperty(ref _pollingRate, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private CommonActionButtonViewModel _commonActionButton = null;
        public CommonActionButtonViewModel CommonActionButton
        {
            get
            {
                if (_commonActionButton == null)
                {
                    // Created on first access with CommonButtonClick as the click handler, so
                    // every button access shares one instance.
                    _commonActionButton = new CommonActionButtonViewModel(CommonButtonClick, false);
                }
                return _commonActionButton;
            }
        }

        /// <summary>
        /// Reset is always enabled; Apply and Discard are enabled only when the model reports that
        /// the user copies differ from its current setting. The method does nothing while values
        /// are being rebound.
        /// </summary>
        private void UpdateCommonButtonsEnableStatus()
        {
            if (isRebindingValues)
            {
                return;
            }
            CommonActionButton.ResetButton.MenuEnabled = true;
            CommonActionButton.DiscardButton.MenuEnabled = CommonActionButton.ApplyButton.MenuEnabled = _accessoryMouseSettingControlModel.IsDifferentFromCurrentSetting(_userDeviceInfo, _userDpiLevelDetail);
            isRebindingValues = false;
        }

        private static readonly string Category = "Mouse";
        private async Task CommonButtonClick(object obj)
        {
            // The command parameter is the CommonButtonAction name as a string; Enum.Parse throws
            // on null or an unknown name.
            var action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj as string);
            var eventUiControlName = string.Empty;
            switch (action)
            {
                case CommonButtonAction.ApplyClick:
                    // Apply sends the user copies to the model, and the settings are stored to
                    // flash only when the active profile is the default one.
                    _accessoryMouseSettingControlModel.SetDeviceInfo(_userDeviceInfo);
                    _accessoryMouseSettingControlModel.SetDpiInfo(_userDpiLevelDetail);
                    if(ProfileManager.Instance.CurrentProfile.IsDefault)
                    {
                        _accessoryMouseSettingControlModel.StoreSettingsToFlash();
                    }
                    // Tells other listeners through the pub/sub bus that profile settings were
                    // saved.
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    eventUiControlName = "ApplyClicked"; 
                    break;
                case CommonButtonAction.DiscardClick:
                    // Discard writes the hardware snapshot taken at the last load back to the
                    // model.
                    _accessoryMouseSettingControlModel.SetDeviceInfo(_hardwareDeviceInfo);
                    _accessoryMouseSettingControlModel.SetDpiInfo(_hardwareDpiInfo);
                    eventUiControlName = "DiscardClicked";
                    break;
                case CommonButtonAction.ResetClick:
                    // Reset writes the model's defaults; like Discard, it neither stores to flash
                    // nor publishes the saved event.
                    _accessoryMouseSettingControlModel.SetDeviceInfo(_accessoryMouseSettingControlModel.DefaultDeviceInfo);
                    _accessoryMouseSettingControlModel.SetDpiInfo(_accessoryMouseSettingControlModel.DefaultDpiInfo);
                    eventUiControlName = "ResetClicked";
                    break;
            }

            // After any action the model is reloaded and both snapshots are recopied, so the user
            // copy matches the model again and Apply/Discard end up disabled.
            _accessoryMouseSettingControlModel.ReloadMouseSetting();
            if (_accessoryMouseSettingControlModel.CurrentDeviceInfo != null)
            {
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_hardwareDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_hardwareDpiInfo);
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_userDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_userDpiLevelDetail);

                BindingModelValues();
            }

            UpdateCommonButtonsEnableStatus();
            // Notifies the background lighting process over the named pipe after each button
            // action.
            SendPipeMessage(SyncLightingCommand.NotifyLightingChange);
				// One GUID ties the custom dimension, the tracked event and the App Center event
				// together as a single user action.
				var guid = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(guid, 19, "D&A_PHOTON");
            AnalyticsLocator.AnalyticsService.TrackEvent(guid, Category, eventUiControlName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={guid}, Category=mouse, Action={eventUiControlName}");
            // The method contains no real awaits; this only satisfies the async Task signature
            // that the button view model expects.
            await Task.CompletedTask;
        }

        private TooltipControlViewModel _sensitivityToolTip;
        public TooltipControlViewModel SensitivityToolTip
        {
            get => _sensitivityToolTip;
            set => SetProperty(ref _sensitivityToolTip, value);
        }
        private TooltipControlViewModel _dpiIndicatorToolTip;
        public TooltipControlViewModel DpiIndicatorToolTip
        {
            get => _dpiIndicatorToolTip;
            set => SetProperty(ref _dpiIndicatorToolTip, value);
        }
        private TooltipControlViewModel _pollingRateToolTip;
        public TooltipControlViewModel PollingRateToolTip
        {
            get => _pollingRateToolTip;
            set => SetProperty(ref _pollingRateToolTip, value);
        }
        private TooltipControlViewModel _liftDistanceToolTip;
        public TooltipControlViewModel LiftDistanceToolTip
        {
            get => _liftDistanceToolTip;
            set => SetProperty(ref _liftDistanceToolTip, value);
        }

        /// <summary>
        /// Builds a tooltip with the given text and pop direction, with its tip button enabled so
        /// it can be opened.
        /// </summary>
        private TooltipControlViewModel GetToolTip(string tipsContext, PopMsgType popDirection)
        {
            return new TooltipControlViewModel(tipsContext, popDirection)
            {
                TipButton =
                {
                    MenuEnabled = true
                }
            };
        }

        private ComboBoxMenuItem _numberOfLevelsComboBox;
        public ComboBoxMenuItem NumberOfLevelsComboBox
        {
            get => _numberOfLevelsComboBox;
            set => SetProperty(ref _numberOfLevelsComboBox, value);
        }

        /// <summary>
        /// The combo index becomes a level count, for example index 3 gives 4 levels. Unlike the
        /// other settings, the change is written to the model at once instead of waiting for Apply.
        /// </summary>
        private void ComboBoxChange(ComboBoxMenuItem obj)
        {
            int newLevel = obj.MenuSelectedIndex;
            int newNumberOfLev = _minDpiLevel + newLevel;

            var oldNumberOfLev = _userDpiLevelDetail.DpiSupportLevels;
            _userDpiLevelDetail.SetDpiSupportLevels(newNumberOfLev);
            // Also updates the model's current DPI info, so the later difference check compares
            // against the new count.
            _accessoryMouseSettingControlModel.CurrentDpiInfo.SetDpiSupportLevels(newNumberOfLev);
            // Sliders at positions at or above the new count are disabled; for example, 4 levels
            // leave sliders 0 to 3 enabled.
            for (int i = 0; i < _maxDpiLevel; i++)
            {
                DpiLevelSliderCollection[i].MenuEnabled = i < newNumberOfLev;
            }
            // When the count shrinks below the selected level, selection moves to the highest
            // remaining level; for example, going from 6 to 4 levels with level index 5 selected
            // moves it to index 3.
            if (newNumberOfLev < oldNumberOfLev && newNumberOfLev <= (int) _userDeviceInfo.DPILv)
            {
                var target = newNumberOfLev - 1;
                DpiLevelSliderCollection[target].MenuChecked = true;
                _userDeviceInfo.DPILv = (DPILv)(byte)target;
                UpdateDpiBrushAndValue(target);
                // A failed device write logs and returns before the DPI info is written, reloaded
                // or the buttons refreshed.
                if (!_accessoryMouseSettingControlModel.SetDeviceInfo(_userDeviceInfo))
                {
                    this.LogError("[AccessoryMouseSettingV2] ComboBoxChange: _accessoryMouseSettingControlModel.SetDeviceInfo FAIL");
                    return;
                }
            }
            // A failed DPI write logs and returns, skipping the reload and button refresh.
            if(!_accessoryMouseSettingControlModel.SetDpiInfo(_userDpiLevelDetail))
            {
                this.LogError("[AccessoryMouseSettingV2] ComboBoxChange: _accessoryMouseSettingControlModel.SetDpiInfo FAIL");
                return;
            }
            // Only the model is refreshed here; the user and hardware copies are not recopied.
            _accessoryMouseSettingControlModel.ReloadMouseSetting();
            UpdateCommonButtonsEnableStatus();
        }

        private void UpdateDpiBrushAndValue(int target)
        {
            // The label takes the slider's MenuData, so that item's MenuData must already have
            // been filled by BindingModelValues.
            DpiBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + _dpiSliderColorList[target]);
            DpiValue = DpiLevelSliderCollection[target].MenuData;
        }

        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand => _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ComboBoxChange));

        /// <summary>
        /// Builds one combo entry per allowed level count, from _minDpiLevel to _maxDpiLevel, shown
        /// as the number and tagged "NumOfLevels_n".
        /// </summary>
        private ComboBoxMenuItem GetNumberofLevelsComboBox()
        {
            var collection = new ObservableCollection<IMenuItem>();
            for (int i = _minDpiLevel; i <= _maxDpiLevel; i++)
            {
                var menuName = i.ToString();
                var menuData = $"NumOfLevels_{i}";
                collection.Add(new MenuItem
                {
                    MenuName = menuName,
                    MenuData = menuData
                });
            }

            return new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = collection,
                AutomationPropertyName = Properties.Resources.Text_NumberOfLevels
            };
        }

        private bool _warningViewVisibility;
        public bool WarningViewVisibility
        {
            get => _warningViewVisibility;
            set => SetProperty(ref _warningViewVisibility, value);
        }

        public string WirelessLostConnectionText => IXVEVO.Omen.Core.UI.Common.Properties.Resources.Accessory_MouseDongoLostConnection;

        /// <summary>
        /// Handles a DPI level reported by the mouse and ignores it when ProfileManager reports
        /// that OCC is not active. The level is stored on the helper immediately; the UI work runs
        /// on the dispatcher.
        /// </summary>
        private void DPILvChange(object sender, object msg)
        {
            if (!ProfileManager.Instance.IsOccActived)
            {
                return;
            }
            var dpiLv = (DPILv)msg;
            _infoHelper.DPILevel = (int)dpiLv;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The hardware snapshot always takes the reported level, even when the user copy
                // rejects it below.
                _hardwareDeviceInfo.DPILv = dpiLv;
                // currently when profile contains more DPI levels than current hardware config, setting dpi level is not allowed
                if ((int)dpiLv < _userDpiLevelDetail.DpiSupportLevels)
                {
                    // The level is accepted into the user copy and the model's current info only
                    // when it is below the configured level count.
                    _accessoryMouseSettingControlModel.CurrentDeviceInfo.DPILv = _userDeviceInfo.DPILv = dpiLv;
                }


                BindingModelValues();
                UpdateCommonButtonsEnableStatus();
            }));
        }
        private void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null message or one that is not WirelessInfo counts as disconnected and shows
                // the warning view.
                var wirelessInfo = msg as WirelessInfo;
                var isWirelessConnected = wirelessInfo != null && wirelessInfo.IsConnected;
                WarningViewVisibility = !isWirelessConnected;
                if (isWirelessConnected)
                {
                    _accessoryMouseSettingControlModel.ReloadMouseSetting();
                    // If reloading yields no device info, the previously bound values stay
                    // unchanged.
                    if (_accessoryMouseSettingControlModel.CurrentDeviceInfo == null)
                    {
                        return;
                    }

                    _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_hardwareDeviceInfo);
                    _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_hardwareDpiInfo);
                    _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_userDeviceInfo);
                    _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_userDpiLevelDetail);
                    BindingModelValues();
                    UpdateCommonButtonsEnableStatus();
                }
            }));
        }

        /// <summary>
        /// Slider callback: the DPI label follows only the selected slider. Integer division
        /// converts the displayed value to model units; for example, "1625" becomes 32.
        /// </summary>
        protected virtual void OnSliderValueChanged(DPISettingSliderMenuItem obj)
        {
            if (obj.MenuChecked)
            {
                DpiValue = obj.MenuData;
            }

            var targeDpiLv = (DPILv)Enum.Parse(typeof(DPILv), obj.MenuTag.ToString());
            int modelDpiValue = int.Parse(obj.MenuData) / _dpiTimes;
            if (isRebindingValues)
            {
                return;
            }
            // Only the user DPI table changes; the new value reaches the mouse on Apply.
            _userDpiLevelDetail.SetDpiValue(targeDpiLv, modelDpiValue);
            UpdateCommonButtonsEnableStatus();
        }


        private List<string> _dpiSliderColorList;
        private List<SolidColorBrush> _dpiSliderBrushList = new List<SolidColorBrush>();
        /// <summary>
        /// Loads a JSON array of hex colour strings embedded in the assembly; the position of each
        /// colour in the list is the DPI level it colours.
        /// </summary>
        private void InitDpiSliderColorList()
        {
            var JsonName = "IXVEVO.Omen.AccessoryMouseSettingModuleV2.JSON.DpiIndicatorColor.json";
            Assembly currentAssem = Assembly.GetExecutingAssembly();
            using (Stream stream = currentAssem.GetManifestResourceStream(JsonName))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    string res = sr.ReadToEnd();
                    _dpiSliderColorList = JsonConvert.DeserializeObject<List<string>>(res);
                }
            }

            int index = 0;
            foreach (var item in _dpiSliderColorList)
            {
                // Each colour gets an "ff" opaque alpha prefix before conversion to a brush.
                _dpiSliderBrushList.Add((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + _dpiSliderColorList[index++]));
            }
        }

        private ObservableCollection<IMenuItem> _dpiLevelSliderCollection;
        public ObservableCollection<IMenuItem> DpiLevelSliderCollection
        {
            get => _dpiLevelSliderCollection;
            set => SetProperty(ref _dpiLevelSliderCollection, value);
        }

        /// <summary>
        /// cmdData is a DPILv name taken from a slider's MenuTag; the matching slider's position
        /// selects the level, the brush and the label.
        /// </summary>
        private void DpiSelectorClick(string cmdData)
        {
            for (int i = 0; i < DpiLevelSliderCollection.Count; i++)
            {
                if (cmdData == (string)((DPISettingSliderMenuItem)DpiLevelSliderCollection[i]).MenuTag)
                {
                    // Writes the user copy's level directly instead of going through the DpiLevel
                    // property.
                    _userDeviceInfo.DPILv = (DPILv)Enum.Parse(typeof(DPILv), cmdData);
                    UpdateDpiBrushAndValue(i);
                    break;
                }
            }
            UpdateCommonButtonsEnableStatus();
        }

        private DelegateCommand<string> _dpiSelectorCommand;
        public DelegateCommand<string> DpiSelectorCommand => _dpiSelectorCommand ?? (_dpiSelectorCommand = new DelegateCommand<string>(DpiSelectorClick));

        /// <summary>
        /// Builds _maxDpiLevel slider items. The nth item is tagged with the nth name from
        /// Enum.GetNames, which lists names in order of their underlying values. Items start
        /// disabled with no data; BindingModelValues and ComboBoxChange fill and enable them.
        /// </summary>
        public ObservableCollection<IMenuItem> GetDpiLevelSettingCollection()
        {
            var collection = new ObservableCollection<IMenuItem>();
            var dpiValues = Enum.GetNames(typeof(DPILv));
            for (int i = 0; i < _maxDpiLevel; i++)
            {
                // MenuBorderBrush uses the level colour opaque ("ff") and MenuBorderBrush2 uses it
                // half-transparent ("80"); only the first item shows slider info.
                var model = new DPISettingSliderMenuItem
                {
                    MenuTag = dpiValues[i],
                    MenuName =  $"{Properties.Resources.Text_Level} {(i+1).ToString()}",
                    MenuData = string.Empty,
                    MenuCommand = DpiSelectorCommand,
                    MenuEnabled = false,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + _dpiSliderColorList[i]),
                    MenuBorderBrush2 = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#80" + _dpiSliderColorList[i]),
                    IsShowSliderInfo = i != 0 ? false : true,
                    AutomationPropertyName = $"{Properties.Resources.Text_Sensitivity_DPI}{Properties.Resources.Text_Level} {(i+1).ToString()}",
                    SliderValueChangeHandle = OnSliderValueChanged
                };
                collection.Add(model);
            }
            return collection;
        }

        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        private string _backgroundImage;
        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        /// <summary>
        /// Returns a new MenuItem on each read; the constructor stores one instance in
        /// ModuleHeader.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem()
        {
            MenuName = Properties.Resources.Text_Settings,
            MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style,
        };
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }

        /// <summary>
        /// Nothing is released; event and profile unsubscription happen in OnNavigatedFrom and when
        /// IsActive becomes false.
        /// </summary>
        public void Dispose()
        {
        }

        #region IRegionAware

        private bool _isActive;

        /// <summary>
        /// IsActiveChanged fires only on an actual change, so profile subscribe and unsubscribe
        /// stay paired.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Steps run in order: query device status, register report handlers, show the warning when
        /// disconnected, then load and bind settings. It returns early when no mouse is connected
        /// or the model has no device info.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            //1. register callback event
            await _infoHelper.UpdateDeviceStatus();
            _infoHelper.RegisterEvents();
            WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;
            if (!_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                return;
            }
            // The target hardware ID is set before the reload so the model reads the connected
            // mouse.
            _accessoryMouseSettingControlModel.TargetInfo = _infoHelper.CurrentHWID;
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);

            //2. get current setting
            _accessoryMouseSettingControlModel.ReloadMouseSetting();
            if (_accessoryMouseSettingControlModel.CurrentDeviceInfo == null)
            {
                return;
            }
            _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_hardwareDeviceInfo);
            _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_hardwareDpiInfo);
            _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_userDeviceInfo);
            _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_userDpiLevelDetail);

            //3. Binding UI values and update common button
            BindingModelValues();

            UpdateCommonButtonsEnableStatus();
            var guid = Guid.NewGuid().ToString();
            // The view is tracked only after a successful load and bind.
            AnalyticsLocator.AnalyticsService.TrackView(guid, "Settings");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={guid}, ViewData=Settings");
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Reverses the registrations made in OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _infoHelper.UnRegisterEvents();
            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Only device changes whose PID maps to this mouse type are handled. If reloading leaves
        /// no device info, the existing values are kept.
        /// </summary>
        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (!DeviceModel.PidTable.ContainsKey(obj.Pid) || DeviceModel.PidTable[obj.Pid] != AccessoryEnums.AccessoryType.Mouse_McCree)
            {
                return;
            }
            await _infoHelper.UpdateDeviceStatus();
            WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;
            if (!_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                return;
            }
            // Awaiting the dispatcher operation makes the handler finish only after the reload and
            // rebind have run on the UI thread.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _accessoryMouseSettingControlModel.TargetInfo = _infoHelper.CurrentHWID;
                _accessoryMouseSettingControlModel.ReloadMouseSetting();
                if (_accessoryMouseSettingControlModel.CurrentDeviceInfo == null)
                {
                    return;
                }

                // Both snapshots receive the reloaded values, so any unapplied edits are dropped
                // when the device changes.
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_userDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_userDpiLevelDetail);
                _accessoryMouseSettingControlModel.CurrentDeviceInfo.SettingCopyTo(_hardwareDeviceInfo);
                _accessoryMouseSettingControlModel.CurrentDpiInfo.SettingCopyTo(_hardwareDpiInfo);
                BindingModelValues();
                UpdateCommonButtonsEnableStatus();
            }));
        }

        /// <summary>
        /// Wraps the lighting command in a PerseusRevMsg; async void, so callers do not wait for
        /// the send or observe its failures.
        /// </summary>
        private async void SendPipeMessage(SyncLightingCommand cmd)
        {
            PerseusRevMsg rev_msg = new PerseusRevMsg
            {
                SendParameter = cmd
            };
            await _pipeClient.SendMsgAsync(rev_msg);
        }
        /// <summary>
        /// The pipe name is suffixed with the current process's session id so the client connects
        /// to the background process in the same session.
        /// </summary>
        private PipeClientV2 _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.AccessoryMousePadLighting" + Process.GetCurrentProcess().SessionId, null, false);
        #endregion IRegionAware
    }
}
