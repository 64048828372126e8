using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Models;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        protected Dictionary<PictureModes, string> _modeDescriptionTitleTable;
        protected Dictionary<PictureModes, string> _modeDescriptionTable;
        protected Dictionary<PictureModes, string> _modePreviewImageTable;

        private IMenuItem _moduleHeader;
        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        /// <summary>
        /// Each read builds a new menu item, so the header is assigned once in the constructor.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem
        {
            MenuName = Resources.Text_Picture_Mode,
            MenuStyle = Application.Current.Resources[@"SystemMenuButtonStyle"] as Style,
        };

        public string BackgroundImage => @"/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";

        /// <summary>
        /// Pack URI root of this assembly; the derived pages add "/Assets/..." to it.
        /// </summary>
        protected const string PackUri = "/IXVEVO.Omen.AccessoryMonitorPictureModule;component";

        private ObservableCollection<IMenuItem> _modeMenuCollection;
        public virtual ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        private string _modeDescriptionTitleText;
        public string ModeDescriptionTitleText
        {
            get => _modeDescriptionTitleText;
            set => SetProperty(ref _modeDescriptionTitleText, value);
        }

        private string _modeDescriptionText;
        public string ModeDescriptionText
        {
            get => _modeDescriptionText;
            set => SetProperty(ref _modeDescriptionText, value);
        }

        private string _previewImage;
        public string PreviewImage
        {
            get => _previewImage;
            set => SetProperty(ref _previewImage, value);
        }

        private bool _hdrBlockPageVisible;
        public bool HDRBlockPageVisible
        {
            get => _hdrBlockPageVisible;
            set => SetProperty(ref _hdrBlockPageVisible, value);
        }

        protected string _moduleName = string.Empty;
        protected PictureModes _defaultData;
        protected PictureModes _appliedData;
        protected Dictionary<PictureModes, PictureDataInfo> _defaultSettingsData;
        protected Dictionary<PictureModes, PictureDataInfo> _appliedSettingsData;

        protected Dictionary<HPEnhanceLevel, string> _enhancePreviewImageTable;

        /// <summary>
        /// The model must be resolved first, because the module name, menu and display content all
        /// depend on it.
        /// </summary>
        public AccessoryMonitorPictureBaseViewModelV2()
        {
            _model = AccessoryMonitorPictureResourceHelper.GetPictureControlModel(_displayProduct);
            _moduleName = AccessoryMonitorDefaultConfigHelper.GetGAModuleName(_displayProduct);
            this.ModuleHeader = this.ModuleHeaderItem;
            this.ModeMenuCollection = this.GetModeMenuCollection();
            this.GetModeDisplayContent();
        }

        /// <summary>
        /// Entry point when the page is shown. The status check and the view event only run when
        /// the monitor reports a serial number.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[PICTURE] OnNavigatedTo----------");

            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }
            
            // The view event is sent only after the picture status check has finished.
            await DoRetryNavigatedTo();
            SendTrackViewEvent(Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorPictureModuleNameView);
        }

#if OTHER_VERSION_124
        // Another version's copy (CheckPictureStatus exists in no part); built from V2.RetryNavigatedTo.
        public override async Task DoRetryNavigatedTo()
        {
            await this.CheckPictureStatus();
        }
#endif

        private bool _enhanceSliderVisible;
        public bool EnhanceSliderVisible
        {
            get => _enhanceSliderVisible;
            set => SetProperty(ref _enhanceSliderVisible, value);
        }

        private HPEnhanceLevel _enhanceLevel = HPEnhanceLevel.LOW;

        private DelegateCommand<string> _modeMenuClickCommand;

        public DelegateCommand<string> ModeMenuClickCommand
        {
            get { return _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(async x => { await this.ModeMenuClick(x); })); }
        }

#if OTHER_VERSION_124
        // Another version's copy (DSM/OSD helpers of that version); built from V2.CommonButtonClick.
        protected async Task CommonButtonClick(object obj)
        {
            // Only bool arguments do anything. True resets the picture settings and false opens
            // the system display settings.
            if (obj is bool valueBool)
            {
                this.LogInfo($"SetCommonControl CommonButton valueBool: {valueBool}.");
                if (valueBool)
                {
                    // The button context is replaced before the on-screen menu check, so it is
                    // replaced even when the reset is cancelled.
                    SetProperty(ref _commonButtonDataContext, new CommonActionButtonViewModel(CommonButtonClick, true), nameof(CommonButtonDataContext));

                    if (this.CheckIsOSDOpen(null, OSDOpenWarningType.Exit))
                        return;

                    // Local control state is cleared before the monitor is switched to Reset. The
                    // detail, slider and custom panels are then set to the normal layout.
                    this.ResetPictureControlStatus();
                    await this.SwitchPictureControlMode(PictureModes.Reset);
                    this.ShowNormalDetail = true;
                    this.EnhanceSliderVisible = false;
                    this.CustomSettingsVisible = false;
                }
                else
                {
                    // The new context is disabled before the display settings open, which blocks
                    // repeated clicks from this button.
                    SetProperty(ref _commonButtonDataContext, new CommonActionButtonViewModel(CommonButtonClick, true, true), nameof(CommonButtonDataContext));
                    this.CommonButtonDataContext.CommonActionButtonIsEnabled = false;
                    this.LaunchDisplaySettings();
                }
            }
        }
