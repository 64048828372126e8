using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Point = System.Drawing.Point;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region props

        private OnOffSwitch _shadowBoostingSwitch;
        private OnOffSwitch _edgeEnhancementSwitch;
        private OnOffSwitch _adaptiveSyncSwitch;
        private MPRTLevel _mPRTValue;
        private int _displayBrightness;
        private int _displayContrast;

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        private TooltipControlViewModel _responseTimeTooltipVM;
        public TooltipControlViewModel ResponseTimeTooltipVM
        {
            get => _responseTimeTooltipVM;
            set => SetProperty(ref _responseTimeTooltipVM, value);
        }

        private TooltipControlViewModel _adaptiveSyncTooltipVM;
        public TooltipControlViewModel AdaptiveSyncTooltipVM
        {
            get => _adaptiveSyncTooltipVM;
            set => SetProperty(ref _adaptiveSyncTooltipVM, value);
        }

        private TooltipControlViewModel _shadowBoostingTooltipVM;
        public TooltipControlViewModel ShadowBoostingTooltipVM
        {
            get => _shadowBoostingTooltipVM;
            set => SetProperty(ref _shadowBoostingTooltipVM, value);
        }
        private TooltipControlViewModel _edgeEnhancementTooltipVM;
        public TooltipControlViewModel EdgeEnhancementTooltipVM
        {
            get => _edgeEnhancementTooltipVM;
            set => SetProperty(ref _edgeEnhancementTooltipVM, value);
        }
        private TooltipControlViewModel _mPRTTooltipVM;
        public TooltipControlViewModel MPRTTooltipVM
        {
            get => _mPRTTooltipVM;
            set => SetProperty(ref _mPRTTooltipVM, value);
        }

        protected bool _isRefreshing;
        protected bool _mPRTEnable;
        protected bool _intensityEnable;
        protected bool _edgePrecisionEnable = true;
        protected bool _shadowVisionEnable = true;
        protected bool _hDRBlockEnable;
        protected SettingDataInfo _appliedDataInfo = new SettingDataInfo();
        protected Dictionary<IntPtr, SettingDataInfo> _storageTable = new Dictionary<IntPtr, SettingDataInfo>();

        private ResponseTime _responseTime;
        private CommonActionButtonViewModel _commonButtonDataContext;
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(OnCommonButtonClick, true);
                }
                return _commonButtonDataContext;
            }
        }
        public ResponseTime ResponseTime
        {
            get => _responseTime;
            set => SetProperty(ref _responseTime, value);
        }

        /// <summary>
        /// While _isRefreshing is set, the value is only mirrored into the UI and _appliedDataInfo;
        /// otherwise it is pushed to the profile and the display. If the on-screen menu is open,
        /// the setter returns before SetProperty, so the bound control keeps the old value.
        /// </summary>
        public OnOffSwitch ShadowBoostingSwitch
        {
            get => _shadowBoostingSwitch;
            set
            {
                if (!_isRefreshing)
                {
                    if (CheckIsOSDOpen())
                        return;
                    // Written before SaveDataToProfile so the saved profile holds the new value;
                    // the assignment after SetProperty covers the refresh path.
                    _appliedDataInfo.ShadowBoostingStatus = value;
                    SaveDataToProfile(false);
                    _model.SetShadowBoosting(value);
                }
                SetProperty(ref _shadowBoostingSwitch, value);
                _appliedDataInfo.ShadowBoostingStatus = value;
                ShowCommonButton();
            }
        }
        /// <summary>
        /// Same refresh and on-screen-menu rules as ShadowBoostingSwitch: a user change is saved to
        /// the profile before the display is set.
        /// </summary>
        public OnOffSwitch EdgeEnhancementSwitch
        {
            get => _edgeEnhancementSwitch;
            set
            {
                if (!_isRefreshing)
                {
                    if (CheckIsOSDOpen())
                        return;
                    _appliedDataInfo.EdgeEnhancementStatus = value;
                    SaveDataToProfile(false);
                    _model.SetEdgeEnhancement(value);
                }
                SetProperty(ref _edgeEnhancementSwitch, value);
                _appliedDataInfo.EdgeEnhancementStatus = value;
                ShowCommonButton();
            }
        }

        private DelegateCommand<object> _mouseUpCommand;
        public DelegateCommand<object> MouseUpCommand => _mouseUpCommand ?? (_mouseUpCommand = new DelegateCommand<object>(MouseUp));
        /// <summary>
        /// Only guards against the open on-screen menu. This setter never saves to the profile or
        /// writes to the display, because that happens through AdaptiveSyncCommand.
        /// </summary>
        public OnOffSwitch AdaptiveSyncSwitch
        {
            get => _adaptiveSyncSwitch;
            set
            {
                if (!_isRefreshing)
                {
                    if (CheckIsOSDOpen())
                        return;
                }
                SetProperty(ref _adaptiveSyncSwitch, value);
            }
        }

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _adaptiveSyncCommand;
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> AdaptiveSyncCommand => _adaptiveSyncCommand ?? (_adaptiveSyncCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(async x => { await CommonSettingChanged(x); }));

        /// <summary>
        /// Blur-reduction level. On a user change the profile is saved first, then the level is
        /// sent to the display, then the page shows the action button and updates the feature
        /// status.
        /// </summary>
        public MPRTLevel MPRTValue
        {
            get => _mPRTValue;
            set
            {
                if (!_isRefreshing)
                {
                    if (CheckIsOSDOpen())
                        return;
                    _appliedDataInfo.MPRTValue = value;
                    SaveDataToProfile(false);
                    // Task.Run(...).Wait() blocks the calling thread until the display write
                    // finishes. The setter cannot await, and running on the thread pool keeps the
                    // async call from resuming on a blocked UI context.
                    Task.Run(async () =>
                    {
                        await _model.SetMPRT(value);
                    }).Wait();
                }

                SetProperty(ref _mPRTValue, value);
                _appliedDataInfo.MPRTValue = value;
                ShowCommonButton();
                SetFeatureStatus();
            }
        }
        public int DisplayBrightness
        {
            get => _displayBrightness;
            set => SetProperty(ref _displayBrightness, value);
        }
        public int DisplayContrast
        {
            get => _displayContrast;
            set => SetProperty(ref _displayContrast, value);
        }
        public bool MPRTEnable
        {
            get => _mPRTEnable;
            set => SetProperty(ref _mPRTEnable, value);
        }
        public bool IntensityEnable
        {
            get => _intensityEnable;
            set => SetProperty(ref _intensityEnable, value);
        }
        public bool EdgePrecisionEnable
        {
            get => _edgePrecisionEnable;
            set => SetProperty(ref _edgePrecisionEnable, value);
        }
        public bool ShadowVisionEnable
        {
            get => _shadowVisionEnable;
            set => SetProperty(ref _shadowVisionEnable, value);
        }
        public bool HDRBlockEnable
        {
            get => _hDRBlockEnable;
            set => SetProperty(ref _hDRBlockEnable, value);
        }

        #region RenameInputs

        private IMenuItem _usbCVideoComboBox;
        public IMenuItem USBCVideoComboBox
        {
            get => _usbCVideoComboBox;
            set => SetProperty(ref _usbCVideoComboBox, value);
        }

        private IMenuItem _displayPortComboBox;
        public IMenuItem DisplayPortComboBox
        {
            get => _displayPortComboBox;
            set => SetProperty(ref _displayPortComboBox, value);
        }

        private IMenuItem _hdmi1ComboBox;
        public IMenuItem HDMI1ComboBox
        {
            get => _hdmi1ComboBox;
            set => SetProperty(ref _hdmi1ComboBox, value);
        }

        private IMenuItem _hdmi2ComboBox;
        public IMenuItem HDMI2ComboBox
        {
            get => _hdmi2ComboBox;
            set => SetProperty(ref _hdmi2ComboBox, value);
        }

        private DelegateCommand<ComboBoxMenuItem> _renameInputsSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> RenameInputsSelectedChangeCommand => _renameInputsSelectedChangeCommand ?? (_renameInputsSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(async x => { await HandleItemClick(x); }));

        #endregion


        #region CheckBox

        private bool _isCheckedShadowVision;
        public bool IsCheckedShadowVision
        {
            get => _isCheckedShadowVision;
            set => SetProperty(ref _isCheckedShadowVision, value);
        }

        private bool _isCheckedEdgePrecision;
        public bool IsCheckedEdgePrecision
        {
            get => _isCheckedEdgePrecision;
            set => SetProperty(ref _isCheckedEdgePrecision, value);
        }

        private bool _isCheckedAdaptiveSync;
        public bool IsCheckedAdaptiveSync
        {
            get => _isCheckedAdaptiveSync;
            set => SetProperty(ref _isCheckedAdaptiveSync, value);
        }

        private DelegateCommand<object> _shadowVisionCheckedCommand;
        public DelegateCommand<object> ShadowVisionCheckedCommand => _shadowVisionCheckedCommand ?? (_shadowVisionCheckedCommand = new DelegateCommand<object>(OnShadowVisionCheckedCommand));
        private DelegateCommand<object> _edgePrecisionCheckedCommand;
        public DelegateCommand<object> EdgePrecisionCheckedCommand => _edgePrecisionCheckedCommand ?? (_edgePrecisionCheckedCommand = new DelegateCommand<object>(OnEdgePrecisionCheckedCommand));
        private DelegateCommand<object> _adaptiveSyncCheckedCommand;
        public DelegateCommand<object> AdaptiveSyncCheckedCommand => _adaptiveSyncCheckedCommand ?? (_adaptiveSyncCheckedCommand = new DelegateCommand<object>(OnAdaptiveSyncCheckedCommand));
        #endregion

        #endregion

        /// <summary>
        /// Builds the page model and tooltips. The rename combo boxes stay null when the model
        /// reports no rename support, so bindings to them must tolerate null.
        /// </summary>
        public AccessoryMonitorSettingControlBaseViewModel()
        {
            _model = AccessoryMonitorDisplayHelper.GetSettingControlModel(_displayProduct);
            ResponseTimeTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_ResponseTimeTooltip, Core.UI.Common.Enums.PopMsgType.General);
            AdaptiveSyncTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_AdaptiveSyncDescription, Core.UI.Common.Enums.PopMsgType.General);
            ShadowBoostingTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_ShadowBoostingTooltip, Core.UI.Common.Enums.PopMsgType.General);
            EdgeEnhancementTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_EdgeEnhancementTooltip, Core.UI.Common.Enums.PopMsgType.General);
            MPRTTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_MPRTTooltip, Core.UI.Common.Enums.PopMsgType.General);

            if (_model.RenameInputsSupport)
            {
                USBCVideoComboBox = GetUSBCVideoComboBox();
                DisplayPortComboBox = GetDisplayPortComboBox();
                HDMI1ComboBox = GetHDMI1ComboBox();
                HDMI2ComboBox = GetHDMI2ComboBox();
            }
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[SETTING] OnNavigatedFrom----------");
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// async void is required by the INavigationAware override, so exceptions from
        /// DoRetryNavigatedTo are not observed by the caller. The page view is reported only after
        /// the refresh completes, and never when the serial number is missing.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[SETTING] OnNavigatedTo----------");

            // Without a serial number the device is treated as unreadable. The whole refresh is
            // skipped, so the controls keep whatever values they already had.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }
            await DoRetryNavigatedTo();
            SendTrackViewEvent(GaConstants.AccessoryMonitorSettingsModuleNameView);
        }

