/*
 * Drives a two-zone mouse lighting page for Wheel and Logo, keeping an editable copy of each
 * zone's lighting settings and mirroring it into preview helpers the view binds to.
 * InitUiComponent loads the cached, factory-default and helper collections from the model, and it
 * must run before any zone, mode or brightness handler, because those all index both collections
 * by zone. Zone buttons, the zone combo box, mode buttons, the brightness slider and the static
 * and animation sub-view callbacks write into the cache and restart the previews. The Apply,
 * Discard and Reset actions then push data to the device, save it, or reload it. Navigation,
 * window-state changes and activation register and release the device reports, the device-change
 * hook and the profile subscription as pairs.
 */
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Data;
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Controls;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using SyncLightingCommand = IXVEVO.Omen.Core.Background.Basic.SyncLightingCommand;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.ViewModels
{
    /// <summary>
    /// AccessoryMouseLightingV2ControlViewModel
    /// </summary>
    public class AccessoryMouseLightingV2ControlViewModel : BindableBase, IOmenWindowEventAware, INavigationAware, IActiveAware
    {
        public event EventHandler IsActiveChanged;
        /// <summary>
        /// Refreshes the device status before handing the current hardware ID to the model, so the
        /// model targets the right device when InitUiComponent reloads its data. Report events are
        /// registered before the UI is rebuilt. The navigation context is not read, so
        /// WindowStateChange can pass null. OnNavigatedFrom undoes the event registration and the
        /// device-change hook.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            await _infoHelper.UpdateDeviceStatus();
            _photonMouseModel.TargetInfo = _infoHelper.CurrentHWID;
            
            _infoHelper.RegisterEvents();
            InitUiComponent();
            var trackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackID, GaConstants.ScreenName);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={GaConstants.ScreenName}");
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            LightStudioDataContext.UpdateVisibility();
        }


        /// <summary>
        /// Handles a DPI report. The report value is cast to DPILv and stored on the report helper.
        /// Restarting the previews with that level is then posted to the UI dispatcher, because the
        /// previews are bound to the view.
        /// </summary>
        private void DPILvChange(object sender, object msg)
        {
            DPILv dpiLv = (DPILv)msg;
            _infoHelper.DPILevel = (int)dpiLv;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SyncAnimationOfTwoZone((int)dpiLv);
            }));
        }

        private void WirelessStatusChange(object sender, object msg)
        {
            // An as-cast that fails, or a null report, gives null here; the check then yields
            // false, so the lost-connection warning is shown.
            WirelessInfo wirelessInfo = msg as WirelessInfo;
            bool isWireless = wirelessInfo?.IsConnected == true;
            // Update WarningViewVisibility
            WarningViewVisibility = !isWireless;
        }

        /// <summary>
        /// Returning true lets Prism reuse this view model instance every time the region navigates
        /// to this view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Mirrors OnNavigatedFrom's counterpart: it unregisters the device reports and the
        /// device-change hook, and stops every preview animation. The null check covers the case
        /// where the page is left before InitUiComponent has built the helpers.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _infoHelper.UnRegisterEvents();
            if (BindingDataCollection != null)
            {
                foreach (var be in BindingDataCollection.Values)
                {
                    be.StopAnimation();
                }
            }
            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Minimizing runs the same teardown as leaving the page, and any other window state runs
        /// the full setup again. Restoring therefore reloads the data from the model and rebuilds
        /// the menus.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            if (state == WindowState.Minimized)
                OnNavigatedFrom(null);
            else
                OnNavigatedTo(null);
        }

        /// <summary>
        /// Called by the profile manager while this view is active. The work is posted to the UI
        /// dispatcher: stop the previews, refresh the device and its hardware ID, then rebuild the
        /// UI from the model. The lambda is an async Action, so the outer await ends when the
        /// lambda reaches its first await, not when InitUiComponent finishes.
        /// </summary>
        private async void OnProfileChanged()
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                foreach (var be in BindingDataCollection?.Values)
                {
                    be.StopAnimation();
                }

                await _infoHelper.UpdateDeviceStatus();
                _photonMouseModel.TargetInfo = _infoHelper.CurrentHWID;

                InitUiComponent();
            }));
        }

        /// <summary>
        /// Bound to the Wheel zone button's checked state. SetZoneButtonIsCheckedProperty sets it.
        /// </summary>
        public bool IsZoneBtnWheelChecked
        {
            get => _isZoneBtnWheelChecked;
            set => SetProperty(ref _isZoneBtnWheelChecked, value);
        }


        /// <summary>
        /// Bound to the Logo zone button's checked state. SetZoneButtonIsCheckedProperty sets it.
        /// </summary>
        public bool IsZoneBtnLogoChecked
        {
            get => _isZoneBtnLogoChecked;
            set => SetProperty(ref _isZoneBtnLogoChecked, value);
        }

        /// <summary>
        /// Gets or sets BackgroundImage
        /// </summary>
        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        /// <summary>
        /// Gets or sets MouseImage
        /// </summary>
        public string MouseImage
        {
            get => _mouseImage;
            set => SetProperty(ref _mouseImage, value);
        }

        /// <summary>
        /// Gets or sets StaticVM
        /// </summary>
        public StaticModeViewModel StaticVM
        {
            // StaticVM and AnimationVM raise no change notification, so the view only sees the
            // instances created in the constructor.
            get => _staticVM;
            set
            {
                _staticVM = value;
            }
        }

        /// <summary>
        /// Gets or sets AnimationVM
        /// </summary>
        public AnimationModeViewModel AnimationVM
        {
            get => _animationVM;
            set
            {
                _animationVM = value;
            }
        }

        /// <summary>
        /// Gets or sets DPIModeVisibility
        /// </summary>
        public bool DPIModeVisibility
        {
            get => _DPIModeVisibility;
            set => SetProperty(ref _DPIModeVisibility, value);
        }

        /// <summary>
        /// Gets or sets CurrentModeIsNotOffVisibility
        /// </summary>
        public bool CurrentModeIsNotOffVisibility
        {
            get => _currentModeIsNotOffVisibility;
            set => SetProperty(ref _currentModeIsNotOffVisibility, value);
        }

        /// <summary>
        /// Gets or sets ModuleHeader
        /// </summary>
        public IMenuItem ModuleHeader { get; set; }

        /// <summary>
        /// Builds the page header from the module's title resource. The constructor and
        /// InitUiComponent both rebuild it.
        /// </summary>
        private IMenuItem GetModuleHeader()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Title
            };
        }

        /// <summary>
        /// Gets or sets ModeMenuCollection
        /// </summary>
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        /// <summary>
        /// Gets or sets ZoneBtnWheel
        /// </summary>
        public MenuItem ZoneBtnWheel
        {
            get => _zoneBtnWheel;
            set => SetProperty(ref _zoneBtnWheel, value);
        }

        /// <summary>
        /// Gets or sets ZoneBtnLogo
        /// </summary>
        public MenuItem ZoneBtnLogo
        {
            get => _zoneBtnLogo;
            set => SetProperty(ref _zoneBtnLogo, value);
        }

        /// <summary>
        /// Gets or sets ImageLogo
        /// </summary>
        public MenuItem ImageLogo
        {
            get => _imageLogo;
            set => SetProperty(ref _imageLogo, value);
        }

        /// <summary>
        /// Gets or sets ImageWheel
        /// </summary>
        public MenuItem ImageWheel
        {
            get => _imageWheel;
            set => SetProperty(ref _imageWheel, value);
        }

        /// <summary>
        /// Gets or sets Btn_ResetDefault
        /// </summary>
        public MenuItem Btn_ResetDefault
        {
            get => _btn_ResetDefault;
            set => SetProperty(ref _btn_ResetDefault, value);
        }

        /// <summary>
        /// Gets or sets Btn_DiscardChange
        /// </summary>
        public MenuItem Btn_DiscardChange
        {
            get => _btn_DiscardChange;
            set => SetProperty(ref _btn_DiscardChange, value);
        }

        /// <summary>
        /// Gets or sets Btn_Apply
        /// </summary>
        public MenuItem Btn_Apply
        {
            get => _btn_Apply;
            set => SetProperty(ref _btn_Apply, value);
        }

        /// <summary>
        /// Gets or sets Btn_StaticMode
        /// </summary>
        public MenuItem Btn_StaticMode
        {
            get => _btn_StaticMode;
            set => SetProperty(ref _btn_StaticMode, value);
        }

        /// <summary>
        /// Gets or sets Btn_AnimationMode
        /// </summary>
        public MenuItem Btn_AnimationMode
        {
            get => _btn_AnimationMode;
            set => SetProperty(ref _btn_AnimationMode, value);
        }

        /// <summary>
        /// Gets or sets Btn_DPIMode
        /// </summary>
        public MenuItem Btn_DPIMode
        {
            get => _btn_DPIMode;
            set => SetProperty(ref _btn_DPIMode, value);
        }

        /// <summary>
        /// Gets or sets Btn_OffMode
        /// </summary>
        public MenuItem Btn_OffMode
        {
            get => _btn_OffMode;
            set => SetProperty(ref _btn_OffMode, value);
        }

        /// <summary>
        /// The slider value is converted through _convertBrightnessLevelDir and written into the
        /// cache entry for the selected zone, so the cache must already be loaded. The Apply and
        /// Discard states are then re-evaluated. Only when the zone has a helper does the new
        /// brightness reach the preview, and both zones' animations are restarted.
        /// </summary>
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                SetProperty(ref _brightnessLevel, value);
                CacheDataCollection[_currentSelectZone].BrightnessLevel = _convertBrightnessLevelDir[value];
                SetCommonButtonStatus();
                if (BindingDataCollection[_currentSelectZone] is null)
                {
                    return;
                }
                BindingDataCollection[_currentSelectZone].AnimationBrightness = _convertBrightnessLevelDir[value];
                SyncAnimationOfTwoZone();
            }
        }

        /// <summary>
        /// Gets or sets IsBrightnessSliderEnabled
        /// </summary>
        public bool IsBrightnessSliderEnabled
        {
            get => _isBrightnessSliderEnabled;
            set => SetProperty(ref _isBrightnessSliderEnabled, value);
        }

        /// <summary>
        /// Gets or sets WarningViewVisibility
        /// </summary>
        public bool WarningViewVisibility
        {
            get => _warningViewVisibility ;
            set => SetProperty(ref _warningViewVisibility, value);
        }

        public string WirelessLostConnectionText => Core.UI.Common.Properties.Resources.Accessory_MouseDongoLostConnection;

        /// <summary>
        /// Gets or sets DescriptionVisible
        /// </summary>
        public bool DescriptionVisible
        {
            get => _descriptionVisible;
            set => SetProperty(ref _descriptionVisible, value);
        }

        /// <summary>
        /// Gets or sets LightingZoneComboBox
        /// </summary>
        public MenuItem LightingZoneComboBox
        {
            get => _lightingZoneComboBox;
            set => SetProperty(ref _lightingZoneComboBox, value);
        }

        /// <summary>
        /// Gets or sets CommonActionButton
        /// </summary>
        public CommonActionButtonViewModel CommonActionButton 
        {
            // Created on first read, with CommonButtonClick as the handler for every action
            // button. Later reads return the same instance.
            get
            {
                _commonActionButton ??= new CommonActionButtonViewModel(CommonButtonClick, false);
                return _commonActionButton;
            }
        }
        
        /// <summary>
        /// Gets or sets LightStudioDataContext
        /// </summary>
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        /// <summary>
        /// Receives edited animation settings from the animation sub-view. The settings are stored
        /// in the Animation slot of the selected zone, on the object Clone returns, and that object
        /// replaces the cache entry. The preview is then given the data for the zone's current
        /// mode, so while Static is selected the preview keeps showing the static color.
        /// </summary>
        private void AnimationDataCallback(MouseAnimationModeData data)
        {
            MouseZoneData newData = CacheDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            newData.LightingPartDataSets[MouseMode.Animation].Data = data;
            CacheDataCollection[_currentSelectZone] = newData;
            object newValue = CacheDataCollection[_currentSelectZone].LightingPartDataSets[_currentSelectMode].Data;
            BindingDataCollection[_currentSelectZone].LightingData = newValue;
            SyncAnimationOfTwoZone();
            SetCommonButtonStatus();
        }

        /// <summary>
        /// Same flow as AnimationDataCallback, but the hex color string from the static sub-view
        /// goes into the Static slot of the selected zone.
        /// </summary>
        private void StaticDataCallback(string hex)
        {
            MouseZoneData newData = CacheDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            newData.LightingPartDataSets[MouseMode.Static].Data = hex;
            CacheDataCollection[_currentSelectZone] = newData;
            object newValue = CacheDataCollection[_currentSelectZone].LightingPartDataSets[_currentSelectMode].Data;
            BindingDataCollection[_currentSelectZone].LightingData = newValue;
            SyncAnimationOfTwoZone();
            SetCommonButtonStatus();
        }

        /// <summary>
        /// Callback handed to the light-studio data context. It calls SetEffect on the model for
        /// Wheel and then Logo, using the cached settings, without the registry save that Apply
        /// performs.
        /// </summary>
        private void BasicLightingCallback()
        {
            _photonMouseModel.SetEffect(MouseZone.Wheel, false);
            _photonMouseModel.SetEffect(MouseZone.Logo, false);
        }


        /// <summary>
        /// Creates the four mode buttons. Each carries its MouseMode name as command data, so
        /// ModeMenuClick can parse it back. _modeMenuTable.Add throws on a duplicate key, so
        /// InitUiComponent clears the table before calling this.
        /// </summary>
        private void InitialModeMenu()
        {
            Btn_StaticMode = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Static,
                MenuData = MouseMode.Static.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_AnimationMode = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Animation,
                MenuData = MouseMode.Animation.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_DPIMode = new MenuItem()
            {
                MenuName = Properties.Resources.Text_DPI,
                MenuData = MouseMode.DPI.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_OffMode = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Off,
                MenuData = MouseMode.Off.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };

            _modeMenuTable.Add(MouseMode.Static, Btn_StaticMode);
            _modeMenuTable.Add(MouseMode.Animation, Btn_AnimationMode);
            _modeMenuTable.Add(MouseMode.DPI, Btn_DPIMode);
            _modeMenuTable.Add(MouseMode.Off, Btn_OffMode);
        }

        /// <summary>
        /// Builds a zone button whose command data is the zone's enum name, which ZoneButtonClick
        /// parses back. The automation name combines the zone resource text with the zone's numeric
        /// value.
        /// </summary>
        private LightingZoneMenuItem GetZoneButtonCollection(MouseZone lightingPart, string name)
        {
            return new LightingZoneMenuItem()
            {
                MenuName = name,
                MenuCommand = ZoneMenuClickCommand,
                MenuData = lightingPart.ToString(),
                MenuVisibility = true,
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraIco-blank.png",
                AutomationPropertyName = @$"{Properties.Resources.Text_Zone}{(int)lightingPart}"
            };

        }

        /// <summary>
        /// Builds a generic menu item from the given parts. The visibility defaults to true.
        /// </summary>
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
        /// Accepts either the string from the mode command or a MouseMode value, since it parses
        /// obj.ToString() either way. The target mode's data is read before the cache entry is
        /// replaced by its clone and stamped with the new SelectedMode. The preview helper and the
        /// matching sub-view are then loaded with that data. Static data is passed as a string and
        /// Animation data as MouseAnimationModeData. DPI and Off have no sub-view to load. Panel
        /// visibility, the action buttons and the previews are refreshed last.
        /// </summary>
        private void ModeMenuClick(object obj)
        {
            MouseMode mode = (MouseMode)Enum.Parse(typeof(MouseMode), obj.ToString());
            _currentSelectMode = mode;
            _modeMenuTable[_currentSelectMode].MenuChecked = true;
            CurrentModeIsNotOffVisibility = _currentSelectMode != MouseMode.Off;
            object newValue = GetFromCacheData<object>(_currentSelectZone, _currentSelectMode);
            var newData = CacheDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            CacheDataCollection[_currentSelectZone] = newData;
            CacheDataCollection[_currentSelectZone].SelectedMode = mode;

            BindingDataCollection[_currentSelectZone].CurrentSelectMode = _currentSelectMode;
            BindingDataCollection[_currentSelectZone].LightingData = newValue;

            switch (_currentSelectMode)
            {
                case MouseMode.Static:
                    StaticVM.ColorPickerBasicBtn.MenuChecked = true;
                    StaticVM.SetStaticData(newValue.ToString(), (int)_currentSelectZone);
                    break;
                case MouseMode.Animation:
                    AnimationVM.ColorPickerBasicBtn.MenuChecked = true;
                    AnimationVM.SetAnimationData(newValue as MouseAnimationModeData, (int)_currentSelectZone);
                    break;
            }
            ShowLightingControlUI(_currentSelectMode);
            SetCommonButtonStatus();
            SyncAnimationOfTwoZone();
        }

        /// <summary>
        /// Maps a combo index back to a zone as Wheel's numeric value minus the index. Index 0
        /// gives Wheel, index 1 gives the zone one below Wheel in the enum. The zone is only
        /// switched when its button is not already checked, which stops the combo update inside
        /// ZoneButtonClick from switching zones a second time.
        /// </summary>
        private void LightingZoneChange(ComboBoxMenuItem obj)
        {
            int total = Convert.ToInt32(MouseZone.Wheel);
            MouseZone mouseZon = (MouseZone)Enum.Parse(typeof(MouseZone), (total - obj.MenuSelectedIndex).ToString());
            if (!BindingDataCollection[mouseZon].NumberMenuItem.MenuChecked)
            {
                ZoneButtonClick(mouseZon);
            }
        }
        /// <summary>
        /// Inverse of the mapping in LightingZoneChange: Wheel selects index 0, and each step below
        /// Wheel in the enum moves the index up by one.
        /// </summary>
        private void UpdateZoneComboBoxSelection(MouseZone zone) 
        {
            int total = Convert.ToInt32(MouseZone.Wheel);
            ((ComboBoxMenuItem)LightingZoneComboBox).MenuSelectedIndex = total - (int)zone;
        }

        /// <summary>
        /// Returns the stored data for the zone and mode, cast to T. A mismatched T throws
        /// InvalidCastException.
        /// </summary>
        private T GetFromCacheData<T>(MouseZone zone, MouseMode mode)
        {
            return (T)CacheDataCollection[zone].LightingPartDataSets[mode].Data;
        }

        /// <summary>
        /// Makes a zone current and loads its stored mode and brightness. The brightness goes
        /// through a reverse lookup in _convertBrightnessLevelDir. If no entry matches,
        /// FirstOrDefault returns the default LEDBrightnessLevel. Setting BrightnessLevel writes
        /// back into this zone's cache entry, so _currentSelectZone must be updated first.
        /// ModeMenuClick then reloads the panels for the zone's mode.
        /// </summary>
        private void ZoneButtonClick(object obj)
        {
            MouseZone zone = (MouseZone)Enum.Parse(typeof(MouseZone), obj.ToString());
            _currentSelectZone = zone;
            MouseZoneData dataSet = CacheDataCollection[_currentSelectZone];
            _currentSelectMode = dataSet.SelectedMode;
            BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == dataSet.BrightnessLevel).Key;
            _modeMenuTable[_currentSelectMode].MenuChecked = true;
            SetZoneButtonIsCheckedProperty(_currentSelectZone);
            var bindingData = BindingDataCollection[_currentSelectZone];
            bindingData.NumberMenuItem.MenuChecked = true;
            ModeMenuClick(bindingData.CurrentSelectMode);
            UpdateZoneComboBoxSelection(_currentSelectZone);
        }

        /// <summary>
        /// Checks the button for the given zone. Only zones other than Logo and Wheel clear both
        /// flags. Selecting one zone does not clear the other zone's flag here.
        /// </summary>
        private void SetZoneButtonIsCheckedProperty(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone zone)
        {
            switch (zone)
            {
                case MouseZone.Logo:
                    IsZoneBtnLogoChecked = true;
                    break;

                case MouseZone.Wheel:
                    IsZoneBtnWheelChecked = true;
                    break;

                default:
                    IsZoneBtnLogoChecked = false;
                    IsZoneBtnWheelChecked = false;
                    break;
            }
        }

        /// <summary>
        /// Sends a lighting-sync command over the named pipe. It is async void, so callers continue
        /// without waiting for the send.
        /// </summary>
        private async void SendPipeMessage(SyncLightingCommand cmd)
        {
            PerseusRevMsg pipeSendInfo = new PerseusRevMsg() { SendParameter = cmd };
            await _pipeClient.SendMsgAsync(pipeSendInfo);

        }

        /// <summary>
        /// Handles the Apply, Discard and Reset actions. The action name is parsed as
        /// CommonButtonAction, and a name that does not parse throws before anything is done. Apply
        /// sets Logo and then Wheel; because of &amp;&amp;, a Logo failure skips Wheel, and the
        /// registry save only happens when both succeed. Every parsed action then sends
        /// NotifyLightingChange over the pipe and records analytics. The method has no other await,
        /// so the task it returns is already complete.
        /// </summary>
        private async Task CommonButtonClick(object obj)
        {
            CommonButtonAction action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj as string);
            string gaString = string.Empty;
            switch (action)
            {
                //ApplyBtn
                case CommonButtonAction.Apply:
                    if (_photonMouseModel.SetEffect(MouseZone.Logo, false) && _photonMouseModel.SetEffect(MouseZone.Wheel, false))
                    {
                        _photonMouseModel.SaveSettingsToRegistry(MouseZone.Logo);
                        _photonMouseModel.SaveSettingsToRegistry(MouseZone.Wheel);
                    }

                    SyncAnimationOfTwoZone();
                    SetCommonButtonStatus();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    gaString = GaConstants.ActionApplyClicked;

                    break;
                //DiscardBtn
                case CommonButtonAction.Discard:
                    // Reloads both zones from the model's origin data, through clones, into the
                    // cache and the previews. Brightness and mode are then restored for the
                    // selected zone only, which also refreshes the sub-views.
                    SyncDataToBinding(MouseZone.Logo,_photonMouseModel.GetOriginDataCollection()[MouseZone.Logo].Clone()as MouseZoneData);
                    SyncDataToBinding(MouseZone.Wheel,_photonMouseModel.GetOriginDataCollection()[MouseZone.Wheel].Clone()as MouseZoneData);
                    var originalData = _photonMouseModel.GetOriginDataCollection()[_currentSelectZone].Clone() as MouseZoneData;
                    BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == originalData.BrightnessLevel).Key;
                    ModeMenuClick(CacheDataCollection[_currentSelectZone].SelectedMode);
                    gaString = GaConstants.ActionDiscardClicked;
                    break;

                case CommonButtonAction.Default:
                    // Loads the factory defaults into both zones, then writes them to the device
                    // with the same Logo-then-Wheel, save-only-if-both-succeed rule as Apply.
                    SyncDataToBinding(MouseZone.Logo,_photonMouseModel.GetFactoryDefaultDataCollection()[MouseZone.Logo].Clone() as MouseZoneData);
                    SyncDataToBinding(MouseZone.Wheel, _photonMouseModel.GetFactoryDefaultDataCollection()[MouseZone.Wheel].Clone() as MouseZoneData);

                    if (_photonMouseModel.SetEffect(MouseZone.Logo, false) && _photonMouseModel.SetEffect(MouseZone.Wheel, false))
                    {
                        _photonMouseModel.SaveSettingsToRegistry(MouseZone.Logo);
                        _photonMouseModel.SaveSettingsToRegistry(MouseZone.Wheel);
                    }

                    var factoryData = _photonMouseModel.GetOriginDataCollection()[_currentSelectZone].Clone() as MouseZoneData;
                    BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == factoryData.BrightnessLevel).Key;
                    ModeMenuClick(CacheDataCollection[_currentSelectZone].SelectedMode);
                    gaString = GaConstants.ActionResetToDefaultClicked;
                    break;
            }
            // Sent after every action, whatever its outcome.
            SendPipeMessage(SyncLightingCommand.NotifyLightingChange);
            var trackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName,
                GaConstants.ModuleName, false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.Category, gaString, GaConstants.LabelNA, 0L, false);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.Category}, Action={gaString}");
            await Task.CompletedTask;
        }

        /// <summary>
        /// Replaces the zone's cache entry with the given data and copies its selected mode, that
        /// mode's data and its brightness into the zone's preview helper before restarting its
        /// animation. The slider and the sub-views are not touched; callers handle those.
        /// </summary>
        private void SyncDataToBinding(MouseZone zone, MouseZoneData data)
        {
            CacheDataCollection[zone] = data ;
            MouseMode mode = CacheDataCollection[zone].SelectedMode;
            object newValue = CacheDataCollection[zone].LightingPartDataSets[mode].Data;
            BrightnessLevel brightness = CacheDataCollection[zone].BrightnessLevel;
            BindingDataCollection[zone].CurrentSelectMode = mode;
            BindingDataCollection[zone].LightingData = newValue;
            BindingDataCollection[zone].AnimationBrightness = brightness;
            BindingDataCollection[zone].StartAnimation();
        }

        /// <summary>
        /// Sets which control panel shows for the mode. Static and Animation show their own
        /// sub-view and enable the brightness slider. DPI shows the DPI panel with the slider
        /// disabled. Off hides every panel and disables the slider. Any other mode leaves the
        /// current state unchanged.
        /// </summary>
        private void ShowLightingControlUI(MouseMode mode)
        {
            switch (mode)
            {
                case MouseMode.Static:
                    StaticVM.ViewVisibility = true;
                    AnimationVM.ViewVisibility = false;
                    DPIModeVisibility = false;
                    IsBrightnessSliderEnabled = true;
                    DescriptionVisible = true;
                    break;
                case MouseMode.Animation:
                    StaticVM.ViewVisibility = false;
                    AnimationVM.ViewVisibility = true;
                    DPIModeVisibility = false;
                    IsBrightnessSliderEnabled = true;
                    DescriptionVisible = true;
                    break;
                case MouseMode.DPI:
                    StaticVM.ViewVisibility = false;
                    AnimationVM.ViewVisibility = false;
                    DPIModeVisibility = true;
                    IsBrightnessSliderEnabled = false;
                    DescriptionVisible = true;
                    break;
                case MouseMode.Off:
                    StaticVM.ViewVisibility = false;
                    AnimationVM.ViewVisibility = false;
                    DPIModeVisibility = false;
                    IsBrightnessSliderEnabled = false;
                    DescriptionVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Restarts the preview of both zones together so they stay in step. A negative lv, the
        /// default, makes each zone ask the model for the DPI level. DPILvChange passes the
        /// reported level so no query is needed. For example, lv = 2 sets DPILv to 2 on both
        /// helpers.
        /// </summary>
        private void SyncAnimationOfTwoZone(int lv = -1)
        {
            foreach (var zone in BindingDataCollection.Values)
            {
                zone.DPILv = lv >= 0 ? lv : _photonMouseModel.GetDPILevel();
                zone.StartAnimation();
            }
        }

        /// <summary>
        /// Maps each mode to its button so a mode can be checked by value. InitialModeMenu refills
        /// it on each UI rebuild.
        /// </summary>
        private Dictionary<MouseMode, MenuItem> _modeMenuTable
            = new Dictionary<MouseMode, MenuItem>();
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ??= new DelegateCommand<string>(ModeMenuClick);
        private DelegateCommand<string> ZoneMenuClickCommand => _zoneMenuClickCommand ??= new DelegateCommand<string>(ZoneButtonClick);
        /// <summary>
        /// The editable per-zone settings loaded from the model. Entries are replaced by clones
        /// whenever they change.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> CacheDataCollection;
        private Dictionary<MouseZone, MouseZoneData> FactoryDefaultDataCollection;
        /// <summary>
        /// One preview helper per zone, rebuilt by InitUiComponent. Many handlers index it
        /// directly, so it must hold both Wheel and Logo before they run.
        /// </summary>
        private Dictionary<MouseZone, LightingAnimationBindingHelper> BindingDataCollection { get; set; }
        private IAccessoryMouseLightingControlModelV2 _photonMouseModel;
        private IRegionManager _regionManager;
        /// <summary>
        /// Wheel is the selected zone until InitUiComponent selects the zone the model reports as
        /// last applied.
        /// </summary>
        private MouseZone _currentSelectZone = MouseZone.Wheel;
        private MouseMode _currentSelectMode;
        private string _backgroundImage;
        private string _mouseImage;
        private StaticModeViewModel _staticVM;
        private AnimationModeViewModel _animationVM;
        private LEDBrightnessLevel _brightnessLevel;
        private bool _isBrightnessSliderEnabled = true;
        private bool _currentModeIsNotOffVisibility = true;
        private bool _warningViewVisibility;
        private bool _descriptionVisible;
        private bool _DPIModeVisibility;
        /// <summary>
        /// Converts the slider's brightness levels to the stored brightness levels, one to one.
        /// ZoneButtonClick and the Discard and Reset actions look it up in reverse, from value to
        /// key.
        /// </summary>
        private Dictionary<LEDBrightnessLevel, BrightnessLevel> _convertBrightnessLevelDir = new Dictionary<LEDBrightnessLevel, BrightnessLevel>()
            {
                { LEDBrightnessLevel.High, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.High},
                { LEDBrightnessLevel.Medium, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Medium},
                { LEDBrightnessLevel.Low, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Low},
                { LEDBrightnessLevel.Off, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Off},
            };
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> _zoneMenuClickCommand;
        private MenuItem _zoneBtnWheel;
        private MenuItem _zoneBtnLogo;
        private MenuItem _imageWheel;
        private MenuItem _imageLogo;
        private MenuItem _btn_ResetDefault;
        private MenuItem _btn_DiscardChange;
        private MenuItem _btn_Apply;
        private MenuItem _btn_StaticMode;
        private MenuItem _btn_AnimationMode;
        private MenuItem _btn_DPIMode;
        /// <summary>
        /// The pipe name ends with the current process's session ID.
        /// </summary>
        private PipeClientV2 _pipeClient = new PipeClientV2($"IXVEVO.Omen.Background.AccessoryMousePadLighting{Process.GetCurrentProcess().SessionId}");
        private MenuItem _btn_OffMode;
        private McCreeAutoReportHelper _infoHelper;
        private MenuItem _lightingZoneComboBox;

        /// <summary>
        /// The report helper is given a table that sends wireless-status reports to
        /// WirelessStatusChange and DPI reports to DPILvChange. These handlers only fire between
        /// RegisterEvents and UnRegisterEvents. The static and animation sub-views get callbacks
        /// that write back into this view model's cache. Subscribing to IsActiveChanged here ties
        /// the profile subscription to IsActive.
        /// </summary>
        public AccessoryMouseLightingV2ControlViewModel(IAnalyticsService analyticsService,IAccessoryMouseLightingControlModelV2 model, IRegionManager regionManager)
        {
            _photonMouseModel = model;
            _regionManager = regionManager;

            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";
            MouseImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/McCree/photon_mouse_blank.png";
            ModuleHeader = GetModuleHeader();

            _infoHelper = new McCreeAutoReportHelper(AccessoryType.Mouse,
                new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>
                {
                    { ReportType.Mouse_WirelessStatus, WirelessStatusChange },
                    { ReportType.DPI ,DPILvChange}
                }
            );

            StaticVM = new StaticModeViewModel(StaticDataCallback);
            AnimationVM = new AnimationModeViewModel(analyticsService,AnimationDataCallback);
            LightingZoneComboBox = GetLightingZoneComboBox();
            IsActiveChanged += OnActiveChanged;
            LightStudioDataContext = new OmenLightStudioDataContext("McCree", BasicLightingCallback);
        }
        
        /// <summary>
        /// Rebuilds everything from the model. The order matters: the mode table is cleared before
        /// its buttons are re-added, the model is initialized before its collections are read, and
        /// the preview helpers are built from the new cache before any zone is selected. The
        /// warning shows when the device is neither attached nor wirelessly connected, and the
        /// previews are only started when it is.
        /// </summary>
        private void InitUiComponent()
        {
            CacheDataCollection = null;
            _modeMenuTable.Clear();
            InitialModeMenu();
            ModuleHeader = GetModuleHeader();
            _photonMouseModel.InitializeMouseData();
            CacheDataCollection = _photonMouseModel.GetCacheDataCollection();
            FactoryDefaultDataCollection = _photonMouseModel.GetFactoryDefaultDataCollection();

            BindingDataCollection = GetBindingDataCollection();
            ZoneBtnWheel = BindingDataCollection[MouseZone.Wheel].NumberMenuItem;
            ImageWheel = BindingDataCollection[MouseZone.Wheel].ImageMenuItem;
            ZoneBtnLogo = BindingDataCollection[MouseZone.Logo].NumberMenuItem;
            ImageLogo = BindingDataCollection[MouseZone.Logo].ImageMenuItem;

            // Selecting the zone the model reports as last applied loads that zone's mode,
            // brightness and sub-view data in one call.
            MouseZone mouseZone = _photonMouseModel.GetUserLastApplyZone((MouseZone)(-1));
            ZoneButtonClick(mouseZone);

            WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                SyncAnimationOfTwoZone();
            }
            UpdateZoneComboBoxSelection(_currentSelectZone);
        }

        /// <summary>
        /// Returns an empty map when no cache is loaded. Otherwise it builds one helper per zone,
        /// seeded with the zone's current mode, that mode's data and its brightness. Each zone's
        /// number button and image button share the same zone data, so either one selects the zone.
        /// Their names, "1" and "2", match the combo box entries.
        /// </summary>
        private Dictionary<MouseZone, LightingAnimationBindingHelper> GetBindingDataCollection()
        {
            Dictionary<MouseZone, LightingAnimationBindingHelper> result = new Dictionary<MouseZone, LightingAnimationBindingHelper>();
            if (CacheDataCollection is null)
            {
                return result;
            }
            MouseMode wheelMode = CacheDataCollection[MouseZone.Wheel].SelectedMode;
            MouseMode logoMode = CacheDataCollection[MouseZone.Logo].SelectedMode;
            GetCurrentSelectingColor(MouseZone.Wheel, wheelMode);
            GetCurrentSelectingColor(MouseZone.Logo, logoMode);
            LightingAnimationBindingHelper wheelLightingData = new LightingAnimationBindingHelper(AccessoryType.Mouse);
            wheelLightingData.CurrentSelectMode = wheelMode;
            wheelLightingData.NumberMenuItem = GetZoneButtonCollection(MouseZone.Wheel, "1");
            wheelLightingData.ImageMenuItem = GetZoneButtonCollection(MouseZone.Wheel, "1");
            wheelLightingData.ThemeColorTable = PhotonColorTableHelper.ThemeColorTable;
            wheelLightingData.DPIColorTable = PhotonColorTableHelper.DPIColorTable;
            wheelLightingData.LightingData = CacheDataCollection[MouseZone.Wheel].LightingPartDataSets[wheelMode].Data;
            
            wheelLightingData.AnimationBrightness = CacheDataCollection[MouseZone.Wheel].BrightnessLevel;

            LightingAnimationBindingHelper logoLightingData = new LightingAnimationBindingHelper(AccessoryType.Mouse);
            logoLightingData.CurrentSelectMode = logoMode;
            logoLightingData.NumberMenuItem = GetZoneButtonCollection(MouseZone.Logo, "2");
            logoLightingData.ImageMenuItem = GetZoneButtonCollection(MouseZone.Logo, "2");
            logoLightingData.ThemeColorTable = PhotonColorTableHelper.ThemeColorTable;
            logoLightingData.DPIColorTable = PhotonColorTableHelper.DPIColorTable;
            logoLightingData.LightingData = CacheDataCollection[MouseZone.Logo].LightingPartDataSets[logoMode].Data;
            
            logoLightingData.AnimationBrightness = CacheDataCollection[MouseZone.Logo].BrightnessLevel;

            result.Add(MouseZone.Wheel, wheelLightingData);
            result.Add(MouseZone.Logo, logoLightingData);

            return result;
        }

        /// <summary>
        /// Returns null for None. For Animation it takes the first color of the theme or of the
        /// specified color array, and null for any other animation scheme. Every other mode expects
        /// Data to be a color string that the converter can parse.
        /// </summary>
        private SolidColorBrush GetCurrentSelectingColor(MouseZone zone, MouseMode mode)
        {
            if (mode == MouseMode.None)
            {
                return null;
            }
            else if (mode == MouseMode.Animation)
            {
                MouseAnimationModeData newData = CacheDataCollection[zone].LightingPartDataSets[mode].Data as MouseAnimationModeData;
                // The active effect is looked up in EffectList by the Effect key.
                AnimationLightingInfo info = newData.EffectList[newData.Effect];
                if (info.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable2 = PhotonColorTableHelper.ThemeColorTable;
                    return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ThemeColorTable2[info.Themes][0]);
                }
                else if (KeyboardLightingConsts.KbColorScheme.Custom == info.Scheme)
                {
                    return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(info.ColorArray[0]);
                }
                return null;
            }
            return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CacheDataCollection[zone].LightingPartDataSets[mode].Data.ToString());
        }

        /// <summary>
        /// Builds the zone combo box with two entries named "1" and "2". A selection change goes to
        /// LightingZoneChange, which maps the index to a zone.
        /// </summary>
        private MenuItem GetLightingZoneComboBox()
        {
            var result = new ComboBoxMenuItem()
            {
                MenuStyle = PhotonResourceHelper.ResourceDictionary["PhotonComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(LightingZoneChange),
                MenuEnabled = true,
                MenuItemsSource = new ObservableCollection<IMenuItem>(),
                AutomationPropertyName = Properties.Resources.Text_Zone,
            };
            for (int i = 0; i < 2; i++)
            {
                result.MenuItemsSource.Add(new MenuItem()
                {
                    MenuName = (i + 1).ToString(),
                    
                });
            }
            return result;
        }

        /// <summary>
        /// Apply and Discard are enabled only while the model reports a difference from its origin
        /// data. Reset is always enabled.
        /// </summary>
        private void SetCommonButtonStatus()
        {
            var differentOrigin = _photonMouseModel.IsDifferentWithOriginData();
            CommonActionButton.ApplyButton.MenuEnabled = differentOrigin;
            CommonActionButton.DiscardButton.MenuEnabled = differentOrigin;
            CommonActionButton.ResetButton.MenuEnabled = true;
        }


        /// <summary>
        /// Reacts only when the device's PID appears in the PID table and maps to a mouse. It
        /// refreshes the device status, the model's target hardware ID and the lost-connection
        /// warning, but does not rebuild the UI.
        /// </summary>
        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == AccessoryType.Mouse)
            {
                await _infoHelper.UpdateDeviceStatus();
                _photonMouseModel.TargetInfo = _infoHelper.CurrentHWID;
                WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        /// <summary>
        /// Set by Prism as the view becomes active or inactive. IsActiveChanged is raised only when
        /// the value actually changes, so the profile subscription is never added twice.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private bool _isActive;
        private bool _isZoneBtnWheelChecked;
        private bool _isZoneBtnLogoChecked;
        private CommonActionButtonViewModel _commonActionButton;
        private OmenLightStudioDataContext _lightStudioDataContext;

        /// <summary>
        /// Subscribes to profile changes while the view is active and unsubscribes when it becomes
        /// inactive, so OnProfileChanged only rebuilds the page while it is shown.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(this.OnProfileChanged);
            }
        }
    }
}
