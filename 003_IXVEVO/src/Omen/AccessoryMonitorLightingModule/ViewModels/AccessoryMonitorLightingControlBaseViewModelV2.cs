/*
 * A view model for monitor accessory lighting that keeps one LightingZoneData record per zone and
 * exposes the record for _currentZone through AppliedMode, AppliedLightingInfo and
 * BrightnessLevel. The constructor gets a model for _displayProduct, builds the header, mode and
 * zone menus, and gives each mode menu item an icon pair. On navigation it checks for a serial
 * number and then runs DoRetryNavigatedTo. That method requests lighting info, feeds the current
 * LED data into ReceivedLightingInfo under a busy indicator, and throws if device creation failed.
 * Brightness writes reach the device only when the _canSetBrightness flag allows it and the
 * on-screen display is not found open.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Logger;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        /// <summary>
        /// Builds a new MenuItem on every read; the constructor reads it once into ModuleHeader.
        /// The "as Style" cast yields a null MenuStyle when the resource is missing or is not a
        /// Style.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem
        {
            MenuName = Resources.Text_Lighting,
            MenuStyle = Application.Current.Resources[@"SystemMenuButtonStyle"] as Style
        };

        public string ModeMenuLabel => Resources.Text_Mode;

        public virtual ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public SolidColorBrush LightingRectColor
        {
            get => _lightingRectColor;
            set => SetProperty(ref _lightingRectColor, value);
        }

        public bool RestoreEnable
        {
            get => _restoreEnable;
            set => SetProperty(ref _restoreEnable, value);
        }

        public bool RestoreButtonVisible
        {
            get => _restoreButtonVisible;
            set => SetProperty(ref _restoreButtonVisible, value);
        }

        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set => SetProperty(ref _brightnessChangeEnable, value);
        }

        /// <summary>
        /// Reads and writes the AppliedMode member of the current zone's record by ref, so
        /// PropertyChanged is raised for this view model's AppliedMode. A _currentZone with no
        /// entry in LightingInfoDataSet makes the indexer throw KeyNotFoundException.
        /// </summary>
        public virtual LightingMode AppliedMode
        {
            get =>
                LightingInfoDataSet[_currentZone].AppliedMode;
            set =>
                SetProperty(ref LightingInfoDataSet[_currentZone].AppliedMode, value);
        }

        /// <summary>
        /// Works like AppliedMode: the dictionary lives in the current zone's record, so switching
        /// _currentZone switches which per-mode info is seen.
        /// </summary>
        public virtual Dictionary<LightingMode, AccessoryMonitorLightingInfo> AppliedLightingInfo
        {
            get =>
                LightingInfoDataSet[_currentZone].AppliedLightingInfo;
            set =>
                SetProperty(ref LightingInfoDataSet[_currentZone].AppliedLightingInfo,
                    value);
        }

        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        public virtual string LightingType { get; }

        public string ApplyAllZoneStr
        {
            get => _applyAllZoneStr;
            set => SetProperty(ref _applyAllZoneStr, value);
        }

        /// <summary>
        /// Outside a refresh, a true result from CheckIsOSDOpen drops the change without storing
        /// it. While _isRefreshing is set the check is skipped, so code can restore state. When the
        /// value is stored, OriBottomVisibility is first set to its inverse, even if the value did
        /// not change.
        /// </summary>
        public virtual bool ApplyAllZonesLighting
        {
            get => _applyAllZonesLighting;
            set
            {
                if (!_isRefreshing)
                {
                    if (CheckIsOSDOpen())
                    {
                        return;
                    }
                }

                OriBottomVisibility = !value;
                SetProperty(ref _applyAllZonesLighting, value);
            }
        }

        public bool OriBottomVisibility
        {
            get => _oriBottomVisibility;
            set => SetProperty(ref _oriBottomVisibility, value);
        }

        public IMenuItem LightingZoneComboBox
        {
            get => _lightingZoneComboBox;
            set
            {
                SetProperty(ref _lightingZoneComboBox, value);
            }
        }

        public ObservableCollection<IMenuItem> ZoneButtonCollection
        {
            get => _zoneButtomCollection;
            set
            {
                SetProperty(ref _zoneButtomCollection, value);
            }
        }

        protected virtual LightingZone DefaultZone => LightingZone.Back;

        /// <summary>
        /// The OSD check applies only after _canSetBrightness is set and when the model reports
        /// OSDOpenCheckSupport; if the display is open, the new level is discarded. Otherwise the
        /// value is stored and written with SetLEDBrightness only if the flag was already set. The
        /// flag is then set, so after DoRetryNavigatedTo clears it, the first assignment only
        /// updates the UI and zone record, and the second one reaches the device.
        /// </summary>
        public virtual BrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                //M2J-3828 M24275
                if (_canSetBrightness && _model.OSDOpenCheckSupport && CheckIsOSDOpen())
                {
                    return;
                }
                SetProperty(ref _brightnessLevel, value);
                if (_canSetBrightness)
                {
                    _model.SetLEDBrightness(_brightnessLevel, _currentZone);
                }

                _canSetBrightness = true;
                ShowCommonButton();
                // The current zone's record is updated on every accepted assignment, even when
                // SetProperty found no change.
                LightingInfoDataSet[_currentZone].BrightnessLevel = value;
            }
        }

        public virtual Dictionary<LightingZone, LightingZoneData> LightingInfoDataSet
        {
            get => _lightingInfoDataSet;
            set => SetProperty(ref _lightingInfoDataSet, value);
        }

        #region Command

        /// <summary>
        /// The lazily created command wraps an async lambda passed as an Action, so Execute returns
        /// before ModeMenuClick finishes.
        /// </summary>
        public DelegateCommand<string> ModeMenuClickCommand =>
            _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(async x
                => await ModeMenuClick(x)));

        public DelegateCommand<object> CommonButtonCommand =>
            _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<object>(async x
                => await CommonButtonClick(x)));

        public DelegateCommand<string> ZoneButtonClickCommand =>
            _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<string>(ZoneButtonClick));

        /// <summary>
        /// Passes false as ReceivedLightingInfo's second argument, while DoRetryNavigatedTo passes
        /// true for its own requested data.
        /// </summary>
        public Action<AccessoryMonitorLightingInfo> ReceivedLightingInfoCommand =>
            _receivedLightingInfoCommand ?? (_receivedLightingInfoCommand =
                async x => await ReceivedLightingInfo(x, false));

        public DelegateCommand<string> ApplyAllZonesLightingCommand =>
            _applyAllZonesLightingCommand ?? (_applyAllZonesLightingCommand =
                new DelegateCommand<string>(async x => await ApplyAllZonesLightingValueChanged(x)));

        public CommonActionButtonViewModel CommonButtonDataContext =>
            _commonButtonDataContext ?? (_commonButtonDataContext = new CommonActionButtonViewModel(
                CommonButtonClick, true));


        #endregion

        #region Field

        /// <summary>
        /// The key used by every zone-scoped property; it must name an entry present in
        /// LightingInfoDataSet.
        /// </summary>
        protected LightingZone _currentZone;
        protected LightingMode _appliedMode = LightingMode.Static;
        private SolidColorBrush _lightingRectColor = new SolidColorBrush();

        private IMenuItem _moduleHeader;
        protected string _applyAllZoneStr = string.Empty;
        private bool _oriBottomVisibility;
        protected bool _applyAllZonesLighting;
        private OmenLightStudioDataContext _lightStudioDataContext;
        private ObservableCollection<IMenuItem> _modeMenuCollection;

        protected Prism.Regions.IRegionManager _regionManager;
        protected string _lightingRegion;

        /// <summary>
        /// Starts with records for Front and Back only. A dictionary assigned through
        /// LightingInfoDataSet must still hold every zone that _currentZone can take.
        /// </summary>
        private Dictionary<LightingZone, LightingZoneData> _lightingInfoDataSet = new Dictionary<LightingZone, LightingZoneData>
        {
            {LightingZone.Front, new LightingZoneData()},
            {LightingZone.Back, new LightingZoneData()}
        };
        protected Dictionary<LightingMode, string> _lightingControlList;
        protected Dictionary<LightingMode, AccessoryMonitorLightingInfo> _appliedLightingInfo;

        protected MonitorLightingPreviewHelper _previewHelper;
        protected IMenuItem _lightingZoneComboBox;
        protected ObservableCollection<IMenuItem> _zoneButtomCollection;
        /// <summary>
        /// Cleared at the start of each data load and set by the first BrightnessLevel assignment
        /// after that. It decides both whether the OSD check runs and whether the device is
        /// written.
        /// </summary>
        protected bool _canSetBrightness;
        protected BrightnessLevel _brightnessLevel;
        private bool _restoreEnable;
        private bool _restoreButtonVisible;
        private bool _brightnessChangeEnable;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<object> _commonButtonCommand;
        public DelegateCommand<string> _zoneButtonClickCommand;
        private Action<AccessoryMonitorLightingInfo> _receivedLightingInfoCommand;
        private DelegateCommand<string> _applyAllZonesLightingCommand;
        protected CommonActionButtonViewModel _commonButtonDataContext;
        /// <summary>
        /// While true, ApplyAllZonesLighting skips its OSD-open check.
        /// </summary>
        protected bool _isRefreshing;

        #endregion Field
        #region Constructor

        public AccessoryMonitorLightingControlBaseViewModelV2(Prism.Regions.IRegionManager regionManager)
        {
            // The model is fetched before InitialLightingData and before the menus are built.
            _model = AccessoryMonitorLightingHelper.GetLightingControlModel(_displayProduct);
            InitialLightingData();

            _regionManager = regionManager;

            ModuleHeader = ModuleHeaderItem;
            // ModeMenuCollection must be filled here because the loop below styles its items.
            ModeMenuCollection = GetModeMenuCollection();

            _lightingRegion = "MewLightingRegion";
            // The preview helper is given UpdatePreviewAnimation as its callback.
            _previewHelper = new MonitorLightingPreviewHelper(UpdatePreviewAnimation);
            LightingZoneComboBox = GetLightingZoneComboBox();
            ZoneButtonCollection = GetZoneButtonCollection();

            // Each item's MenuData is parsed into a LightingMode. When parsing fails, TryParse
            // leaves default(LightingMode), so the item gets the icons of whichever case equals
            // that default. A mode matching no case keeps the images it already had, but every
            // item is still enabled and made visible.
            LightingMode lightingMode = default(LightingMode);
            foreach (var item in ModeMenuCollection)
            {
                item.MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style;
                Enum.TryParse(item.MenuData, out lightingMode);
                switch (lightingMode)
                {
                    case LightingMode.Static:
                        item.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-inactive.png";
                        item.MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-active.png";
                        break;
                    case LightingMode.Animation:
                        item.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-inactive.png";
                        item.MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-active.png";
                        break;
                    case LightingMode.TaskLight:
                        item.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-tasklight-inactive.png";
                        item.MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-tasklight-active.png";
                        break;
                    case LightingMode.Off:
                        item.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-inactive.png";
                        item.MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-active.png";
                        break;
                }

                item.MenuEnabled = true;
                item.MenuVisibility = true;
            }

            InitialLightStudioDataContext();
        }

        #endregion

        /// <summary>
        /// Because this is async void, the caller does not wait for it. Without a serial number it
        /// only logs and returns, so no lighting info is requested and no view event is sent.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {

            //protect when serial number is empty M24274
            if (!_model.CheckSerialNumberExist())
            {
                LoggingExtensions.LogInfo(this, $"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }

            await DoRetryNavigatedTo();
            // The screen view is tracked only after DoRetryNavigatedTo has completed its awaited
            // work.
            SendTrackViewEvent(GaConstants.ScreenName);
        }

        /// <summary>
        /// The steps run inside CallErrorHandlerActionAsync for DeviceType.Display, so the
        /// exception thrown at the end is raised inside that wrapper. Order matters: the request
        /// goes out and _isInitialized is cleared before the busy-indicated load, and
        /// _isInitialized becomes true only after ReceivedLightingInfo returns.
        /// </summary>
        public override Task DoRetryNavigatedTo()
        {
            return CallErrorHandlerActionAsync(
                async () =>
                {
                    ShowCommonButton();
                    _model?.RequestLightingInfo();
                    _isInitialized = false;
                    Debug.WriteLine("Request Lighting Info");
                    await BusyIndicateActionAsync(async () =>
                    {
                        // Cleared before the received data is applied, so the next BrightnessLevel
                        // assignment skips the OSD check and does not call SetLEDBrightness.
                        _canSetBrightness = false;

                        //M24293 need requery OSD status after get LightingInfo M24275
                        if (_model?.OSDOpenCheckSupport ?? false)
                        {
                            // The OSD status is queried again after the info request; the returned
                            // value is discarded.
                            _ = await CheckSupportIndicator(_model);
                        }

                        // The Clone() result is cast with "as". ReceivedLightingInfo gets null
                        // when _model or CurrentLEDInfoData is null, or when the clone is not an
                        // AccessoryMonitorLightingInfo.
                        await ReceivedLightingInfo(_model?.CurrentLEDInfoData?.Clone() as AccessoryMonitorLightingInfo,
                            true);
                        _isInitialized = true;
                    });

                    if (_model?.DeviceCreationErrorOccurred() ?? false)
                    {
                        // COMM_FAILURE and DEVICE_DATA_FAILURE show the loading subtitle; any
                        // other reason shows the device name followed by the disconnected message.
                        var errorMessage =
                            _model.DisconnectionReason == DisconnectionReason.COMM_FAILURE ||
                            _model.DisconnectionReason == DisconnectionReason.DEVICE_DATA_FAILURE
                                ? Resources.Hubs_DeviceListSubtitle_Loading
                                : $"{_model.DeviceName} {Resources.Message_DeviceDisconnected}";
                        throw new DeviceNotConnectedException(errorMessage);
                    }
                }, DeviceType.Display);
        }

    }
}
