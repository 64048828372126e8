/*
 * View model for the accessory display performance page: it loads response time and FPS counter
 * settings from an AccessoryDisplayControlModel into bindable properties, lets the user edit them,
 * and writes them back on Apply. _lastSettingData holds the last values read from the device and
 * is the baseline for deciding which of the Apply, Discard and Reset buttons are enabled. Every
 * reload from the device (navigation, device selection or change, Reset, Discard) goes through
 * GetCurrentData and then UpdateUI, which pushes the values into the controls and recomputes the
 * button states. Button clicks and page views are also reported to analytics.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.ViewModels
{
    public class AccessoryDisplayPerformanceControlViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Values last read back from the device; the UI is compared with this to enable Apply and
        /// Discard, so it must be refreshed after every read or write.
        /// </summary>
        private PerformanceData _lastSettingData;
        /// <summary>
        /// Maps each action to its button so SetCommonButtonStatus can toggle them by key; filled
        /// once by GetCommonButtonCollection.
        /// </summary>
        private Dictionary<ButtonActions, MenuItem> _commonButonTable = new Dictionary<ButtonActions, MenuItem>();

        private bool _warningPageVisible;
        /// <summary>
        /// True while the response time slider is being dragged, so button states are not
        /// recomputed on every intermediate value.
        /// </summary>
        private bool _isDragging;

        private IMenuItem _moduleHeader;

        private string _backgroundImage;

        private TooltipControlViewModel _tooltipFPSCounter;
        private TooltipControlViewModel _tooltipResponseTime;

        private FPSCounterLocationControlViewModel _fpsCounterVM;

        private DelegateCommand<bool?> _displayFPSCounterCommand;
        private DelegateCommand<string> _commonButtonCommand;
        private DelegateCommand _responseTimeDragStartedCommand;
        private DelegateCommand _responseTimeDragCompletedCommand;


        private ResponseTime _responseTime;

        private MenuItem _btn_ResetDefault;
        private MenuItem _btn_DiscardChange;
        private MenuItem _btn_Apply;

        public AccessoryDisplayPerformanceControlViewModel(IAnalyticsService analyticsService)
        {
            // Built from _displayProduct as it stands at construction time.
            _model = new AccessoryDisplayControlModel(_displayProduct);
            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            // Display Header
            ModuleHeader = ModuleHeaderItem;

            // Common Button
            GetCommonButtonCollection();

            //Tooltip
            TooltipFPSCounter = new TooltipControlViewModel(Properties.Resources.Text_Real_Time_Disaply_Discription, Core.UI.Common.Enums.PopMsgType.Normal);
            TooltipResponseTime = new TooltipControlViewModel(Properties.Resources.Text_Speed_Descrption, Core.UI.Common.Enums.PopMsgType.Normal);

            // The callback lets a change of FPS counter position refresh the button states.
            FPSCounterVM = new FPSCounterLocationControlViewModel(FPSRadioClick);

            _analyticsService = analyticsService;
        }

        #region Command

        public DelegateCommand<bool?> DisplayFPSCounterCommand =>
            _displayFPSCounterCommand ?? (_displayFPSCounterCommand = new DelegateCommand<bool?>(DisplayFPSCounter));
        public DelegateCommand<string> CommonButtonCommand =>
            _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<string>(CommonButtonClick));
        public DelegateCommand ResponseTimeDragStartedCommand =>
            _responseTimeDragStartedCommand ?? (_responseTimeDragStartedCommand = new DelegateCommand(DragStarted));
        public DelegateCommand ResponseTimeDragCompletedCommand =>
            _responseTimeDragCompletedCommand ?? (_responseTimeDragCompletedCommand = new DelegateCommand(DragCompleted));
        #endregion
        #region Header
        /// <summary>
        /// Module name shown in Module selection box on Header
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }
        public IMenuItem ModuleHeaderItem =>
            new MenuItem
            {
                MenuName = Properties.Resources.Text_Performance,
                MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
            };
        #endregion

        #region Background Image
        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }
        #endregion

        #region Tooltip
        public TooltipControlViewModel TooltipFPSCounter
        {
            get => _tooltipFPSCounter;
            set => SetProperty(ref _tooltipFPSCounter, value);
        }
        public TooltipControlViewModel TooltipResponseTime
        {
            get => _tooltipResponseTime;
            set => SetProperty(ref _tooltipResponseTime, value);
        }
        #endregion

        #region FPSCounter

        public FPSCounterLocationControlViewModel FPSCounterVM
        {
            get => _fpsCounterVM;
            set => SetProperty(ref _fpsCounterVM, value);
        }
        #endregion
        #region Response time 
        public ResponseTime ResponseTime
        {
            get => _responseTime;
            // While dragging, only the value is stored; DragCompleted recomputes the button states
            // once when the drag ends.
            set
            {
                SetProperty(ref _responseTime, value);
                if (!_isDragging)
                {
                    SetCommonButtonStatus();
                }
            }
        }
        #endregion

        #region warning Page
        public bool WarningPageVisible
        {
            get => _warningPageVisible;
            set => SetProperty(ref _warningPageVisible, value);
        }
        #endregion

        #region Button
        /// <summary>
        /// Reset to default
        /// </summary>
        public MenuItem Btn_ResetDefault
        {
            get => _btn_ResetDefault;
            set => SetProperty(ref _btn_ResetDefault, value);
        }
        /// <summary>
        /// Discard Changes
        /// </summary>
        public MenuItem Btn_DiscardChange
        {
            get => _btn_DiscardChange;
            set => SetProperty(ref _btn_DiscardChange, value);
        }
        /// <summary>
        /// Apply
        /// </summary>
        public MenuItem Btn_Apply
        {
            get => _btn_Apply;
            set => SetProperty(ref _btn_Apply, value);
        }
        #endregion

        /// <summary>  Get Common Button
        /// </summary>
        public void GetCommonButtonCollection()
        {
            Btn_Apply = new MenuItem()
            {
                MenuData = ButtonActions.APPLY.ToString(),
                MenuEnabled = false,
            };
            Btn_DiscardChange = new MenuItem()
            {
                MenuData = ButtonActions.DISCARD_CHANGES.ToString(),
                MenuEnabled = false,
            };
            Btn_ResetDefault = new MenuItem()
            {
                MenuData = ButtonActions.RESET_DEFAULT.ToString(),
                MenuEnabled = false,
            };

            _commonButonTable.Add(ButtonActions.APPLY, Btn_Apply);
            _commonButonTable.Add(ButtonActions.DISCARD_CHANGES, Btn_DiscardChange);
            _commonButonTable.Add(ButtonActions.RESET_DEFAULT, Btn_ResetDefault);
        }

        #region INavigationAware


        /// <summary>
        /// request FPS/RT setting value from display,after get value from display do UI update
        /// </summary>
        /// <param name="navigationContext"></param>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without a serial number the method returns before loading data, tracking the view or
            // calling the base navigation handler.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }
            var traceId = Guid.NewGuid().ToString();
            // When the ConnectedKimura_DP collection is empty the warning page is shown and no
            // settings are read.
            WarningPageVisible = AccessoryDisplayHelper.Instance.ConnectedKimura_DP.Count == 0;

            if (!WarningPageVisible)
            {
                _lastSettingData = _model.GetCurrentData();
                UpdateUI(_lastSettingData);
            }
            _analyticsService.TrackView(traceId, "Performance");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={traceId}, ViewData=Performance");
            base.OnNavigatedTo(navigationContext);
        }
        #endregion
        protected async override void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            base.DeviceSelectionChanged(obj);
            // When the base class reports settings applied to all devices, the UI keeps its
            // current values instead of reloading from the newly selected device.
            if (_isAppliedToAll)
                return;
            _lastSettingData = _model.GetCurrentData();
            UpdateUI(_lastSettingData);
        }

        protected async override void DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only display device events matter here; the base handler runs first, and data is
            // reloaded only while this view is active.
            if (obj.Type != DeviceType.Display)
                return;
            base.DeviceChanged(obj);
            if (!IsActive)
                return;           
            _lastSettingData = _model.GetCurrentData();
            UpdateUI(_lastSettingData);
        }

        private void DisplayFPSCounter(bool? isCheck)
        {
            // A null from the check box is ignored, leaving the current state unchanged.
            if (isCheck == null) return;
            FPSCounterVM.ControlEnabled = (bool)isCheck;
            SetCommonButtonStatus();
        }
        private void FPSRadioClick(FPSCounterLocation fpsLocation)
        {
            SetCommonButtonStatus();
        }
        private void CommonButtonClick(string obj)
        {
            // Preset to ApplyClicked, so any value not matched below is reported as an apply.
            HPA_Constants.Action action = HPA_Constants.Action.ApplyClicked;
            // Enum.Parse throws if the string is not a ButtonActions name; the buttons' MenuData
            // values are such names.
            ButtonActions actEnum = (ButtonActions)Enum.Parse(typeof(ButtonActions), obj);

            switch (actEnum)
            {
                case ButtonActions.RESET_DEFAULT:
                    // After resetting on the model, the device values are read back so the
                    // controls and baseline show what the device now holds.
                    _model.ResetToDefault();
                    _lastSettingData = _model.GetCurrentData();
                    UpdateUI(_lastSettingData);
                    action = HPA_Constants.Action.ResetClicked;
                    break;
                case ButtonActions.APPLY:
                    ApplyPerformanceData();
                    action = HPA_Constants.Action.ApplyClicked;
                    break;
                // Discarding simply rereads the device, overwriting the unsaved edits in the
                // controls.
                case ButtonActions.DISCARD_CHANGES:
                    _lastSettingData = _model.GetCurrentData();
                    UpdateUI(_lastSettingData);
                    action = HPA_Constants.Action.DiscardClicked;
                    break;
            }
            //Telemetry
            string traceId = Guid.NewGuid().ToString();
            _analyticsService.SetCustomDimension(traceId, 19, "D&A_OMEN_X_65");
            _analyticsService.TrackEvent(traceId, "Display", action.ToString(), "N/A", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={traceId}, Category=Display, Action={action}");
        }

        /// <summary>
        /// Writes the current control values to the device, then rereads them as the new baseline.
        /// UpdateUI is not called, so the controls keep the user's values; if the device returned
        /// something different, Apply and Discard stay enabled.
        /// </summary>
        private void ApplyPerformanceData()
        {
            var currentData = GetUserChangeData();
            _model.SetPerformanceData(currentData);
            _lastSettingData = _model.GetCurrentData();

            SetCommonButtonStatus();
        }

        /// <summary>
        /// Common Button  IsEnabled
        /// </summary>
        private void SetCommonButtonStatus()
        {
            var currentUserControlData = GetUserChangeData();
            PerformanceData defaultValue = _model.GetDefaultData();
            var isAllowResetButton = !defaultValue.Equals(currentUserControlData);

            if (defaultValue.Equals(_lastSettingData))
            {
                isAllowResetButton = false;
            }
            var originalValue = !currentUserControlData.Equals(_lastSettingData);

            _commonButonTable[ButtonActions.APPLY].MenuEnabled =
            _commonButonTable[ButtonActions.DISCARD_CHANGES].MenuEnabled = originalValue;

            _commonButonTable[ButtonActions.RESET_DEFAULT].MenuEnabled = isAllowResetButton;
        }
        /// <summary>
        /// A null input leaves the controls untouched. Setting ResponseTime first already triggers
        /// a button update through its setter, but the FPS fields are still stale then, so the
        /// final SetCommonButtonStatus call is needed to judge the complete state.
        /// </summary>
        private void UpdateUI(PerformanceData input)
        {
            if (input == null)
                return;

            ResponseTime = input.ResponseTime;
            FPSCounterVM.SetFPSSelectArea((int)input.FPSCounterLocation);
            FPSCounterVM.ControlEnabled = input.FPSCounterEnable;
            SetCommonButtonStatus();
        }


        /// <summary>
        /// Get Change data
        /// </summary>
        /// <returns></returns>
        private PerformanceData GetUserChangeData()
        {
            return new PerformanceData
            {
                FPSCounterEnable = FPSCounterVM.ControlEnabled,
                FPSCounterLocation = FPSCounterVM.GetCurrentFPSSelectArea(),
                ResponseTime = ResponseTime,
            };
        }
        private void DragStarted()
        {
            _isDragging = true;
        }
        /// <summary>
        /// Clears the flag before recomputing so later ResponseTime changes update the buttons
        /// again.
        /// </summary>
        private void DragCompleted()
        {
            _isDragging = false;
            SetCommonButtonStatus();
        }
    }
}