#endif

        private DelegateCommand<string> _commonButtonCommand;

        public DelegateCommand<string> CommonButtonCommand
        {
            get { return _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<string>(async x => { await CommonButtonClick(x); })); }
        }

        private DelegateCommand _launchDisplaySettingsCommand;

        public DelegateCommand LaunchDisplaySettingsCommand
        {
            get { return _launchDisplaySettingsCommand ?? new DelegateCommand(this.LaunchDisplaySettings); }
        }

        private CommonActionButtonViewModel _commonButtonDataContext;

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                // Created on first read. The button click handlers replace it later through
                // SetProperty so bindings are notified.
                return this._commonButtonDataContext ??
                       (this._commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, true));
            }
        }

        private bool _showNormalDetail;

        public bool ShowNormalDetail
        {
            get { return this._showNormalDetail; }
            set => SetProperty(ref _showNormalDetail, value);
        }

        private bool _showCustomDetail;

        public bool ShowCustomDetail
        {
            get { return this._showCustomDetail; }
            set => SetProperty(ref _showCustomDetail, value);
        }

        public virtual HPEnhanceLevel EnhanceLevel
        {
            get => _enhanceLevel;
            set
            {
                // A None level is ignored entirely: nothing is stored, no preview changes and no
                // change notification is raised.
                if (value != HPEnhanceLevel.NONE)
                {
                    // While refreshing, the level is only stored and shown, without being written
                    // back to the monitor.
                    if (!_isRefreshing)
                    {
                        // With the on-screen menu open, the setter returns before storing, so the
                        // bound value keeps the previous level.
                        if (this.CheckIsOSDOpen(null, OSDOpenWarningType.Back))
                            return;
                        // The monitor is written only when the level actually changes. The caller
                        // is blocked until the write task ends.
                        if (_enhanceLevel != value)
                            Task.Run(async () =>
                            {
                                this.LogInfo($"{_displayProduct} {_deviceIndex} {value}.");
                                // The user action log and the usage event are sent only when the
                                // monitor accepts the new level, that is when it reads back.
                                await _model.SetHPEnhanceLevel(value);
                                if (await _model.GetHPEnhanceLevel() == value)
                                {
                                    this.LogInfo($"{_moduleName} value: {value}");
                                    SendCustomGAEvent(value.ToString());
                                }
                            }).Wait();
                    }
                    // The level is stored even if the monitor write failed, so the UI can differ
                    // from the device.
                    SetProperty(ref _enhanceLevel, value);
                    if (this._enhancePreviewImageTable != null)
                    {
                        // The preview follows the level only while Enhance is the applied mode.
                        // Every level other than None needs an entry in the table, or the lookup
                        // throws.
                        if (_appliedData == PictureModes.HP_ENHANCE)
                            PreviewImage = this._enhancePreviewImageTable[_enhanceLevel];
                    }
                    SetCommonButtonStatus();
                }
            }
        }

        private int _displayBrightness;

        public int DisplayBrightness
        {
            get => _displayBrightness;
            set => SetProperty(ref _displayBrightness, value);
        }

        private int _displayGainR;

        public int DisplayGainR
        {
            get => _displayGainR;
            set => SetProperty(ref _displayGainR, value);
        }

        private int _displayGainG;

        public int DisplayGainG
        {
            get => _displayGainG;
            set => SetProperty(ref _displayGainG, value);
        }

        private int _displayGainB;

        public int DisplayGainB
        {
            get => _displayGainB;
            set => SetProperty(ref _displayGainB, value);
        }

        protected bool _isRefreshing;
        private bool _customSettingsVisible;

        public bool CustomSettingsVisible
        {
            get { return this._customSettingsVisible; }
            set => SetProperty(ref _customSettingsVisible, value);
        }

        private DelegateCommand<object> _mouseUpCommand;

        public DelegateCommand<object> MouseUpCommand
        {
            get { return this._mouseUpCommand ?? (this._mouseUpCommand = new DelegateCommand<object>(async x => await MouseUp(x))); }
        }

        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[PICTURE] OnProfileChanged----------");
            if (this.IsActive && this._model.ProfileSupport)
            {
                // The loading state is queued onto the UI dispatcher without waiting. It is only
                // used when this page is active and the model supports profiles.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.LoadingStyleChange(true);
                }));
            }
        }
        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[PICTURE] OnProfileChangedFinish----------");
            if (this.IsActive && this._model.ProfileSupport)
            {
                // After the profile change finishes, the status check runs again on the UI
                // dispatcher to reload the picture state.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await DoRetryNavigatedTo();
                }));
            }
        }

        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[PICTURE] DeviceSelectionChanged----------");
            // Selection changes are ignored while the device selector is hidden.
            if (this.DeviceSelectionVisible)
            {
                // The base handler runs first, so the status check then sees the newly selected
                // device.
                base.DeviceSelectionChanged(obj);
                await DoRetryDeviceSelectionChanged(obj);
            }
        }

        public override async Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            await DoRetryDeviceSelectionChanged();
        }

#if OTHER_VERSION_124
        // Another version's copy (DSMInterface exists in no part); built from V2.DeviceChanged.
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            // OSD Open Or Close
            await this.CheckOsdOpenAndSwitchToNormalMode();
            // If the on-screen menu is still open after switching to normal mode, the connected
            // devices are not refreshed.
            if (DSMInterface.IsOSDOpen(this._model))
            {
                return;
            }
            await this.GetConnectingDevices();
        }
#endif
    }
}
