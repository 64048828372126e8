/*
 * Backs the Display control page of a monitor accessory: it loads a display configuration from the
 * model, shows it through bound switches, crosshair style and color buttons and an overlay
 * preview, and writes each user change to both the device and the stored profile. _appliedDataInfo
 * holds the live settings. Property setters, button commands and preview callbacks edit it, save
 * it with SaveDataToProfile and send the single change to the model. RefreshSetting pushes a whole
 * configuration back into the bindings while _isRefreshing is set, so that pass neither saves nor
 * writes to the device. Navigation, device selection and device attach events all re-read the
 * configuration and call RefreshSetting, and ShowCommonButton enables Reset whenever the applied
 * settings differ from _defaultConfiguration.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// View model base for Display control.
    /// </summary>
    public class AccessoryMonitorDisplayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        // UI Binding
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";

        /// <summary>
        /// Header menu item shown at the top of the module; the constructor fills it from
        /// ModuleHeaderItem.
        /// </summary>
        private IMenuItem _moduleHeader;
        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set { SetProperty(ref _moduleHeader, value); }
        }

        /// <summary>
        /// Builds a new MenuItem on every read, so its text and style are looked up again each time
        /// it is accessed.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem()
        {
            MenuName = Properties.Resources.Text_Display,
            MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
        };

        /// <summary>
        /// Crosshair style checkboxes; the position of each item must match its CrosshairStyle
        /// numeric value because StyleButtonClick indexes this collection by the enum.
        /// </summary>
        private ObservableCollection<IMenuItem> _crosshairStyleButtonCollection;
        public ObservableCollection<IMenuItem> CrosshairStyleButtonCollection
        {
            get => _crosshairStyleButtonCollection;
            set { SetProperty(ref _crosshairStyleButtonCollection, value); }
        }

        /// <summary>
        /// One radio button per entry of _colorList. Each MenuData string is compared with
        /// Color.ToString() in RefreshSetting to pick the checked button.
        /// </summary>
        private ObservableCollection<IMenuItem> _crosshairColorButtonCollection;
        public ObservableCollection<IMenuItem> CrosshairColorButtonCollection
        {
            get => _crosshairColorButtonCollection;
            set { SetProperty(ref _crosshairColorButtonCollection, value); }
        }

        // For crosshair setting
        protected List<string> _colorList;
        /// <summary>
        /// Passed to the preview view model in the constructor, so it must be set by
        /// GetInitialParameter before that point.
        /// </summary>
        protected CrosshairDimension _crosshairDimension;
        /// <summary>
        /// Tells the preview whether the crosshair may be dragged. GetInitialParameter sets it from
        /// the product.
        /// </summary>
        protected bool _isCrosshairCanMove;

        /// <summary>
        /// Factory settings for the product. Reset clones it and ShowCommonButton compares against
        /// it, so it is never edited directly.
        /// </summary>
        protected DisplayDataInfo _defaultConfiguration;
        /// <summary>
        /// Live settings that every setter and click handler edits and that SaveDataToProfile
        /// stores. Navigation, device changes and Reset replace it.
        /// </summary>
        protected DisplayDataInfo _appliedDataInfo = new DisplayDataInfo();
        /// <summary>
        /// Maps a monitor handle to its stored settings. StoreAllMonitorInfo rebuilds it from
        /// scratch each time.
        /// </summary>
        protected Dictionary<IntPtr, DisplayDataInfo> _storageTable = new Dictionary<IntPtr, DisplayDataInfo>();

        private MonitorOverlayPreviewControlViewModel _monitorOverlayPreviewVM;
        public MonitorOverlayPreviewControlViewModel MonitorOverlayPreviewVM
        {
            get { return _monitorOverlayPreviewVM; }
            set { SetProperty(ref _monitorOverlayPreviewVM, value); }
        }

        private TooltipControlViewModel _fpsCounterTooltipVM;
        public TooltipControlViewModel FPSCounterTooltipVM
        {
            get { return _fpsCounterTooltipVM; }
            set { SetProperty(ref _fpsCounterTooltipVM, value); }
        }

        private TooltipControlViewModel _CrosshairOverlayTooltipVM;
        public TooltipControlViewModel CrosshairOverlayTooltipVM
        {
            get { return _CrosshairOverlayTooltipVM; }
            set { SetProperty(ref _CrosshairOverlayTooltipVM, value); }
        }

        private TooltipControlViewModel _responseTimeTooltipVM;
        public TooltipControlViewModel ResponseTimeTooltipVM
        {
            get { return _responseTimeTooltipVM; }
            set { SetProperty(ref _responseTimeTooltipVM, value); }
        }

        private TooltipControlViewModel _adaptiveSyncTooltipVM;
        public TooltipControlViewModel AdaptiveSyncTooltipVM
        {
            get { return _adaptiveSyncTooltipVM; }
            set { SetProperty(ref _adaptiveSyncTooltipVM, value); }
        }

        private string _previewDescription;
        public string PreviewDescription
        {
            get => _previewDescription;
            set { SetProperty(ref _previewDescription, value); }
        }

        /// <summary>
        /// Reads through CommonButtonDataContext, so reading it also creates the button view model
        /// if it does not exist yet.
        /// </summary>
        public bool DiscardEnable => CommonButtonDataContext.DiscardButton.MenuEnabled;

        /// <summary>
        /// Set only while RefreshSetting runs. The setters check it so that loading a configuration
        /// does not save the profile or write to the device.
        /// </summary>
        protected bool _isRefreshing = false;

        private OnOffSwitch _fpsCounterSwitch;
        /// <summary>
        /// Toggling this from the UI saves only on a real change. It always sends the new status to
        /// the device, and it always updates the preview and the Reset button.
        /// </summary>
        public OnOffSwitch FPSCounterSwitch
        {
            get { return _fpsCounterSwitch; }
            set
            {
                // During a refresh the value came from a loaded configuration, so nothing is saved
                // or sent to the device.
                if (!_isRefreshing)
                {
                    if (_appliedDataInfo.FpsCounterStatus != value)
                    {
                        _appliedDataInfo.FpsCounterStatus = value;
                        // Passes false because ShowCommonButton runs at the end of the setter
                        // anyway.
                        SaveDataToProfile(false);
                    }
                    // The device write is queued on the thread pool, so the setter returns before
                    // the device is updated.
                    Task.Run(async () => { await _model.SetFPSCounterStatus(value); });
                }
                SetProperty(ref _fpsCounterSwitch, value);
                // Runs after SetProperty because UpdateOverlayConfiguration reads the
                // FPSCounterSwitch and CrosshairOverlaySwitch properties, not the incoming value.
                UpdateOverlayConfiguration();
                // Also assigned on the refresh path, so _appliedDataInfo always matches the bound
                // switch.
                _appliedDataInfo.FpsCounterStatus = value;
                ShowCommonButton();
            }
        }

        private OnOffSwitch _crosshairOverlaySwitch;
        /// <summary>
        /// Same flow as FPSCounterSwitch, applied to the crosshair overlay status.
        /// </summary>
        public OnOffSwitch CrosshairOverlaySwitch
        {
            get { return _crosshairOverlaySwitch; }
            set
            {
                if (!_isRefreshing)
                {
                    if (value != _appliedDataInfo.CrosshairOverlayStatus)
                    {
                        _appliedDataInfo.CrosshairOverlayStatus = value;
                        SaveDataToProfile(false);
                    }
                    Task.Run(async () => { await _model.SetCrosshairStatus(value); });
                }
                SetProperty(ref _crosshairOverlaySwitch, value);
                UpdateOverlayConfiguration();
                _appliedDataInfo.CrosshairOverlayStatus = value;
                ShowCommonButton();
            }
        }

        private ResponseTime _responseTime;
        /// <summary>
        /// Same save-and-send flow as the switches, but it does not touch the overlay preview.
        /// </summary>
        public ResponseTime ResponseTime
        {
            get { return _responseTime; }
            set
            {
                if (!_isRefreshing)
                {
                    if (value != _appliedDataInfo.ResponseTime)
                    {
                        _appliedDataInfo.ResponseTime = value;
                        SaveDataToProfile(false);
                    }
                    Task.Run(async () => { await _model.SetResponseTime(value); });
                }
                SetProperty(ref _responseTime, value);
                _appliedDataInfo.ResponseTime = value;
                ShowCommonButton();
            }
        }

        private CommonActionButtonViewModel _commonButtonDataContext;
        /// <summary>
        /// Created lazily on first access, with CommonButtonClick as the handler for the common
        /// action buttons.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, true);
                }
                return _commonButtonDataContext;
            }
        }

        private DelegateCommand<string> _crosshairStyleClickCommand;
        /// <summary>
        /// Lazily created command shared by every style button; each button passes its
        /// CrosshairStyle name as the parameter.
        /// </summary>
        public DelegateCommand<string> CrosshairStyleClickCommand
        {
            get
            {
                return _crosshairStyleClickCommand ?? (_crosshairStyleClickCommand = new DelegateCommand<string>(StyleButtonClick));
            }
        }

        private DelegateCommand<string> _crosshairColorClickCommand;
        /// <summary>
        /// Lazily created command shared by every color button; each button passes its color string
        /// as the parameter.
        /// </summary>
        public DelegateCommand<string> CrosshairColorClickCommand
        {
            get
            {
                return _crosshairColorClickCommand ?? (_crosshairColorClickCommand = new DelegateCommand<string>(ColorButtonClick));
            }
        }

        private DelegateCommand _crosshairResetCommand;
        /// <summary>
        /// Lazily created command that only moves the preview crosshair back to its reset location.
        /// </summary>
        public DelegateCommand CrosshairResetCommand
        {
            get
            {
                return _crosshairResetCommand ?? (_crosshairResetCommand = new DelegateCommand(CrosshairResetClicked));
            }
        }

        /// <summary>
        /// Order matters: GetInitialParameter must fill _colorList, _crosshairDimension and
        /// _isCrosshairCanMove before the color buttons and the preview view model are built from
        /// them.
        /// </summary>
        public AccessoryMonitorDisplayControlBaseViewModel()
        {
            // Picks the display model for the product held in _displayProduct. Every device read
            // and write in this class goes through _model.
            _model = AccessoryMonitorDisplayHelper.GetDisplayControlModel(_displayProduct);

            GetInitialParameter(_displayProduct);
            CrosshairColorButtonCollection = GetCrosshairColorButtonCollection();

            // The preview reports FPS area clicks and crosshair drags back to FPSAreaClick and
            // CrosshairPositionChanged.
            MonitorOverlayPreviewVM = new MonitorOverlayPreviewControlViewModel(FPSAreaClick, _isCrosshairCanMove, _crosshairDimension, CrosshairPositionChanged);

            ModuleHeader = ModuleHeaderItem;

            // Built after the preview exists, although its MenuChecked values are only
            // placeholders until RefreshSetting applies real data.
            CrosshairStyleButtonCollection = GetCrosshairStyleButtonCollection();

            FPSCounterTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_FPSCounterTooltip, PopMsgType.Icon_text, null);
            CrosshairOverlayTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_CrosshairOverlayTooltip, PopMsgType.Icon_text, null);
            ResponseTimeTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_ResponseTimeTooltip, PopMsgType.Icon_text, null);
            AdaptiveSyncTooltipVM = new TooltipControlViewModel(Properties.Resources.Text_AdaptiveSyncDescription, PopMsgType.Icon_text, null);
        }

        /// <summary>
        /// Marks a return from the journal entry named JawaDisplayControl with IsNavigate = true.
        /// OnNavigatedTo then keeps the settings already in memory instead of re-reading the
        /// device.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            //Check whether it need to navigate or refresh current view
            string currentVM = string.Empty;
            // CurrentEntry is checked for null because there is no current entry before the first
            // navigation, and currentVM then stays empty.
            if (navigationContext.NavigationService.Journal.CurrentEntry != null)
            {
                currentVM = navigationContext.NavigationService.Journal.CurrentEntry.Uri.ToString();
            }

            // Exact string comparison, so only this one journal URI sets the flag.
            if (currentVM == "JawaDisplayControl")
            {
                navigationContext.Parameters.Add("IsNavigate", true);
            }

            return base.IsNavigationTarget(navigationContext);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// Runs as async void, so exceptions are not returned to the navigation service. Without a
        /// serial number the page is not loaded and only a log line is written.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            //Async setup data
            if (_model.CheckSerialNumberExist())
            {
                // Cast to bool? so that any value other than true leads to a fresh read of the
                // configuration.
                bool? isNavigate = (bool?)navigationContext.Parameters["IsNavigate"];
                // The loading state stays on across the awaited read and is turned off only after
                // RefreshSetting has rebuilt the bindings.
                LoadingStyleChange(true);
                if (isNavigate != true)
                {
                    _appliedDataInfo = await _model.GetDisplayConfiguration();
                }

                //Send Analytics page view
                var trackId = Guid.NewGuid().ToString();
                // A new GUID ties the page-view record and the App Center event to the same view.
                ModuleAnalyticsBase.TrackViewWithTrackId(trackId, GaConstants.AccessoryMonitorDisplayModuleNameView);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", ViewData=" + GaConstants.AccessoryMonitorDisplayModuleNameView);

                // Runs on both paths. After an IsNavigate return it redraws the in-memory
                // _appliedDataInfo without asking the device again.
                RefreshSetting(_appliedDataInfo);
                ShowCommonButton();
                LoadingStyleChange(false);

                base.OnNavigatedTo(navigationContext);
            }
            else
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
            }
        }

        /// <summary>
        /// Acts only when the device selector is shown. It lets the base class switch devices
        /// first, and then reads and shows the newly selected device's configuration.
        /// </summary>
        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            if (DeviceSelectionVisible)
            {
                LoadingStyleChange(true);
                base.DeviceSelectionChanged(obj);
                _appliedDataInfo = await _model.GetDisplayConfiguration();
                RefreshSetting(_appliedDataInfo);
                ShowCommonButton();
                LoadingStyleChange(false);
            }
        }

        /// <summary>
        /// Reacts only to accessory events for which this product's accessory type is still
        /// attached. The configuration is re-read only while the page is active.
        /// </summary>
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            if (obj.Type == DeviceType.Accessory && DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                base.DeviceChanged(obj);

                if (IsActive)
                {
                    _appliedDataInfo = await _model.GetDisplayConfiguration();
                    // ShowCommonButton is not called directly here because the switch setters that
                    // RefreshSetting triggers already call it.
                    RefreshSetting(_appliedDataInfo);
                }
            }
            else
            {
                this.LogInfo($"Not a display device or not found attached");
            }
        }

        /// <summary>
        /// Return the Crosshair buttons collection.
        /// </summary>
        /// <returns>Crosshair buttons collection.</returns>
        protected virtual ObservableCollection<IMenuItem> GetCrosshairStyleButtonCollection()
        {
            // The items must stay in CrosshairStyle enum order. The MenuChecked values below are
            // overwritten from the configuration's style table in RefreshSetting.
            ObservableCollection<IMenuItem> collection =
            new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                    {
                        MenuCommand = CrosshairStyleClickCommand,
                        MenuData = CrosshairStyle.Circle.ToString(),
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                        MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-1.png",
                        MenuChecked = true
                    },
                    new MenuItem()
                    {
                        MenuCommand = CrosshairStyleClickCommand,
                        MenuData = CrosshairStyle.Cross.ToString(),
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                        MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-2.png",
                        MenuChecked = true
                    },
                    new MenuItem()
                    {
                        MenuCommand = CrosshairStyleClickCommand,
                        MenuData = CrosshairStyle.Dot.ToString(),
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                        MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-3.png",
                        MenuChecked = true
                    },
                    new MenuItem()
                    {
                        MenuCommand = CrosshairStyleClickCommand,
                        MenuData = CrosshairStyle.Crosshair_PUBG.ToString(),
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                        MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-4.png",
                        MenuChecked = false
                    },
                    new MenuItem()
                    {
                        MenuCommand = CrosshairStyleClickCommand,
                        MenuData = CrosshairStyle.Crosshair_CS.ToString(),
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                        MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-5.png",
                        MenuChecked = true
                    }
            };

            return collection;
        }

        /// <summary>
        /// Return the Crosshair color buttons collection.
        /// </summary>
        /// <returns>Crosshair color buttons collection.</returns>
        protected virtual ObservableCollection<IMenuItem> GetCrosshairColorButtonCollection()
        {
            // Builds the buttons in the order of _colorList and groups them under one radio group,
            // so only one color can be checked in the UI.
            ObservableCollection<IMenuItem> collection = new ObservableCollection<IMenuItem>();

            // _colorList must already be set, or the loop throws; the constructor sets it through
            // GetInitialParameter first.
            foreach (var color in _colorList)
            {
                collection.Add(
                    new MenuItem()
                    {
                        MenuCommand = CrosshairColorClickCommand,
                        MenuData = color,
                        MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
                        MenuGroupName = "crosshairColor"
                    });
            }

            return collection;
        }

        /// <summary>
        /// Makes the preview follow the two switches and picks the hint text. The crosshair hint
        /// wins. For example, crosshair On with FPS On shows Text_SelectAndMove, crosshair Off with
        /// FPS On shows Text_SelectLocation, and both Off shows an empty description.
        /// </summary>
        protected void UpdateOverlayConfiguration()
        {
            //Update overlay config UI
            MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = (FPSCounterSwitch == OnOffSwitch.On) ? true : false;
            MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = (CrosshairOverlaySwitch == OnOffSwitch.On) ? true : false;

            if (MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible)
            {
                PreviewDescription = Properties.Resources.Text_SelectAndMove;
            }
            else if (!MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible)
            {
                PreviewDescription = string.Empty;
            }
            else
            {
                PreviewDescription = Properties.Resources.Text_SelectLocation;
            }
        }

        /// <summary>
        /// Handles the shared action buttons. The parameter's text must name a CommonButtonAction
        /// member, because Enum.Parse throws otherwise. Only Reset changes settings, but every
        /// click redraws the page and sends a telemetry event.
        /// </summary>
        private async Task CommonButtonClick(object obj)
        {
            string telemetryAction = string.Empty;
            // Example: the string "Reset" parses to CommonButtonAction.Reset.
            CommonButtonAction commonButtonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            LoadingStyleChange(true);

            switch (commonButtonAction)
            {
                case CommonButtonAction.Reset:
                    // Cloned so that later edits to _appliedDataInfo cannot change the defaults
                    // that ShowCommonButton compares against.
                    _appliedDataInfo = _defaultConfiguration.Clone() as DisplayDataInfo;

                    await _model.ResetMonitorConfiguration();

                    // The profile-saved event is published only for products other than these
                    // four, and only when the model supports profiles.
                    if (_displayProduct != DisplayProductEnum.X27_I && _displayProduct != DisplayProductEnum.X25_I && _displayProduct != DisplayProductEnum.X27_II && _displayProduct != DisplayProductEnum.X25_II)
                    {
                        if (_model.ProfileSupport)
                        {
                            ProfileSettingsSavedEvent.Instance.Publish();
                        }
                    }

                    telemetryAction = GaConstants.ActionResetToDefaultClicked;
                    break;
            }
            // Runs for every action. For an action with no case, it redraws the current settings
            // and sends telemetry with an empty action name.
            RefreshSetting(_appliedDataInfo);
            ShowCommonButton();
            LoadingStyleChange(false);

            var trackID = Guid.NewGuid().ToString();
            // A new track ID links the module-name dimension, the analytics event and the App
            // Center log entry.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName,
               AccessoryMonitorDefaultConfigHelper.GetGAModuleName(_displayProduct), false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.CategoryDisplay, telemetryAction, GaConstants.LabelNA, 1L);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackID + ", Category=" + GaConstants.CategoryDisplay + ", Action=" + telemetryAction);
        }

        /// <summary>
        /// Store all found display device information.
        /// </summary>
        private void StoreAllMonitorInfo()
        {
            // Replaced rather than cleared, so any earlier table reference is left as it was.
            _storageTable = new Dictionary<IntPtr, DisplayDataInfo>();

            //Get display device list
            foreach (var item in _model.GetHandleList())
            {
                IntPtr handle = (IntPtr)item;
                // The storage key is the product name followed by the serial number read from the
                // handle.
                var serialNumber = _displayProduct.ToString() + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

                // A monitor with no stored entry is first seeded with the product defaults, so the
                // read below always finds a value.
                if (!MonitorStorageHelper.CheckKeyExist("Display", "DisplayInfo", serialNumber))
                {
                    MonitorStorageHelper.SetProfileValue("Display", "DisplayInfo", AccessoryMonitorDisplayHelper.GetDefaultConfiguration(_displayProduct), serialNumber);
                }
                // Dictionary.Add throws if the handle list contains the same handle twice.
                _storageTable.Add(handle, (DisplayDataInfo)MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display", "DisplayInfo", serialNumber, null));
            }
        }

        /// <summary>
        /// Handle the Crosshair Style button click.
        /// </summary>
        /// <param name="obj">Chosen Crosshair style</param>
        protected virtual async void StyleButtonClick(string obj)
        {
            // The checkbox binding has already toggled MenuChecked, so the handler copies that
            // state into the style table instead of flipping it.
            CrosshairStyle crosshairStyle = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), obj.ToString());
            // Uses the enum's numeric value as the collection index. This is correct only while
            // the collection stays in enum order.
            _appliedDataInfo.CrosshairStyleTable[crosshairStyle] = CrosshairStyleButtonCollection[(int)crosshairStyle].MenuChecked;
            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(crosshairStyle, _appliedDataInfo.CrosshairStyleTable[crosshairStyle]);
            // Saves the profile and refreshes Reset before the awaited device write. The stored
            // profile is updated even if the device call fails.
            SaveDataToProfile(true);
            await _model.SetCrosshairStyle(crosshairStyle);
        }

        /// <summary>
        /// Handle the Crosshair Color button click.
        /// </summary>
        /// <param name="obj">Chosen Crosshair Color</param>
        private async void ColorButtonClick(string obj)
        {
            // Parses the button's color string into a brush through the shared converter and keeps
            // only its Color.
            _appliedDataInfo.CrosshairColor = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj)).Color;

            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(_appliedDataInfo.CrosshairColor);
            SaveDataToProfile(true);

            await _model.SetCrosshairColor(_appliedDataInfo.CrosshairColor);
        }

        /// <summary>
        /// Handle the FPS area click event.
        /// </summary>
        private async void FPSAreaClick()
        {
            // Saves only when the chosen area changed, but always sends the location to the
            // device, even when the same area is clicked again.
            if (MonitorOverlayPreviewVM.FPSCounterLocationControl.GetCurrentFPSSelectArea() != _appliedDataInfo.FpsCounterLocation)
            {
                _appliedDataInfo.FpsCounterLocation = MonitorOverlayPreviewVM.FPSCounterLocationControl.GetCurrentFPSSelectArea();
                SaveDataToProfile(true);
            }
            await _model.SetFPSCounterLocation(_appliedDataInfo.FpsCounterLocation);
        }

        private void CrosshairResetClicked()
        {
            // Only moves the preview crosshair. Settings and the device are updated if the preview
            // reports the new spot through CrosshairPositionChanged.
            MonitorOverlayPreviewVM.CrosshairPreviewControl.ResetCrosshairLocation();
        }

        protected void ShowCommonButton()
        {
            // Relies on DisplayDataInfo.Equals. Reset is enabled exactly when the applied settings
            // differ from the product defaults.
            CommonButtonDataContext.ResetButton.MenuEnabled = !_appliedDataInfo.Equals(_defaultConfiguration);
        }

        /// <summary>
        /// Handle the Crosshair position change event.
        /// </summary>
        /// <param name="position_X">X, Crosshair position</param>
        /// <param name="position_Y">Y, Crosshair position</param>
        private async void CrosshairPositionChanged(int position_X, int position_Y)
        {
            // The crosshair is switched off, moved and switched back on in that order. After a
            // move the device therefore reports the overlay as On.
            LoadingStyleChange(true);
            _appliedDataInfo.Position_X = position_X;
            _appliedDataInfo.Position_Y = position_Y;

            await _model.SetCrosshairStatus(OnOffSwitch.Off);

            await _model.SetCrosshairPosition(position_X, position_Y);

            await _model.SetCrosshairStatus(OnOffSwitch.On);

            // The profile is saved only after all three device calls finish, and the loading state
            // is cleared last.
            SaveDataToProfile(true);
            LoadingStyleChange(false);
        }

        /// <summary>
        /// Loads a full configuration into the bindings and the preview. Because _isRefreshing is
        /// set, the switch and response-time setters skip saving and device writes, yet they still
        /// update _appliedDataInfo and the Reset button.
        /// </summary>
        protected virtual void RefreshSetting(DisplayDataInfo dataInfo)
        {
            // Must be reset at the end. An exception in between leaves it true, and later UI
            // changes would then not be saved or sent.
            _isRefreshing = true;

            // FPS Counter setting
            FPSCounterSwitch = dataInfo.FpsCounterStatus;

            // Crosshair Overlay setting
            CrosshairOverlaySwitch = dataInfo.CrosshairOverlayStatus;

            // Crosshair Color
            foreach (IMenuItem I in CrosshairColorButtonCollection)
            {
                ((MenuItem)I).MenuChecked = false;
            }
            // First throws if no color button's MenuData equals the stored color's ToString()
            // text, so _colorList entries must use that exact format.
            CrosshairColorButtonCollection.Where(i => i.MenuData == dataInfo.CrosshairColor.ToString()).First().MenuChecked = true;

            // Crosshair Style
            for (int i = 0; i < CrosshairStyleButtonCollection.Count; i++)
            {
                CrosshairStyle style = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), CrosshairStyleButtonCollection[i].MenuData);
                // First throws if the style table has no entry for a style shown in the
                // collection.
                CrosshairStyleButtonCollection[i].MenuChecked = dataInfo.CrosshairStyleTable.Where(p => p.Key == style).First().Value;
            }

            //Response time
            ResponseTime = dataInfo.ResponseTime;

            //Preview
            MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = dataInfo.FpsCounterStatus == OnOffSwitch.On;
            // The location enum is passed as its integer value to select the preview area.
            MonitorOverlayPreviewVM.FPSCounterLocationControl.SetFPSSelectArea((int)dataInfo.FpsCounterLocation);

            MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = dataInfo.CrosshairOverlayStatus == OnOffSwitch.On;

            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(dataInfo.CrosshairColor);

            // Runs after the checkbox loop above, so the preview uses the MenuChecked values just
            // taken from the configuration.
            for (int i = 0; i < CrosshairStyleButtonCollection.Count; i++)
            {
                CrosshairStyle style = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), CrosshairStyleButtonCollection[i].MenuData);
                MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(style, CrosshairStyleButtonCollection[i].MenuChecked);
            }

            MonitorOverlayPreviewVM.CrosshairPreviewControl.InitialCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y);

            // Cleared only after the preview is updated, so no step above triggers a save or a
            // device write.
            _isRefreshing = false;
        }

        /// <summary>
        /// Loads the per-product color list, defaults and crosshair size. It runs in the
        /// constructor before anything that uses them.
        /// </summary>
        protected void GetInitialParameter(DisplayProductEnum displayProduct)
        {
            //Color list
            _colorList = AccessoryMonitorDefaultConfigHelper.CrosshairColorList(displayProduct);

            //Default configuration, refer to it for "Reset to default" and "Discard change"
            _defaultConfiguration = AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(displayProduct);

            //Crosshair dimension
            _crosshairDimension = (CrosshairDimension)AccessoryMonitorDisplayHelper.GetCrosshairDimension(displayProduct);

            // Only X27_II and X25_II get a fixed crosshair. X27_I, X25_I and any other product
            // allow it to move.
            switch (displayProduct)
            {
                case DisplayProductEnum.X27_I:
                case DisplayProductEnum.X25_I:
                    _isCrosshairCanMove = true;
                    break;

                case DisplayProductEnum.X27_II:
                case DisplayProductEnum.X25_II:
                    _isCrosshairCanMove = false;
                    break;

                default:
                    _isCrosshairCanMove = true;
                    break;
            }
        }

        /// <summary>
        /// Store the "_appliedDataInfo" to profile.
        /// </summary>
        /// <param name="refreshCommonButton">Determine whether we should refresh the "Reset" button state or not</param>
        public void SaveDataToProfile(bool refreshCommonButton, bool showProfilePublish = false)
        {
            // Always writes the whole _appliedDataInfo under Display/DisplayInfo, even during a
            // refresh.
            _model.SaveProfileData("Display", "DisplayInfo", _appliedDataInfo);

            // The profile-saved event is sent only outside a refresh, when the caller asks for it
            // and the model supports profiles.
            if (!_isRefreshing && showProfilePublish)
            {
                if (_model.ProfileSupport)
                {
                    ProfileSettingsSavedEvent.Instance.Publish();
                }
            }

            // Callers pass false when they run ShowCommonButton themselves right after.
            if (refreshCommonButton)
            {
                ShowCommonButton();
            }
        }
    }
}