#if OTHER_VERSION_042 // newer version: needs SettingViewModelInit, InitComboBox, Core.Model.DataStructure.Accessory.*, which no file holds; built sibling: DoRetryNavigatedTo(NavigationContext) in .DoRetryNavigatedTo.cs
        /// <summary>
        /// Rereads every setting from the display into the page. It relies on SettingViewModelInit
        /// setting _isRefreshing, so the setters below do not write back to the display or profile.
        /// The flag is cleared only at the end, and an exception midway leaves it set.
        /// </summary>
        public override async Task DoRetryNavigatedTo()
        {
            this.LogInfo($"##### -- DoRetryNavigatedTo -- #####");
            SettingViewModelInit();

            #region Adaptrive Sync

            // This assignment happens during a refresh, so it never hits the on-screen-menu early
            // return and always updates the UI.
            AdaptiveSyncSwitch = _model.GetAdaptiveSyncStatus();

            #endregion

            #region MPRT

            // A null or empty option list means the display has no selectable blur-reduction
            // levels. In that case MPRTValue is left untouched.
            List<MPRTLevel> mPRTList = _model.GetKeepTwitchOptionList();
            MPRTEnable = (mPRTList != null && mPRTList.Count() > 0);
            if (MPRTEnable)
            {
                MPRTValue = _model.GetKeepTwitchTechnology();
            }

            #endregion

            #region Intensity

            Core.Model.DataStructure.Accessory.Brightness brightness = _model.GetDisplayBrightness();
            // Equal Min and Max mean the brightness cannot be adjusted. For example, Min 0 and Max
            // 0 disables the control, while Min 0 and Max 100 enables it.
            IntensityEnable = brightness.Min != brightness.Max;
            if (IntensityEnable)
            {
                DisplayBrightness = brightness.Value;
            }

            #endregion

            #region Edge Enhancement

            List<OnOffSwitch> edgeList = _model.GetEdgeEnhancementStatus();
            // The feature counts as supported only if EnumOn is among its allowed states. A list
            // holding only EnumOff hides the toggle. The list is dereferenced without a null
            // check.
            EdgePrecisionEnable = edgeList.Contains(OnOffSwitch.On);
            if (EdgePrecisionEnable)
            {
                EdgeEnhancementSwitch = _model.GetEdgeEnhancement();
                // The checkbox state is derived from the value just read, not stored separately.
                IsCheckedEdgePrecision = EdgeEnhancementSwitch == OnOffSwitch.On;
            }

            #endregion

            #region Shadow Boosting

            List<OnOffSwitch> shadowList = _model.GetShadowBoostingStatus();
            // Same rule as edge enhancement: shadow boost is offered only when EnumOn is an
            // allowed state.
            ShadowVisionEnable = shadowList.Contains(OnOffSwitch.On);
            if (ShadowVisionEnable)
            {
                ShadowBoostingSwitch = _model.GetShadowBoosting();
                IsCheckedShadowVision = ShadowBoostingSwitch == OnOffSwitch.On;
            }

            #endregion

            #region HDR Block

            Core.Model.DataStructure.Accessory.Contrast contrast = _model.GetDisplayContrast();
            // Contrast uses the same Min/Max rule as brightness. A fixed range also disables the
            // HDR block control.
            HDRBlockEnable = contrast.Min != contrast.Max;
            if (HDRBlockEnable)
            {
                DisplayContrast = contrast.Value;
            }

            #endregion

            // The combo boxes and response time are filled before _isRefreshing is cleared, so
            // their setters still see a refresh in progress.
            await InitComboBox();
            ResponseTime = AccessoryMonitorDisplayHelper.GetResponseTime(DisplayResponseTime);
            // From here on, setter calls are treated as user changes and are written to the
            // profile and the display.
            _isRefreshing = false;
            this.LogInfo($"##### -- DoRetryNavigatedTo Done -- #####");
        }
#else
        public override Task DoRetryNavigatedTo() => DoRetryNavigatedTo(null);
#endif
    }
}
