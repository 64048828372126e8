using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Properties;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using Prism.Commands;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.ViewModels
{
    /// <summary>
    /// Base main view model
    /// </summary>
    public abstract class BaseMainViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Gets or sets the settings collection
        /// </summary>
        private ObservableCollection<MenuItem> _settingsCollection;

        /// <summary>
        /// Settings collection
        /// </summary>
        public ObservableCollection<MenuItem> SettingsCollection
        {
            get
            {
                if (_settingsCollection == null)
                {
                    // Built once, on first read. The single BeepOnOff row starts unchecked, and
                    // UpdateUIByCached sets its real state on each navigation.
                    _settingsCollection = new ObservableCollection<MenuItem>()
                    {
                        new MenuItem
                        {
                            MenuName = Resources.Text_Description,
                            MenuObjCommand = CheckBoxCommand,
                            MenuData = nameof(HeadsetSettings.BeepOnOff),
                            MenuStyle = Utilities.ResourceDictionary["HeadsetSettingsCheckboxStyle"] as Style,
                            MenuChecked = false
                        }
                    };
                }
                return _settingsCollection;
            }
        }

        /// <summary>
        /// Get or set the CheckBox command
        /// </summary>
        private DelegateCommand<object> _checkBoxCommand;

        /// <summary>
        /// Gets or sets the CheckBox command
        /// </summary>
        public DelegateCommand<object> CheckBoxCommand
        {
            get
            {
                // Created once and reused, so every binding to the command gets the same instance.
                return _checkBoxCommand ?? (_checkBoxCommand = new DelegateCommand<object>(OnCheckBoxClicked));
            }
        }

        /// <summary>
        /// Command handler, so it is async void. The loading mask and wait cursor are shown before
        /// the model call and cleared after it.
        /// </summary>
        private async void OnCheckBoxClicked(object obj)
        {
            await LoadingStyleChange(true);
            // The command is expected to pass the clicked IMenuItem, whose MenuChecked already
            // holds the new state.
            if (obj != null)
            {
                var checkbox = obj as IMenuItem;
                // MenuData holds a nameof(HeadsetSettings) member name, so it parses back to that
                // member. Enum.Parse throws on any other string, so new items must use a member
                // name.
                var setting = (HeadsetSettings)Enum.Parse(typeof(HeadsetSettings), checkbox.MenuData);
                await _model.SetHeadsetMicAsync(setting, checkbox.MenuChecked);
            }
            await LoadingStyleChange(false);
        }

        /// <summary>
        /// Get or set the common button data context
        /// </summary>
        private CommonActionButtonViewModel _commonButtonDataContext;

        /// <summary>
        /// Gets or sets the common button data context
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick);
                    // Reset stays available because it needs no separate confirmation step.
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                    // BeepSound will be reset immediately without pressing Save button, so both the Apply button and the Discard button can be hidden
                    _commonButtonDataContext.DiscardButton.MenuVisibility = false;
                    _commonButtonDataContext.ApplyButton.MenuVisibility = false;
                }
                return _commonButtonDataContext;
            }
        }

        /// <summary>
        /// Button clicked event handler
        /// </summary>
        /// <param name="param"></param>
        private async Task CommonButtonClick(object param)
        {
            await LoadingStyleChange(true);
            // Stays empty unless the action is Reset. The event below is tracked in either case.
            var actionEvent = string.Empty;
            var buttonAction = default(CommonButtonAction);
            // A null or unparsable param leaves buttonAction at the enum's default value.
            Enum.TryParse(param as string, out buttonAction);

            if (buttonAction == CommonButtonAction.Reset)
            {
                _model.ResetHeadsetMicAsync();
                // This reads AudioParamData.EnableMicBeep. ResetHeadsetMicAsync sets that to true
                // before its first await, so the checkbox shows the reset value at once.
                UpdateUIByCached();
                actionEvent = GaConstants.ActionResetToDefaultClicked;
            }

            // These dimensions apply to this one tracking call only; the module name comes from
            // the derived class.
            var customDim = new CustomDimensionsForSingleCall(_analyticsService);
            customDim.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName,
                GAModuleName));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GACategory, actionEvent,
                GaConstants.LabelNA, 0, customDim);
            await LoadingStyleChange(false);
        }

        /// <summary>
        /// Update the UI CheckBox status by local cache
        /// </summary>
        private void UpdateUIByCached()
        {
            foreach (var item in SettingsCollection)
            {
                // Matched by the same nameof string used when the item was built, so renaming the
                // enum member keeps both in step.
                if (item.MenuData == nameof(HeadsetSettings.BeepOnOff))
                {
                    item.MenuChecked = _model.AudioParamData.EnableMicBeep;
                }
            }
        }

        /// <summary>
        /// Get or set the loading mask flag
        /// </summary>
        private bool _loadingMaskFlag;

        /// <summary>
        /// Gets or sets the loading mask flag
        /// </summary>
        public bool LoadingMaskFlag
        {
            get { return _loadingMaskFlag; }
            set { SetProperty(ref _loadingMaskFlag, value); }
        }

        /// <summary>
        /// Loading style changed
        /// </summary>
        /// <param name="isLoading"></param>
        /// <returns></returns>
        private async Task LoadingStyleChange(bool isLoading)
        {
            LoadingMaskFlag = isLoading;

            // A null override restores the normal cursor.
            Mouse.OverrideCursor = isLoading ? Cursors.Wait : null;
            // Yields to the dispatcher for 50 ms so the mask and cursor can render before work
            // continues.
            await Task.Delay(50);
        }

        /// <summary>
        /// Get or set the warning view flag
        /// </summary>
        private bool _warningViewVisibility;

        /// <summary>
        /// Gets or sets the warning view flag
        /// </summary>
        public bool WarningViewVisibility
        {
            get { return _warningViewVisibility; }
            set { SetProperty(ref _warningViewVisibility, value); }
        }

        /// <summary>
        /// Gets the warning view lost connection text
        /// </summary>
        public virtual string WirelessLostConnectionText => Core.UI.Common.Properties.Resources.Accessory_HeadsetDongleLostConnection;

        /// <summary>
        /// Gets or sets the analytics service
        /// </summary>
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Gets or sets the accessory headset settings model
        /// </summary>
        private IAccessoryHeadsetSettingsControlModel _model;

        /// <summary>
        /// Gets or sets the auto report helper
        /// </summary>
        private AccessoryAutoReportHelper _infoHelper;

        /// <summary>
        /// Gets or sets the auto report helper
        /// </summary>
        protected AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                // Built once. Only wireless link state reports are handled, and DeviceType is read
                // from the derived class at that point.
                if (_infoHelper == null)
                {
                    var receiveMsgs = new Dictionary<ReportType, ReceiveMsg>
                    {
                        // Get Wireless link status change
                        { ReportType.WirelessLinkState, WirelessStatusChange }
                    };

                    _infoHelper = new AccessoryAutoReportHelper(DeviceType, receiveMsgs, 30);
                }
                return _infoHelper;
            }
        }

        /// <summary>
        /// Gets the headset information
        /// </summary>
        protected abstract HeadsetInformation HeadsetInfo { get; }

        /// <summary>
        /// Gets the Device Type
        /// </summary>
        protected abstract AccessoryType DeviceType { get; }

        /// <summary>
        /// GA module name
        /// </summary>
        protected abstract string GAModuleName { get; }

        /// <summary>
        /// GA Category
        /// </summary>
        protected abstract string GACategory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMainViewModel"/> class
        /// </summary>
        public BaseMainViewModel(IAccessoryHeadsetSettingsControlModel model, IAnalyticsService analyticsService)
        {
            _model = model;
            // HeadsetInfo is an abstract property read from the base constructor. A derived
            // override runs before the derived constructor body, so it must not rely on fields set
            // there. This call blocks until the device is opened and settings are loaded.
            _model.InitializeHeadsetInfo(HeadsetInfo);
            _analyticsService = analyticsService;
            // Device change events go to the virtual handler, which does nothing unless
            // overridden.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Handle the device change event
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
        }

        /// <summary>
        /// Wireless status change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void WirelessStatusChange(object sender, object msg)
        {
            // WarningViewVisibility is bound to the UI, so it is set on the UI dispatcher.
            // BeginInvoke queues the update without blocking the report sender.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var wirelessInfo = msg as WirelessInfo;
                // A null or non-WirelessInfo message counts as disconnected, so the warning is
                // shown.
                WarningViewVisibility = wirelessInfo == null || !wirelessInfo.IsConnected;
            }));
        }

        /// <summary>
        /// Called when [navigated to] asynchronous
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Refreshes the checkbox from the cache every time the page is shown. Each view is
            // tracked with a new GUID.
            UpdateUIByCached();
            // track view "Setting" event
            ModuleAnalyticsBase.TrackViewWithTrackId(Guid.NewGuid().ToString(), GaConstants.ScreenNameSetting);
        }

        /// <summary>
        /// Navigations the target.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for every navigation to the view.
            return true;
        }

        /// <summary>
        /// Called when [navigated from] asynchronous
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
