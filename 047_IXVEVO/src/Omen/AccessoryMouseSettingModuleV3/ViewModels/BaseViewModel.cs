/*
 * A Prism view model for a mouse settings page that keeps the on-screen controls and a mouse
 * settings model in step. Each editable property setter writes its value into the model's Current
 * settings and then refreshes the Apply and Discard buttons from the model's comparison with the
 * Original settings. BindingModelValues copies model values back into the properties while a
 * shared static flag blocks those write-backs and button updates. Navigation loads settings and
 * registers the device, setting and auto-report handlers. Apply, Discard and Reset push one
 * settings set to the device and then reload and rebind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.ViewModels
{
    public class BaseViewModel : BindableBase, INavigationAware, IActiveAware
    {
        private IMenuItem? _moduleHeader;

        /// <summary>
        /// Settings model shared with subclasses; it holds Current, Original and Default copies of
        /// device, DPI, motion and angle-snapping data.
        /// </summary>
        protected AccessoryMouseSettingControlModelV3 _model;
        /// <summary>
        /// Static, so one flag is shared by every instance of this class and its subclasses; while
        /// it is true, UpdateCommonButtonsEnableStatus and OnSliderValueChanged return early.
        /// </summary>
        private static bool isRebindingValues;

        public string BackgroundImage
        {
            // Pack URI that points to a dark background image inside the common UI assembly.
            get { return "/IXVEVO.Omen.Core.UI.Common;component/Assets/" + "omen-control-bgd-dark.png"; }
        }

        public IMenuItem ModuleHeader
        {
            get
            {
                return _moduleHeader ??= new MenuItem
                {
                    MenuName = Resources.Nav_Bar_Settings
                };
            }
        }

        public AccessoryAutoReportHelper? _infoHelper;
        public AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                // Created on first use and routes button-press reports to ButtonPressedAutoReport
                // and wireless-status reports to WirelessStatusChange, for the device type taken
                // from the model.
                return _infoHelper ??= new AccessoryAutoReportHelper(_model.Type, new()
                {
                    [ReportType.ButtonPressedInfoReport] = ButtonPressedAutoReport,
                    [ReportType.WirelessStatus] = WirelessStatusChange
                },
                30);
            }
        }

        /// <summary>
        /// Scale between slider text and the values in the DPI table: a table value of 16 is shown
        /// as "800", and "800" is stored back as 16.
        /// </summary>
        private const int _dpiTimes = 50;

        private LiftDistanceConverter _liftDistanceConverter;
        public LiftDistanceConverter LiftDistanceConverter
        {
            get
            {
                // Built lazily because it needs the model's default lift-off value, which is only
                // read once the model exists.
                if (_liftDistanceConverter == null)
                    _liftDistanceConverter = new LiftDistanceConverter(_model.DataHelper.DefaultLiftOff);
                return _liftDistanceConverter;
            }
        }

        private bool _isActive;
        public event EventHandler IsActiveChanged;

        private TooltipControlViewModel _sensitivityToolTip;
        private TooltipControlViewModel _dpiIndicatorToolTip;
        private TooltipControlViewModel _pollingRateToolTip;
        private TooltipControlViewModel _liftDistanceToolTip;
        private TooltipControlViewModel _accelerationToolTip;
        private TooltipControlViewModel _angleSnappingToolTip;

        public TooltipControlViewModel SensitivityToolTip
        {
            get { return _sensitivityToolTip; }
            set { SetProperty(ref _sensitivityToolTip, value); }
        }
        public TooltipControlViewModel DpiIndicatorToolTip
        {
            get { return _dpiIndicatorToolTip; }
            set { SetProperty(ref _dpiIndicatorToolTip, value); }
        }
        public TooltipControlViewModel PollingRateToolTip
        {
            get { return _pollingRateToolTip; }
            set { SetProperty(ref _pollingRateToolTip, value); }
        }
        public TooltipControlViewModel LiftDistanceToolTip
        {
            get { return _liftDistanceToolTip; }
            set { SetProperty(ref _liftDistanceToolTip, value); }
        }
        public TooltipControlViewModel AccelerationToolTip
        {
            get { return _accelerationToolTip; }
            set { SetProperty(ref _accelerationToolTip, value); }
        }
        public TooltipControlViewModel AngleSnappingToolTip
        {
            get { return _angleSnappingToolTip; }
            set { SetProperty(ref _angleSnappingToolTip, value); }
        }

        /// <summary>
        /// Every tooltip built here has its tip button's menu enabled and gets empty strings for
        /// the other text arguments.
        /// </summary>
        private TooltipControlViewModel GetToolTip(string tipsContext, PopMsgType popDirection)
        {
            return new TooltipControlViewModel(tipsContext, popDirection, null, "", "", "")
            {
                TipButton = { MenuEnabled = true }
            };
        }

        private ComboBoxMenuItem? _numberOfLevelsComboBox;
        public ComboBoxMenuItem? NumberOfLevelsComboBox
        {
            get
            {
                if (_numberOfLevelsComboBox == null)
                {
                    // Built on first read, so the combo box is only created when a binding or
                    // BindingModelValues asks for it.
                    _numberOfLevelsComboBox = GetNumberofLevelsComboBox();
                }
                return _numberOfLevelsComboBox;
            }
            set { SetProperty(ref _numberOfLevelsComboBox, value); }
        }

        /// <summary>
        /// Changes the number of supported DPI levels and writes it to the device at once, without
        /// waiting for Apply.
        /// </summary>
        void ComboBoxChange(ComboBoxMenuItem obj)
        {
            int index = obj.MenuSelectedIndex;
            // The selected index is zero-based, so index 3 means 4 levels.
            int numOfLevels = index + 1;
            _model.CurrentDpiInfo.SetDPISupportLevels((byte)numOfLevels);
            _model.OriginalDpiInfo.SetDPISupportLevels((byte)numOfLevels);

            for (int i = 0; i < 8; ++i)
            {
                // With 4 levels, sliders 0 to 3 are enabled and sliders 4 to 7 are disabled.
                DpiLevelSliderCollection[i].MenuEnabled = i < numOfLevels;

                // Each disabled level has its Current value reset to the Original value, and its
                // slider text is rebuilt from the table times 50.
                if (i > numOfLevels - 1)
                {
                    // 這裡要保證督要set到原始的值
                    _model.CurrentDpiInfo.SetDPIValue((DPILv)(byte)i, _model.OriginalDpiInfo.DpiValueTable[(DPILv)(byte)i]);
                    var dpiLv = (DPILv)Enum.Parse(typeof(DPILv), ((DPISettingSliderMenuItem)DpiLevelSliderCollection[i]).MenuTag.ToString());
                    int value = _model.CurrentDpiInfo.DpiValueTable[dpiLv] * _dpiTimes;
                    ((DPISettingSliderMenuItem)DpiLevelSliderCollection[i]).MenuData = value.ToString();
                }
            }

            // If the active level is at or above the new count, it is clamped to the last allowed
            // level in both Current and Original. For example, active level 5 with 4 levels
            // becomes level 3, and that slider is checked.
            if (numOfLevels <= _model.CurrentDeviceInfo._resolutionLevel)
            {
                int resolutionLevel = numOfLevels - 1;
                _model.CurrentDeviceInfo._resolutionLevel = (byte)resolutionLevel;
                _model.OriginalDeviceInfo._resolutionLevel = (byte)resolutionLevel;

                DpiLevelSliderCollection[resolutionLevel].MenuChecked = true;
                UpdateDpiBrushAndValue(resolutionLevel);
            }

            // The Original copies are sent, not Current, so pending slider edits on the enabled
            // levels stay unapplied. A failed write is only logged.
            bool ret = _model.SetDpiInfoToDevice(_model.OriginalDpiInfo);
            if (!ret)
            {
                this.LogInfo("SetDpiInfoToDevice failed when change support DPI level.");
            }

            ret = _model.SetDeviceInfoToDevice(_model.OriginalDeviceInfo);
            if (!ret)
            {
                this.LogInfo("SetDeviceInfoToDevice failed when change support DPI level.");
            }

            UpdateCommonButtonsEnableStatus();
        }

        private void UpdateDpiBrushAndValue(int target)
        {
            // Colour list entries are hex RGB; prefixing "#ff" gives a fully opaque brush for the
            // active level.
            DpiBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + DpiSliderColorList[target]);
            DpiValue = DpiLevelSliderCollection[target].MenuData;
        }

        private DelegateCommand<ComboBoxMenuItem>? _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get
            {
                // Created lazily and handed to the combo box, so each selection change calls
                // ComboBoxChange with the combo box itself.
                return _comboBoxSelectedChangeCommand ??= new DelegateCommand<ComboBoxMenuItem>(ComboBoxChange);
            }
        }

        ComboBoxMenuItem GetNumberofLevelsComboBox()
        {
            var items = new ObservableCollection<IMenuItem>();
            // Eight entries shown as "1" to "8". An entry's index plus one is the level count,
            // which matches how ComboBoxChange and BindingModelValues convert between the two.
            for (int i = 0; i < 8; i++)
            {
                string display = (i + 1).ToString() ?? "";
                string data = "NumOfLevels_" + (i + 1).ToString();
                items.Add(new MenuItem
                {
                    MenuName = display,
                    MenuData = data
                });
            }

            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = items
            };
        }

        private Brush _dpiBrush;
        public Brush DpiBrush
        {
            get { return _dpiBrush; }
            set { SetProperty(ref _dpiBrush, value); }
        }

        private string _dpiValue;
        public string DpiValue
        {
            get { return _dpiValue; }
            set { SetProperty(ref _dpiValue, value); }
        }

        private DpiIndicator _dpiIndicator;
        public DpiIndicator DpiIndicator
        {
            get { return _dpiIndicator; }
            set
            {
                // Only DpiIndicator.On enables the indicator; any other value disables it.
                _model.CurrentDpiInfo.DpiIndicatorEnable = (value == DpiIndicator.On);
                SetProperty(ref _dpiIndicator, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private PollingRate _pollingRate;
        public PollingRate PollingRate
        {
            get { return _pollingRate; }
            set
            {
                // The UI enum is mapped to the device's report-rate level through the converter's
                // lookup table before being stored in the Current device info.
                _model.CurrentDeviceInfo._reportRateLevel =
                    (byte)PollingRateConverter.ReportRateDictionary_ui2sdk[value];
                SetProperty(ref _pollingRate, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private LiftoffDistance _liftoffDistance;
        public LiftoffDistance LiftoffDistance
        {
            get { return _liftoffDistance; }
            set
            {
                _model.CurrentDeviceInfo._liftCutOffLevel = (byte)LiftDistanceConverter.LiftDistanceDictionary_ui2sdk[value];
                SetProperty(ref _liftoffDistance, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private bool _liftoffViewVisibility;
        public bool LiftoffViewVisibility
        {
            // The getter reads the model's lift-off support flag, so the stored field does not
            // affect what bindings see.
            get { return _model.SupportLiftOff; }
            set { SetProperty(ref _liftoffViewVisibility, value);}
        }

        private List<string> _dpiSliderColorList;
        public List<string> DpiSliderColorList
        {
            get
            {
                // Filled on first use by the model from a preset JSON file. The slider code reads
                // indices 0 to 7, so the list needs at least eight entries.
                if (_dpiSliderColorList == null)
                    _model.LoadPresetDpiIndicatorColorFromJsonFile(ref _dpiSliderColorList);
                return _dpiSliderColorList;
            }
        }

        private ObservableCollection<IMenuItem> _dpiLevelSliderCollection;
        public ObservableCollection<IMenuItem> DpiLevelSliderCollection
        {
            get
            {
                if (_dpiLevelSliderCollection == null)
                {
                    _dpiLevelSliderCollection = GetDpiLevelSettingCollection();
                }
                return _dpiLevelSliderCollection;
            }
            set { SetProperty(ref _dpiLevelSliderCollection, value); }
        }

        private DelegateCommand<string>? _dpiSelectorCommand;
        public DelegateCommand<string> DpiSelectorCommand
        {
            get
            {
                return _dpiSelectorCommand ??= new DelegateCommand<string>(DpiSelectorClick);
            }
        }

        public DataTemplate Dpilevelsliderdatatemplate
        {
            get
            {
                // The slider item template comes from the model, so subclasses can supply a
                // different look through their model.
                return _model.DpiLevelSliderDatatemplate;
            }
        }

        public ObservableCollection<IMenuItem> GetDpiLevelSettingCollection()
        {
            var items = new ObservableCollection<IMenuItem>();
            // The first eight DPILv names become the slider tags; the other handlers parse a tag
            // back into a DPILv.
            var names = Enum.GetNames(typeof(DPILv));
            for (int i = 0; i < 8; ++i)
            {
                var item = new DPISettingSliderMenuItem
                {
                    MenuTag = names[i],
                    MenuName = Resources.Text_Level + " " + (i + 1).ToString(),
                    MenuData = string.Empty,
                    MenuCommand = DpiSelectorCommand,

                    MenuEnabled = false,
                    MenuChecked = false,
                    MenuVisibility = true,

                    MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ff" + DpiSliderColorList[i]),
                    MenuBorderBrush2 = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#80" + DpiSliderColorList[i]),

                    IsShowSliderInfo = (i == 0) ? true : false,
                };

                // Every slider's value change goes through OnSliderValueChanged, which updates
                // CurrentDpiInfo unless a rebind is in progress.
                item.SliderValueChangeHandle += OnSliderValueChanged;

                items.Add(item);
            }
            return items;
        }

        private DPILv _dpiLevel;
        public DPILv DpiLevel
        {
            get { return _dpiLevel; }
            set
            {
                // Stores the level as a byte index, so DPILv's first member maps to 0.
                _model.CurrentDeviceInfo._resolutionLevel = (byte)value;
                SetProperty(ref _dpiLevel, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private CommonActionButtonViewModel _commonActionButton;
        public CommonActionButtonViewModel CommonActionButton
        {
            get { return _commonActionButton; }
            set { SetProperty(ref _commonActionButton, value); }
        }

        CommonActionButtonViewModel GetCommonActionButton(CommonActionButtonViewModel.ButtonClickEvent callback)
        {
            // Apply and Discard start disabled until an edit makes the model report a difference;
            // Reset is always available.
            return new CommonActionButtonViewModel(callback)
            {
                ApplyButton = { MenuEnabled = false },
                DiscardButton = { MenuEnabled = false },
                ResetButton = { MenuEnabled = true },
            };
        }

        private uint _accelerationValue;
        public uint AccelerationValue
        {
            get { return _accelerationValue; }
            set
            {
                _model.CurrentMotionData.AccelerationValue = value;
                SetProperty(ref _accelerationValue, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private bool _precisionPointer;
        public bool PrecisionPointer
        {
            get { return _precisionPointer; }
            set
            {
                _model.CurrentMotionData.PrecisionPointer = value;
                SetProperty(ref _precisionPointer, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        public virtual Visibility ASSliderModeVisibility
        {
            get
            {
                // Collapsed here; subclasses can override it to show the angle-snapping slider
                // mode.
                return Visibility.Collapsed;
            }
        }

        private AngleSnappingLv _angleSnappingValue;

        public AngleSnappingLv AngleSnappingValue
        {
            get { return _angleSnappingValue; }
            set
            {
                _model.CurrentAngleSnapping = value;
                SetProperty(ref _angleSnappingValue, value);
                UpdateCommonButtonsEnableStatus();
            }
        }

        private bool _warningViewVisibility;
        public bool WarningViewVisibility
        {
            get { return _warningViewVisibility; }
            set { SetProperty(ref _warningViewVisibility, value); }
        }
        public string WirelessLostConnectionText
        {
            get { return Resources.Accessory_MouseDongoLostConnection; }
        }
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The event is raised only on a real change, so the profile subscription in
                // OnActiveChanged is not added twice for one activation.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public BaseViewModel()
        {
            CommonActionButton = GetCommonActionButton(CommonButtonClick);
            SensitivityToolTip = GetToolTip(Resources.Text_ResolutionOfMouseMovementInDPI, PopMsgType.Right);
            DpiIndicatorToolTip = GetToolTip(Resources.Text_ShowColorOnMouseWheelToReflectDPISetting, PopMsgType.Right);
            PollingRateToolTip = GetToolTip(Resources.Text_HowOftenTheMousePositionIsReportedBackToPC, PopMsgType.Right);
            LiftDistanceToolTip = GetToolTip(Resources.Text_DistanceTheMouseCanBeLifted, PopMsgType.Right);
            AccelerationToolTip = GetToolTip(Resources.TipAcceleration, PopMsgType.Right);
            AngleSnappingToolTip = GetToolTip(Resources.TipAngleSnapping, PopMsgType.Right);
            // Ties the profile-change subscription to the active state; see OnActiveChanged.
            IsActiveChanged += OnActiveChanged;
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                // Profile changes are handled only while this view is active and are unsubscribed
                // when it becomes inactive.
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            // The reload and rebind run on the UI thread because they set bound properties.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _model.LoadMouseSettingFromReg();
                // Without Original device info there is nothing to bind, so the view keeps its
                // previous values.
                if (_model.OriginalDeviceInfo == null) return;
                BindingModelValues();
                UpdateCommonButtonsEnableStatus();
            });
        }

        async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Reacts only to devices whose PID is in the table and maps to this model's device
            // type; other devices are ignored.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) &&
                DeviceModel.PidTable[obj.Pid] == _model.Type)
            {

                await InfoHelper.UpdateDeviceStatus();
                // The warning is shown whenever the mouse is neither physically attached nor
                // connected wirelessly. Settings are reloaded only when it is connected.
                WarningViewVisibility = !(InfoHelper.IsPhysicalAttachedOrWirelessConnected);
                if (InfoHelper.IsPhysicalAttachedOrWirelessConnected)
                {
                    _model.LoadMouseSettingFromReg();
                    if (_model.OriginalDeviceInfo == null) return;
                    BindingModelValues();
                    UpdateCommonButtonsEnableStatus();
                }
            }
        }

        void SysSettingChangeEventHandler(SettingChangeEventObject obj)
        {
            bool canUpdateBtnStatus = false;
            // The flag combination equals 0x71. The payload object is halved before it is stored;
            // for example, 20 becomes an acceleration of 10.
            if ((int)obj.Payload.Flags == (int)(0x1 | 0x10 | 0x20 | 0x40)) //113
            {
                var val = (uint)obj.Payload.Object / 2;
                canUpdateBtnStatus = _model.SyncMotionDataFromEvent(0x1 | 0x10 | 0x20 | 0x40, val);
                // AccelerationValue's setter also writes into the model and refreshes the buttons.
                AccelerationValue = val;
            }
            else if ((int)obj.Payload.Flags == (int)0x4) //4
            {
                // The payload is read as a sequence of uint values, and precision pointer is on
                // when its third element is 1.
                bool val = ((System.Collections.IEnumerable)obj.Payload.Object).Cast<uint>().Select(x => x).ToArray()[2] == 1;
                canUpdateBtnStatus = _model.SyncMotionDataFromEvent(0x4, val);
                PrecisionPointer = val;
            }
            // The buttons are refreshed only when the model reports that the synced value needs
            // it.
            if (canUpdateBtnStatus == true)
            {
                UpdateCommonButtonsEnableStatus();
            }
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The device status is read before the warning is set, so the first render shows the
            // right connection state.
            await InfoHelper.UpdateDeviceStatus();

            InfoHelper.RegisterEvents();

            WarningViewVisibility = !(InfoHelper.IsPhysicalAttachedOrWirelessConnected);

            // These handlers stay registered until OnNavigatedFrom removes the same method groups.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);

            OmenHwndSourceHook.Instance.RegisterSettingChangeEvent(SysSettingChangeEventHandler);

            _model.LoadMouseSettingFromReg();
            // When no Original device info was loaded, binding and the page-view analytics are
            // both skipped.
            if (_model.OriginalDeviceInfo == null) return;
            BindingModelValues();
            UpdateCommonButtonsEnableStatus();

            // A new id links this page-view analytics event with the matching log event.
            string callerTrackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(callerTrackId, GaConstants.ScreenNameSetting);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                "TrackID=" + callerTrackId + ", ViewData=" + GaConstants.ScreenNameSetting);
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Undoes the registrations made in OnNavigatedTo, so handlers do not fire while the
            // page is not shown.
            InfoHelper.UnRegisterEvents();

            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);

            OmenHwndSourceHook.Instance.UnRegisterSettingChangeEvent(SysSettingChangeEventHandler);
        }

        const int _minDpiLevel = 1, _maxDpiLevel = 8;

        protected virtual void OnSliderValueChanged(DPISettingSliderMenuItem obj)
        {
            // Only the checked (active) slider drives the large DPI readout.
            if (obj.MenuChecked == true)
            {
                DpiValue = obj.MenuData;
            }
            var dpiLv = (DPILv)Enum.Parse(typeof(DPILv), obj.MenuTag.ToString());
            // Integer division: "825" becomes 16 and is stored as 800 when shown again.
            int value = int.Parse(obj.MenuData) / _dpiTimes;

            // During a rebind the displayed value is still refreshed above, but nothing is written
            // back into CurrentDpiInfo.
            if (isRebindingValues) { return; }

            _model.CurrentDpiInfo.SetDPIValue(dpiLv, value);
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// cmdData is a slider tag. A match makes that level the Current resolution level and
        /// recolours the readout; with no match only the buttons are refreshed.
        /// </summary>
        void DpiSelectorClick(string cmdData)
        {
            for (int i = 0; i < DpiLevelSliderCollection.Count; i++)
            {
                if (cmdData == (string)((DPISettingSliderMenuItem)DpiLevelSliderCollection[i]).MenuTag)
                {
                    _model.CurrentDeviceInfo._resolutionLevel = (byte)Enum.Parse(typeof(DPILv), cmdData);
                    UpdateDpiBrushAndValue(i);
                    break;
                }
            }

            UpdateCommonButtonsEnableStatus();
        }

        public void ButtonPressedAutoReport(object sender, object msg)
        {
            var info = msg as ButtonPressedInfoReport;

            // Only reports with button number 16 are handled; everything else is ignored.
            if (info.ButtonNumber == (ButtonPressedType)16)
            {
                var dpiLvForReport = (DPILv)(byte)(info.ButtonStatus - 1); // 1~8 -> 0~7
                // The level is stored on the helper right away on the reporting thread, while
                // model and view updates are posted to the UI thread.
                InfoHelper.DPILevel = (int)dpiLvForReport;
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    _model.OriginalDeviceInfo._resolutionLevel = (byte)dpiLvForReport;

                    // The Current level follows the hardware only when it lies within the
                    // supported level count. For example, status 6 gives level 5; with 4 supported
                    // levels the Current level stays as it was, while Original still becomes 5.
                    if ((int)dpiLvForReport < _model.CurrentDpiInfo.DpiSupportLevels)
                    {
                        _model.CurrentDeviceInfo._resolutionLevel
                            = _model.CurrentDeviceInfo._resolutionLevel
                            = (byte)dpiLvForReport;
                    }

                    // Rebinding reads the model again, which moves the checked slider, brush and
                    // readout to the reported level.
                    BindingModelValues();
                    UpdateCommonButtonsEnableStatus();
                });
            }

        }

        private void UpdateCommonButtonsEnableStatus()
        {
            if (isRebindingValues) { return; }

            // Apply and Discard are enabled or disabled together from one model comparison against
            // the Original settings.
            CommonActionButton.DiscardButton.MenuEnabled = CommonActionButton.ApplyButton.MenuEnabled = _model.CompareWithOriginalSettings();
            isRebindingValues = false;
        }

        private void BindingModelValues()
        {
            // Each property assignment below goes through its setter, which writes the same value
            // back into the model. The flag stops those setters, and any slider change handlers
            // this triggers, from updating buttons or the DPI table until the flag is cleared at
            // the end.
            isRebindingValues = true;
            DpiIndicator = (DpiIndicator)(_model.CurrentDpiInfo.DpiIndicatorEnable ? 1 : 0);
            LiftoffDistance = LiftDistanceConverter.LiftDistanceDictionary_sdk2ui[(LiftCutOffLv)_model.CurrentDeviceInfo._liftCutOffLevel];
            PollingRate = PollingRateConverter.ReportRateDictionary_sdk2ui[(ReportRateLv)_model.CurrentDeviceInfo._reportRateLevel];
            AccelerationValue = _model.CurrentMotionData.AccelerationValue;
            PrecisionPointer = _model.CurrentMotionData.PrecisionPointer;
            AngleSnappingValue = _model.CurrentAngleSnapping;
            // The combo box index is the supported level count minus one, matching ComboBoxChange.
            NumberOfLevelsComboBox.MenuSelectedIndex = _model.CurrentDpiInfo.DpiSupportLevels - 1;
            DpiLevel = (DPILv)_model.CurrentDeviceInfo._resolutionLevel;
            DpiLevelSliderCollection[(int)DpiLevel].MenuChecked = true;

            foreach (var menu in DpiLevelSliderCollection)
            {
                var dpiLv = (DPILv)Enum.Parse(typeof(DPILv), ((DPISettingSliderMenuItem)menu).MenuTag.ToString());
                // Slider text is the table value times 50, the reverse of the division in
                // OnSliderValueChanged.
                int value = _model.CurrentDpiInfo.DpiValueTable[dpiLv] * _dpiTimes;
                ((DPISettingSliderMenuItem)menu).MenuData = value.ToString();
            }

            UpdateDpiBrushAndValue((int)DpiLevel);
            isRebindingValues = false;
        }

        async Task CommonButtonClick(object param)
        {
            string action = string.Empty;
            // param is the button's command text parsed into CommonButtonAction.
            Enum.TryParse((string)param, out CommonButtonAction buttonEnum);
            switch (buttonEnum)
            {
                case CommonButtonAction.Apply:
                    // Apply sends the Current copies; Discard sends the Original copies; Reset
                    // sends the Default copies. Discard passes false to the motion and
                    // angle-snapping calls, while Apply and Reset pass true.
                    _model.SetDeviceInfoToDevice(_model.CurrentDeviceInfo);
                    _model.SetDpiInfoToDevice(_model.CurrentDpiInfo);
                    _model.SetMotionDataToSys(_model.CurrentMotionData, true);
                    _model.SetAngleSnappingToDevice(_model.CurrentAngleSnapping, true);
                    // Flash storage happens only when the active profile is the default one. The
                    // saved-settings event is published for Apply and Reset, but not for Discard.
                    if (ProfileManager.Instance.CurrentProfile.IsDefault)
                    {
                        _model.StoreSettingsToFlash();
                    }
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    action = GaConstants.ActionApplyClicked;
                    break;
                case CommonButtonAction.Discard:
                    _model.SetDeviceInfoToDevice(_model.OriginalDeviceInfo);
                    _model.SetDpiInfoToDevice(_model.OriginalDpiInfo);
                    _model.SetMotionDataToSys(_model.OriginalMotionData, false);
                    _model.SetAngleSnappingToDevice(_model.OriginalAngleSnapping, false);
                    action = GaConstants.ActionDiscardClicked;
                    break;
                case CommonButtonAction.Reset:
                    _model.SetDeviceInfoToDevice(_model.DefaultDeviceInfo);
                    _model.SetDpiInfoToDevice(_model.DefaultDpiInfo);
                    _model.SetMotionDataToSys(_model.DefaultMotionData, true);
                    _model.SetAngleSnappingToDevice(_model.DefaultAngleSnapping, true);

                    if (ProfileManager.Instance.CurrentProfile.IsDefault)
                    {
                        _model.StoreSettingsToFlash();
                    }
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    action = GaConstants.ActionResetToDefaultClicked;
                    break;
            }
            // Reloading from the registry and rebinding afterwards makes the view and the Original
            // copies reflect what was just written, which normally leaves Apply and Discard
            // disabled.
            _model.LoadMouseSettingFromReg();
            BindingModelValues();
            UpdateCommonButtonsEnableStatus();

            string callerTrackId = Guid.NewGuid().ToString();
            // Analytics gets the module name and the action chosen above under a new tracking id.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(callerTrackId, GaConstants.Cd19_ModuleName, _model.GaModuleName);
            AnalyticsLocator.AnalyticsService.TrackEvent(callerTrackId, GaConstants.CategoryMouse, action, GaConstants.LabelNA, 0);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                "TrackID=" + callerTrackId + ", Category=" + GaConstants.CategoryMouse + ", Action=" + action);

            // The method has no real awaits; this keeps it matching the async callback signature
            // that CommonActionButtonViewModel expects.
            await Task.CompletedTask;
        }
        private void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                var info = msg as WirelessInfo;
                // The warning is shown when the message is not wireless info or reports a
                // disconnection.
                WarningViewVisibility = info == null || info.IsConnected == false;
            });
        }
    }
}
