/*
 * Backs the display performance page: it loads the current PerformanceData from the model, pushes
 * it into the ResponseTime property and the FPS counter sub-view-model, and compares the user's
 * edits against that loaded snapshot. _lastSettingData is the shared baseline, and every status
 * check compares the live UI values with it to enable Apply, Discard and Reset. Loads happen on
 * navigation, device selection, display device changes and Discard; Apply writes the edited values
 * and then re-reads the baseline. _isDragging holds back button updates while the response time
 * slider is being dragged.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TurbulencePerformanceModule.Enums;
using IXVEVO.Omen.TurbulencePerformanceModule.Models;
using IXVEVO.Omen.TurbulencePerformanceModule.Properties;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.TurbulencePerformanceModule.ViewModels
{
    /// <summary>
    /// Made to make FPSCounter location area radio button selected status control
    /// </summary>
    public class TurbulencePerformanceControlViewModel : AccessoryMonitorBaseViewModel
    {
        #region Private variables
        //store setting data for Reset function
        private PerformanceData _lastSettingData = null;

        private bool _isDragging = false;

        #endregion

        #region Public variables
        private IMenuItem _moduleHeader;
        private string _backgroundImage;

        /// <summary>
        /// ToolTip button
        /// </summary>
        private TooltipControlViewModel _tooltipFPSCounter;
        private TooltipControlViewModel _tooltipResponseTime;

        //FPSCounter control
        private FPSCounterLocationControlViewModel _fpsCounterVM;
        private DelegateCommand<bool?> _displayFPSCounterCommand;
        private DelegateCommand<string> _commonButtonCommand;
        private DelegateCommand _responseTimeDragStartedCommand;
        private DelegateCommand _responseTimeDragCompletedCommand;

        private ResponseTime _responseTime;

        //Clean/Reset button function member
        private MenuItem _btn_ResetDefault;
        private MenuItem _btn_DiscardChange;
        private MenuItem _btn_Apply;
        private readonly IAnalyticsService _analyticsService;
        private Dictionary<ButtonActions, MenuItem> _commonButonTable = new Dictionary<ButtonActions, MenuItem>();

        #endregion

        #region Constructor
        /// <summary>
        /// Steps run in a set order: GetCommonButtonCollection fills the button table that
        /// SetCommonButtonStatus indexes, and FPSCounterVM is created last with FPSRadioClick as
        /// its callback, so radio clicks re-run the button check. The model receives whatever
        /// _displayProduct holds at construction time.
        /// </summary>
        public TurbulencePerformanceControlViewModel(IAnalyticsService analyticsService)
        {
            //create Data instance
            _model = new TurbulencePerformanceControlModel(_displayProduct);
            _analyticsService = analyticsService;
            //mask while searching device
            MaskVisible = true;
            BackgroundImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";
            ModuleHeader = ModuleHeaderItem;
            GetCommonButtonCollection();
            TooltipFPSCounter = new TooltipControlViewModel(Resources.Text_Real_Time_Disaply_Discription);
            TooltipResponseTime = new TooltipControlViewModel(Resources.Text_Speed_Descrption);
            FPSCounterVM = new FPSCounterLocationControlViewModel(FPSRadioClick);
        }

        #endregion

        #region Public variables
        /// <summary>
        /// Each command is created on first access and reused after that.
        /// </summary>
        public DelegateCommand<bool?> DisplayFPSCounterCommand => _displayFPSCounterCommand ?? (_displayFPSCounterCommand = new DelegateCommand<bool?>(DisplayFPSCounter));
        public DelegateCommand<string> CommonButtonCommand => _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<string>(CommonButtonClick));
        public DelegateCommand ResponseTimeDragStartedCommand => _responseTimeDragStartedCommand ?? (_responseTimeDragStartedCommand = new DelegateCommand(DragStarted));
        public DelegateCommand ResponseTimeDragCompletedCommand => _responseTimeDragCompletedCommand ?? (_responseTimeDragCompletedCommand = new DelegateCommand(DragCompleted));
        public IMenuItem ModuleHeader { get => _moduleHeader; set => SetProperty(ref _moduleHeader, value); }

        public IMenuItem ModuleHeaderItem
        {
            get
            {
                // Each read builds a new MenuItem. The style is looked up in application
                // resources, and the "as" cast gives null if the key is missing or is not a Style.
                return new MenuItem()
                {
                    MenuName = Resources.Text_Performance,
                    MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style,
                };
            }
        }
        public string BackgroundImage { get => _backgroundImage; set => SetProperty(ref _backgroundImage, value); }

        /// <summary>
        /// tooltip collection which is made of messge and type
        /// </summary>
        public TooltipControlViewModel TooltipFPSCounter { get => _tooltipFPSCounter; set => SetProperty(ref _tooltipFPSCounter, value); }
        public TooltipControlViewModel TooltipResponseTime { get => _tooltipResponseTime; set => SetProperty(ref _tooltipResponseTime, value); }

        //FPSCounterArea control
        public FPSCounterLocationControlViewModel FPSCounterVM
        {
            get => _fpsCounterVM;
            set => SetProperty(ref _fpsCounterVM, value);
        }
        public ResponseTime ResponseTime
        {
            get => _responseTime;
            set
            {
                SetProperty(ref _responseTime, value);
                // During a drag every value change would recompute button states. This is deferred
                // until DragCompleted, which runs one recompute.
                if (!_isDragging)
                {
                    SetCommonButtonStatus();
                }
            }
        }

        /// <summary>
        /// Clean button property
        /// </summary>
        public MenuItem Btn_ResetDefault { get => _btn_ResetDefault; set => SetProperty(ref _btn_ResetDefault, value); }
        public MenuItem Btn_DiscardChange { get => _btn_DiscardChange; set => SetProperty(ref _btn_DiscardChange, value); }
        public MenuItem Btn_Apply { get => _btn_Apply; set => SetProperty(ref _btn_Apply, value); }

        //fill command buttons
        public void GetCommonButtonCollection()
        {
            // MenuData holds the enum name so CommonButtonClick can parse it back with Enum.Parse.
            // All three buttons start disabled until data is loaded.
            Btn_Apply = new MenuItem() { MenuData = ButtonActions.APPLY.ToString(), MenuEnabled = false };
            Btn_DiscardChange = new MenuItem() { MenuData = ButtonActions.DISCARD_CHANGES.ToString(), MenuEnabled = false };
            Btn_ResetDefault = new MenuItem() { MenuData = ButtonActions.RESET_DEFAULT.ToString(), MenuEnabled = false };
            // Dictionary.Add throws on duplicate keys, so calling this method a second time on the
            // same instance fails here.
            _commonButonTable.Add(ButtonActions.APPLY, Btn_Apply);
            _commonButonTable.Add(ButtonActions.DISCARD_CHANGES, Btn_DiscardChange);
            _commonButonTable.Add(ButtonActions.RESET_DEFAULT, Btn_ResetDefault);
        }

        #endregion
        #region [  INavigationContext In PRISM ]
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Raising the mask on leave means a later visit shows the mask until fresh data is
            // loaded.
            ShowContent(false);
            base.OnNavigatedFrom(navigationContext);
        }
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The baseline is re-read on every visit, so edits that were never applied are dropped
            // when the user navigates away and back.
            _lastSettingData = (PerformanceData)await _model.GetCurrentData();
            UpdateUI(_lastSettingData);

            ShowContent(true);
            // One new GUID per visit links the view tracking call and the AppCenter event.
            var trackId = Guid.NewGuid().ToString();
            ModuleAnalyticsBase.TrackViewWithTrackId(trackId, "Performance");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", ViewData=Performance");
            base.OnNavigatedTo(navigationContext);
        }
        #endregion

        #region override 
        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            base.DeviceSelectionChanged(obj);
            //refresh control states
            if (!_isAppliedToAll)
            {
                _lastSettingData = (PerformanceData)await _model.GetCurrentData();
                UpdateUI(_lastSettingData);
                ShowContent(true);
            }
        }

        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only display device events are handled. For other types, the base handler is not
            // called either.
            if (obj.Type == Core.Common.MessageHook.Enums.DeviceType.Display)
            {
                base.DeviceChanged(obj);
                //refresh control states
                if (IsActive)
                {
                    _lastSettingData = (PerformanceData)await _model.GetCurrentData();
                    UpdateUI(_lastSettingData);
                    ShowContent(true);
                }

            }
        }
        #endregion

        /// <summary>
        /// DisplayFPSCounter
        /// </summary>
        /// <param name="isCheck"></param>
        private void DisplayFPSCounter(bool? isCheck)
        {
            if (isCheck is null)
            {
                return;
            }
            // The cast is safe here because null was returned above.
            FPSCounterVM.ControlEnabled = (bool)isCheck;
            SetCommonButtonStatus();
        }


        private void FPSRadioClick()
        {
            SetCommonButtonStatus();
        }

        /// <summary>
        /// CommonButtonClick
        /// </summary>
        /// <param name="obj"></param>
        private async void CommonButtonClick(string obj)
        {
            // The string comes from a button's MenuData, for example "APPLY". A string that is not
            // a ButtonActions name makes Enum.Parse throw.
            var action = (ButtonActions)Enum.Parse(typeof(ButtonActions), obj);
            var telemetryMessageTraceback = string.Empty;
            switch (action)
            {

                case ButtonActions.DISCARD_CHANGES:
                    // Discard re-reads the device instead of reusing _lastSettingData, so the UI
                    // and baseline match what the model reports now.
                    _lastSettingData = (PerformanceData)await _model.GetCurrentData();
                    UpdateUI(_lastSettingData);
                    telemetryMessageTraceback = "DiscardClicked";
                    break;
                case ButtonActions.RESET_DEFAULT:
                    this._model.ResetToDefault();
                    // The baseline becomes the Clone() of the helper's defaults, so later
                    // comparisons treat the defaults as the unchanged state.
                    _lastSettingData = (PerformanceData)TurbulencePerformanceHelper.DefaultPerformanceData.Clone();
                    UpdateUI(_lastSettingData);
                    telemetryMessageTraceback = "ResetClicked";
                    break;
                case ButtonActions.APPLY:
                    // The edited values are captured before the write. The baseline is then
                    // re-read rather than set to preData, and UpdateUI is not called, so the
                    // controls keep the user's values. Apply and Discard stay enabled only if the
                    // reread differs from them.
                    PerformanceData preData = GetUserChangeData();
                    _ = await _model.SetPerformanceData(preData);

                    _lastSettingData = (PerformanceData)await _model.GetCurrentData();

                    SetCommonButtonStatus();
                    telemetryMessageTraceback = "ApplyClicked";
                    break;
                default:
                    break;
            }
            // The analytics event is sent after every click. In the default branch the action text
            // is an empty string.
            CustomDimensionsForSingleCall analyDimension = new CustomDimensionsForSingleCall(_analyticsService);
            analyDimension.AddCustomDimensionToSingleCall(new CustomDimension(19, "D&A_VALVARA_X_25f", false));
            IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GaConstants.Category, telemetryMessageTraceback, "N/A", 1, analyDimension);
        }

        #region Private function

        /// <summary>
        /// Use value of fpscountlocation to control checked label
        /// </summary>
        private void UpdateUI(PerformanceData input)
        {
            // A null snapshot leaves the UI, and the button states, untouched.
            if (input is null)
            {
                return;
            }

            // Setting ResponseTime runs the button check through its setter, unless a drag is in
            // progress. The final call below covers the FPS fields, which are set after it.
            ResponseTime = input.ResponseTime;
            // The location enum is passed as its integer value.
            FPSCounterVM.SetFPSSelectArea((int)input.FPSCounterLocation);
            FPSCounterVM.ControlEnabled = input.FPSCounterEnable;
            SetCommonButtonStatus();
        }

        /// <summary>
        /// GetUserChangedData
        /// </summary>
        /// <returns></returns>
        private PerformanceData GetUserChangeData()
        {
            // Builds a snapshot from the live controls. It is used both for Apply and for the
            // comparisons in SetCommonButtonStatus.
            return new PerformanceData()
            {
                FPSCounterEnable = FPSCounterVM.ControlEnabled,
                FPSCounterLocation = FPSCounterVM.GetCurrentFPSSelectArea(),
                ResponseTime = ResponseTime
            };
        }

        /// <summary>
        /// Set Apply/Discard status
        /// Compare the user change with lastest setting
        /// </summary>
        private void SetCommonButtonStatus()
        {
            PerformanceData userChangeData = GetUserChangeData();
            // Reset is enabled when the baseline differs from the defaults. For example, if the
            // loaded data already equals DefaultPerformanceData, Reset is disabled even when the
            // user has edited the controls.
            bool isDefaultData = !TurbulencePerformanceHelper.DefaultPerformanceData.Equals(_lastSettingData);
            // Apply and Discard share this flag. For example, unchecking the FPS counter when the
            // baseline has it enabled turns both on, and checking it again turns both off.
            bool isChanged = !userChangeData.Equals(_lastSettingData);
            _commonButonTable[ButtonActions.APPLY].MenuEnabled = isChanged;
            _commonButonTable[ButtonActions.DISCARD_CHANGES].MenuEnabled = isChanged;
            _commonButonTable[ButtonActions.RESET_DEFAULT].MenuEnabled = isDefaultData;
        }

        private void DragStarted()
        {
            // Only sets the flag. Values written during the drag still update ResponseTime, but
            // without the button check.
            _isDragging = true;
        }
        private void DragCompleted()
        {
            _isDragging = false;
            // The last value reached while dragging is compared with the baseline once the drag
            // ends.
            SetCommonButtonStatus();
        }

        /// <summary>
        /// Hide or show the mask over the page content
        /// </summary>
        /// <param name="show">true: hide the mask and show the content</param>
        private void ShowContent(bool show)
        {
            // The mask is the inverse of content visibility: show=true hides the mask.
            MaskVisible = !show;
        }
        #endregion

    }
}
