/*
 * Drives the mouse lighting page: settings for the wheel and logo zones are loaded from the shared
 * model, edited through mode buttons, a zone selector and the static and animation sub-views,
 * previewed live, and then applied, discarded or reset. Navigating to the page refreshes device
 * status, rebuilds all state in InitUiComponent and hooks device-change and report events;
 * navigating away unhooks them and stops the preview. CurrentDataCollection holds the edited data
 * for each zone, and BindingDataCollection holds one preview helper per zone built from that data.
 * A mode or colour edit replaces the zone's entry with a modified clone, passes the selected
 * mode's data to that zone's helper, calls StartAnimation on every helper and then re-evaluates
 * the Apply and Discard buttons. _model must be set before navigation, because InfoHelper,
 * InitUiComponent and most handlers read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMouseLightingModuleV3.Data;
using IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Prism.Commands;
using Prism.Mvvm;
using Prism;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    /// <summary>
    /// Prism calls INavigationAware to set up and tear down the page, IActiveAware drives the
    /// profile-change subscription through OnActiveChanged, and IOmenWindowEventAware pauses the
    /// preview while the window is minimized and never blocks closing.
    /// </summary>
    public class BaseViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        private IMenuItem _moduleHeader;

        #region Properties

        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> _zoneMenuClickCommand;
        private IMenuItem _lightingZoneComboBox;
        private MenuItem _btn_StaticMode;
        private MenuItem _btn_AnimationMode;
        private MenuItem _btn_DPIMode;
        private MenuItem _btn_OffMode;
        private LEDBrightnessLevel _brightnessLevel;
        private bool _isBrightnessSliderEnabled = true;

        private MenuItem _imageWheel;
        private MenuItem _imageLogo;

        private MenuItem _zoneBtnWheel;
        private MenuItem _zoneBtnLogo;

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        /// <summary>
        /// The header item is created on first read and then reused.
        /// </summary>
        public IMenuItem ModuleHeader => _moduleHeader ?? (_moduleHeader = new MenuItem { MenuName = Resources.Text_Lighting });

        /// <summary>
        /// Both commands are created lazily and are private, so they are reachable only as the
        /// MenuCommand of menu items built in this class.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        private DelegateCommand<string> ZoneMenuClickCommand => _zoneMenuClickCommand ?? (_zoneMenuClickCommand = new DelegateCommand<string>(ZoneButtonClick));

        public IMenuItem LightingZoneComboBox
        {
            // The combo box is built on first read; GetLightingZoneComboBox reads _model through
            // LightingZoneVisibility, so _model must be set before the view binds this property.
            get => _lightingZoneComboBox ?? (_lightingZoneComboBox = GetLightingZoneComboBox());
            set => SetProperty(ref _lightingZoneComboBox, value);
        }

        public MenuItem Btn_StaticMode
        {
            get => _btn_StaticMode;
            set => SetProperty(ref _btn_StaticMode, value);
        }

        public MenuItem Btn_AnimationMode
        {
            get => _btn_AnimationMode;
            set => SetProperty(ref _btn_AnimationMode, value);
        }

        public MenuItem Btn_DPIMode
        {
            get => _btn_DPIMode;
            set => SetProperty(ref _btn_DPIMode, value);
        }

        public MenuItem Btn_OffMode
        {
            get => _btn_OffMode;
            set => SetProperty(ref _btn_OffMode, value);
        }

        public bool IsBrightnessSliderEnabled
        {
            get => _isBrightnessSliderEnabled;
            set => SetProperty(ref _isBrightnessSliderEnabled, value);
        }

        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                // The property is stored first so that the later steps act on the new value; the
                // value must be one of the four keys of _convertBrightnessLevelDir.
                SetProperty(ref _brightnessLevel, value);
                // Writes straight into the current zone's data object without cloning, unlike mode
                // and colour edits; SetCommonButtonStatus then sees the change when it compares
                // against the original data.
                CurrentDataCollection[_currentSelectZone].BrightnessLevel = _convertBrightnessLevelDir[value];
                SetCommonButtonStatus();

                if(BindingDataCollection[_currentSelectZone] != null)
                {
                    // Gives the preview helper the same brightness and restarts both zone previews
                    // so the change shows at once.
                    BindingDataCollection[_currentSelectZone].AnimationBrightness = _convertBrightnessLevelDir[value];
                    SyncAnimationOfTwoZone();
                }
            }
        }

        public string MouseImage => _model.MouseImage;

        public MenuItem ImageWheel
        {
            get => _imageWheel;
            set => SetProperty(ref _imageWheel, value);
        }

        public MenuItem ImageLogo
        {
            get => _imageLogo;
            set => SetProperty(ref _imageLogo, value);
        }

        public MenuItem ZoneBtnWheel
        {
            get => _zoneBtnWheel;
            set => SetProperty(ref _zoneBtnWheel, value);
        }

        public MenuItem ZoneBtnLogo
        {
            get => _zoneBtnLogo;
            set => SetProperty(ref _zoneBtnLogo, value);
        }

        public StaticModeViewModel StaticVM { get; set; }

        public AnimationModeViewModel AnimationVM { get; set; }

        private bool _DPIModeVisibility = false;
        public bool DPIModeVisibility
        {
            get => _DPIModeVisibility;
            set => SetProperty(ref _DPIModeVisibility, value);
        }

        private bool _descriptionVisible;
        public bool DescriptionVisible
        {
            get => _descriptionVisible;
            set => SetProperty(ref _descriptionVisible, value);
        }

        public bool LightingZoneVisibility
        {
            // True only when the model supports more than one zone, so a single-zone mouse hides
            // the zone selector.
            get => _model.LightingZoneSupportList.Count > 1 ? true : false;
        }

        private OmenLightStudioDataContext _lightStudioDataContext;
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        private CommonActionButtonViewModel _commonActionButton;
        public CommonActionButtonViewModel CommonActionButton
        {
            get { return _commonActionButton; }
            set { SetProperty(ref _commonActionButton, value); }
        }

        private CommonActionButtonViewModel GetCommonActionButton(CommonActionButtonViewModel.ButtonClickEvent callback)
        {
            // New action buttons start with Apply and Discard disabled and Reset enabled;
            // SetCommonButtonStatus later enables Apply and Discard only when the data differs
            // from the original.
            return new CommonActionButtonViewModel(callback, false)
            {
                ApplyButton =
                {
                    MenuEnabled = false
                },
                DiscardButton =
                {
                    MenuEnabled = false
                },
                ResetButton =
                {
                    MenuEnabled = true
                }
            };
        }

        private bool _warningViewVisibility = false;
        public bool WarningViewVisibility
        {
            get => _warningViewVisibility;
            set => SetProperty(ref _warningViewVisibility, value);
        }

        public string WirelessLostConnectionText => Resources.Accessory_MouseDongoLostConnection;
        #endregion

        #region Implement IActiveAware
        private bool _isActive;
        public event EventHandler IsActiveChanged;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The event fires only on an actual change, so setting true twice does not run
                // OnActiveChanged twice or subscribe to profile changes twice.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Number of entries created in the zone combo box.
        /// </summary>
        private int _totalZoneNumber = 2;
        /// <summary>
        /// Nothing in this class assigns the model; it must be non-null before InfoHelper, the
        /// combo box or InitUiComponent are first used.
        /// </summary>
        protected AccessoryMouseLightingControlModelV3 _model;
        /// <summary>
        /// The selected mode and zone are the index used by nearly every edit; ZoneButtonClick sets
        /// both, and ModeMenuClick sets the mode.
        /// </summary>
        private MouseMode _currentSelectMode = MouseMode.Static;
        private MouseZone _currentSelectZone = MouseZone.Wheel;
        /// <summary>
        /// The edited data for each zone: its SelectedMode, its BrightnessLevel and one data slot
        /// per mode in LightingPartDataSets.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> CurrentDataCollection;
        /// <summary>
        /// The factory defaults that ResetDefault copies into CurrentDataCollection.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> FactoryDataCollection;

        /// <summary>
        /// One preview helper per zone. It stays null until the first InitUiComponent, which is why
        /// the stop and start handlers use ?.
        /// </summary>
        private Dictionary<MouseZone, LightingAnimationBindingHelper> BindingDataCollection { get; set; }

        /// <summary>
        /// Maps each mode to its menu item so code can check the button for a mode. InitialModeMenu
        /// refills it.
        /// </summary>
        private Dictionary<MouseMode, MenuItem> _modeMenuTable = new Dictionary<MouseMode, MenuItem>();

        /// <summary>
        /// Used forward in the BrightnessLevel setter and in reverse through FirstOrDefault lookups
        /// when a zone's stored brightness is loaded.
        /// </summary>
        private Dictionary<LEDBrightnessLevel, BrightnessLevel> _convertBrightnessLevelDir = new Dictionary<LEDBrightnessLevel, BrightnessLevel>()
        {
            { LEDBrightnessLevel.High , Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.High },
            { LEDBrightnessLevel.Medium , Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Medium },
            { LEDBrightnessLevel.Low , Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Low },
            { LEDBrightnessLevel.Off , Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.Off },
        };

        private AccessoryAutoReportHelper _infoHelper;
        /// <summary>
        /// Created on first access with _model.Type; it routes button-pressed reports to
        /// ButtonPressedAutoReport and wireless reports to WirelessStatusChange. The 30 is passed
        /// as it stands.
        /// </summary>
        public AccessoryAutoReportHelper InfoHelper => _infoHelper ?? (_infoHelper = new AccessoryAutoReportHelper(_model.Type, new Dictionary<ReportType, ReceiveMsg>()
        {
            { ReportType.ButtonPressedData, ButtonPressedAutoReport },
            { ReportType.WirelessStatus, WirelessStatusChange },
        }, 30));

        public BaseViewModel(IAnalyticsService analyticsService)
        {
            // The mode buttons and action buttons are built first, then the two sub-views get the
            // callbacks that feed edits back here. Profile handling waits until IsActive turns
            // true.
            _analyticsService = analyticsService;
            InitialModeMenu();
            CommonActionButton = GetCommonActionButton(CommonButtonClick);
            StaticVM = new StaticModeViewModel(StaticDataCallback);
            AnimationVM = new AnimationModeViewModel(analyticsService, AnimationDataCallback);

            IsActiveChanged += OnActiveChanged;
        }

        /// <summary>
        /// Uses Dictionary.Add, which throws on a duplicate key, so _modeMenuTable must be empty
        /// first; InitUiComponent clears it before calling this.
        /// </summary>
        private void InitialModeMenu()
        {
            Btn_StaticMode = new MenuItem
            {
                MenuName = Resources.Text_Static,
                MenuData = MouseMode.Static.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_AnimationMode = new MenuItem
            {
                MenuName = Resources.Text_Animation,
                MenuData = MouseMode.Animation.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_DPIMode = new MenuItem
            {
                MenuName = Resources.Text_DPI,
                MenuData = MouseMode.DPI.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            Btn_OffMode = new MenuItem
            {
                MenuName = Resources.Text_Off,
                MenuData = MouseMode.Off.ToString(),
                MenuCommand = ModeMenuClickCommand,
                MenuEnabled = true
            };
            _modeMenuTable.Add(MouseMode.Static, Btn_StaticMode);
            _modeMenuTable.Add(MouseMode.Animation, Btn_AnimationMode);
            _modeMenuTable.Add(MouseMode.DPI, Btn_DPIMode);
            _modeMenuTable.Add(MouseMode.Off, Btn_OffMode);
        }

        private IMenuItem GetLightingZoneComboBox()
        {
            // A style missing from the application resources, or of the wrong type, becomes null
            // through the as cast, not an exception.
            ComboBoxMenuItem comboBox = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["CommonMouseLightingZoneComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(LightingZoneChange),
                MenuEnabled = true,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
            };

            // Adds one item per zone, named from 1; with _totalZoneNumber at 2 the items are "1"
            // and "2".
            for (int i = 0; i < _totalZoneNumber; ++i)
            {
                comboBox.MenuItemsSource.Add(
                    new MenuItem
                    {
                        MenuName = (i + 1).ToString(),
                    });
            }
            // Visibility is read once here, when the combo box is built, and is not recomputed
            // later.
            comboBox.MenuVisibility = LightingZoneVisibility;
            return comboBox;
        }
        /// <summary>
        /// Builds the preview helpers from the current data. Each helper starts in its zone's
        /// selected mode, with that mode's data and the zone's brightness.
        /// </summary>
        private Dictionary<MouseZone, LightingAnimationBindingHelper> GetBindingDataCollection()
        {
            Dictionary<MouseZone, LightingAnimationBindingHelper> bindingData = new Dictionary<MouseZone, LightingAnimationBindingHelper>();
            // Returns an empty dictionary before any data is loaded, so callers that only iterate
            // it do nothing.
            if (CurrentDataCollection == null)
            {
                return bindingData;
            }

            // Reads both Wheel and Logo entries unconditionally, so CurrentDataCollection must
            // contain both keys even on a single-zone model.
            MouseMode CurrentWheel_modeSelect = CurrentDataCollection[MouseZone.Wheel].SelectedMode;
            MouseMode CurrentLogo_modeSelect = CurrentDataCollection[MouseZone.Logo].SelectedMode;

            GetCurrentSelectingColor(MouseZone.Wheel, CurrentWheel_modeSelect);
            GetCurrentSelectingColor(MouseZone.Logo, CurrentLogo_modeSelect);

            // NumberMenuItem and ImageMenuItem come from separate calls, so they are two distinct
            // items with the same name and data; only the image item gets the model's zone style
            // below.
            LightingAnimationBindingHelper CurrentWheelSettingZone = new LightingAnimationBindingHelper(_model.Type)
            {
                CurrentSelectMode = CurrentWheel_modeSelect,
                NumberMenuItem = GetZoneButtonCollection(MouseZone.Wheel, "1"),
                ImageMenuItem = GetZoneButtonCollection(MouseZone.Wheel, "1"),
                ThemeColorTable = ColorTableHelper.ThemeColorTable,
                DPIColorTable = ColorTableHelper.DPIColorTable,
                LightingData = CurrentDataCollection[MouseZone.Wheel].LightingPartDataSets[CurrentWheel_modeSelect].Data,
                AnimationBrightness = CurrentDataCollection[MouseZone.Wheel].BrightnessLevel,
            };
            ((MenuItem)CurrentWheelSettingZone.ImageMenuItem).MenuStyle = _model.MouseWheelStyle;
            LightingAnimationBindingHelper CurrentLogoSettingZone = new LightingAnimationBindingHelper(_model.Type)
            {
                CurrentSelectMode = CurrentLogo_modeSelect,
                NumberMenuItem = GetZoneButtonCollection(MouseZone.Logo, "2"),
                ImageMenuItem = GetZoneButtonCollection(MouseZone.Logo, "2"),
                ThemeColorTable = ColorTableHelper.ThemeColorTable,
                DPIColorTable = ColorTableHelper.DPIColorTable,
                LightingData = CurrentDataCollection[MouseZone.Logo].LightingPartDataSets[CurrentLogo_modeSelect].Data,
                AnimationBrightness = CurrentDataCollection[MouseZone.Logo].BrightnessLevel,
            };
            ((MenuItem)CurrentLogoSettingZone.ImageMenuItem).MenuStyle = _model.MouseLogoStyle;

            bindingData.Add(MouseZone.Wheel, CurrentWheelSettingZone);
            bindingData.Add(MouseZone.Logo, CurrentLogoSettingZone);

            return bindingData;
        }

        private MenuItem GetMenuItem(string name,
            DelegateCommand<string> command,
            string data,
            Style style,
            string group,
            bool visibility = true)
        {
            return new MenuItem
            {
                MenuName = name,
                MenuCommand = command,
                MenuData = data,
                MenuStyle = style,
                MenuGroupName = group,
                MenuVisibility = visibility,
            };
        }

        private System.Windows.Media.SolidColorBrush GetCurrentSelectingColor(MouseZone zone, MouseMode mode)
        {
            // Returns before any data lookup, so a zone in MouseMode.None needs no data slot.
            if (mode == MouseMode.None)
            {
                return null;
            }

            // In Animation mode the swatch is the first colour of the active effect, from either
            // the theme table or the custom colour array. Any other scheme has no swatch colour
            // and gives null.
            if (mode == MouseMode.Animation)
            {
                var animationmode = CurrentDataCollection[zone].LightingPartDataSets[mode].Data as MouseAnimationModeData;
                var Animation = animationmode.EffectList[animationmode.Effect];
                if (Animation.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    var dir = ColorTableHelper.ThemeColorTable;
                    return (System.Windows.Media.SolidColorBrush)Core.UI.Common.Converter.KBAdvColorConverter.conv.ConvertFromString(dir[Animation.Themes][0]);
                }
                else if (KeyboardLightingConsts.KbColorScheme.Custom == Animation.Scheme)
                {
                    return (System.Windows.Media.SolidColorBrush)Core.UI.Common.Converter.KBAdvColorConverter.conv.ConvertFromString(Animation.ColorArray[0]);
                }
                return null;
            }
            // Any other mode treats the string form of its slot's data as a colour and converts it
            // to a brush.
            return (System.Windows.Media.SolidColorBrush)Core.UI.Common.Converter.KBAdvColorConverter.conv.ConvertFromString(CurrentDataCollection[zone].LightingPartDataSets[mode].Data.ToString());
        }

        private LightingZoneMenuItem GetZoneButtonCollection(MouseZone lightingPart, string name)
        {
            // A zone button is visible only when the model supports more than one zone and this
            // zone is one of them, so both buttons are hidden on a single-zone mouse.
            return new LightingZoneMenuItem()
            {
                MenuName = name,
                MenuCommand = ZoneMenuClickCommand,
                MenuData = lightingPart.ToString(),
                MenuVisibility = _model.LightingZoneSupportList.Count > 1 && _model.LightingZoneSupportList.Any(x => x == lightingPart),
            };
        }

        private string GetOmenDeviceString()
        {
            var dir = new Dictionary<AccessoryType, string>()
            {
                { AccessoryType.Mouse_Daffy2, "Daffy2" },
                { AccessoryType.Mouse_Drake2, "Drake2" },
                { AccessoryType.Mouse_Jolteon, "Jolteon" },
            };
            // Accessory types not in the table give an empty string.
            return dir.ContainsKey(_model.Type) ? dir[_model.Type] : string.Empty;
        }

        #region implement INavigationAware

        /// <summary>
        /// Always true, so Prism reuses this instance for every navigation to the view and
        /// OnNavigatedTo runs again on it.
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// async void: Prism does not await it, so the steps after the first await run later, on
        /// the captured context.
        /// </summary>
        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Status is awaited before events are registered and before the warning flag is
            // computed, so the flag reflects the refreshed status.
            await InfoHelper.UpdateDeviceStatus();
            InfoHelper.RegisterEvents();
            WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;

            // Reloads the model data and resets the zone selection on every visit.
            InitUiComponent();

            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);

            #region Analytics
            // One GUID tags both the analytics view and the logger event so the two entries can be
            // correlated.
            var TrackID = Guid.NewGuid().ToString();
            _analyticsService.TrackView(TrackID, GaConstants.ScreenNameLighting);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", ViewData=" + GaConstants.ScreenNameLighting);
            #endregion

            // The studio context is created on the first visit and reused afterwards; only its
            // visibility is refreshed each time.
            LightStudioDataContext = LightStudioDataContext ?? new OmenLightStudioDataContext(GetOmenDeviceString(), BasicLightingCallback);
            LightStudioDataContext.UpdateVisibility();
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Mirrors OnNavigatedTo: unregisters the report events, stops both previews and
            // removes the device-change hook.
            InfoHelper.UnRegisterEvents();
            BindingDataCollection?.Values.Each(x => x.StopAnimation());

            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }
        #endregion

        private void ModeMenuClick(object obj)
        {
            // Accepts either the string from a menu button or a MouseMode from ZoneButtonClick,
            // because both ToString to the enum name.
            MouseMode newMode = (MouseMode)Enum.Parse(typeof(MouseMode), obj.ToString());

            _currentSelectMode = newMode;

            _modeMenuTable[_currentSelectMode].MenuChecked = true;

            // Reads the new mode's data slot for the current zone. The clone below changes only
            // SelectedMode, so this value still matches the clone's slot.
            var cacheData = GetFromCacheData<object>(_currentSelectZone, _currentSelectMode);

            // The zone's entry is replaced by a clone with the new mode instead of being changed
            // in place, so the previous object is left unchanged.
            MouseZoneData dataSet = CurrentDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            CurrentDataCollection[_currentSelectZone] = dataSet;
            dataSet.SelectedMode = newMode;
            BindingDataCollection[_currentSelectZone].CurrentSelectMode = _currentSelectMode;
            BindingDataCollection[_currentSelectZone].LightingData = cacheData;

            // Only Static and Animation feed a sub-view; DPI and Off change just the visible
            // panels through ShowLightingControlUI.
            switch (_currentSelectMode)
            {
                case MouseMode.Static:
                    {
                        StaticVM.ColorPickerBasicBtn.MenuChecked = true;
                        StaticVM.SetStaticData(cacheData.ToString(), (int)_currentSelectZone);
                    }
                    break;
                case MouseMode.Animation:
                    {
                        AnimationVM.ColorPickerBasicBtn.MenuChecked = true;
                        AnimationVM.SetAnimationData(cacheData as MouseAnimationModeData, (int)_currentSelectZone);
                    }
                    break;
                default:
                    break;
            }

            // Panels are switched after the sub-views are filled, then buttons and previews are
            // refreshed to match the new data.
            ShowLightingControlUI(_currentSelectMode);
            SetCommonButtonStatus();
            SyncAnimationOfTwoZone();
        }

        private void LightingZoneChange(ComboBoxMenuItem obj)
        {
            // Maps a combo index to a zone by subtracting it from Wheel's numeric value: index 0
            // gives Wheel, and index k gives the zone whose value is Wheel's minus k.
            // UpdateZoneComboBoxSelection uses the inverse.
            int rev = Convert.ToInt32(MouseZone.Wheel);
            MouseZone newZone = (MouseZone)Enum.Parse(typeof(MouseZone), (rev - obj.MenuSelectedIndex).ToString());
            // Does nothing when the chosen zone's number button is already checked, so
            // re-selecting the current zone does not reload it.
            if (BindingDataCollection[newZone].NumberMenuItem.MenuChecked == false)
            {
                ZoneButtonClick(newZone);
            }
        }

        private void StaticDataCallback(string hex)
        {
            // Clones the zone, stores the new hex in its Static slot and replaces the entry,
            // leaving the earlier object unchanged.
            MouseZoneData newDataCollection = CurrentDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            newDataCollection.LightingPartDataSets[MouseMode.Static].Data = hex;
            CurrentDataCollection[_currentSelectZone] = newDataCollection;

            // The preview gets the slot of the current mode, which is the new hex only while the
            // current mode is Static.
            object cacheData = CurrentDataCollection[_currentSelectZone].LightingPartDataSets[_currentSelectMode].Data;
            BindingDataCollection[_currentSelectZone].LightingData = cacheData;
            SyncAnimationOfTwoZone();
            SetCommonButtonStatus();
        }

        private void AnimationDataCallback(MouseAnimationModeData data)
        {
            // Same clone-and-replace flow as StaticDataCallback, writing into the Animation slot.
            MouseZoneData newDataCollection = CurrentDataCollection[_currentSelectZone].Clone() as MouseZoneData;
            newDataCollection.LightingPartDataSets[MouseMode.Animation].Data = data;
            CurrentDataCollection[_currentSelectZone] = newDataCollection;

            object cacheData = CurrentDataCollection[_currentSelectZone].LightingPartDataSets[_currentSelectMode].Data;
            BindingDataCollection[_currentSelectZone].LightingData = cacheData;

            SyncAnimationOfTwoZone();
            SetCommonButtonStatus();
        }

        private void InitUiComponent(bool resetSelectZone = true)
        {
            // When true, the default zone is selected first so the helpers are built around it;
            // Discard passes false to keep the zone the user is on.
            if (resetSelectZone)
            {
                _currentSelectZone = _model.DefaultSelectZone;
            }

            CurrentDataCollection = null;
            // The mode table is cleared before InitialModeMenu adds to it again, because a
            // repeated Add would throw.
            _modeMenuTable.Clear();
            InitialModeMenu();

            // The model reloads its data before the references are taken, so the page works on the
            // fresh collections.
            _model.InitializeMouseData();
            CurrentDataCollection = _model.CurrentDataCollection;
            FactoryDataCollection = _model.FactoryDataCollection;

            // Must run before ZoneButtonClick, because the BrightnessLevel setter and
            // ModeMenuClick index BindingDataCollection by zone.
            BindingDataCollection = GetBindingDataCollection();

            ZoneBtnWheel = BindingDataCollection[MouseZone.Wheel].NumberMenuItem;
            ImageWheel = BindingDataCollection[MouseZone.Wheel].ImageMenuItem;

            ZoneBtnLogo = BindingDataCollection[MouseZone.Logo].NumberMenuItem;
            ImageLogo = BindingDataCollection[MouseZone.Logo].ImageMenuItem;

            // On a full reset the zone the user last applied is restored, falling back to the
            // model default; otherwise the current zone is kept.
            MouseZone selectZone = resetSelectZone ? _model.GetUserLastApplyZone(_model.DefaultSelectZone) : _currentSelectZone;
            ZoneButtonClick(selectZone);
            SyncAnimationOfTwoZone();
            UpdateZoneComboBoxSelection(_currentSelectZone);
        }

        private void OnProfileChanged()
        {
            // Profile changes may arrive off the UI thread, so the rebuild is queued on the
            // dispatcher and the old previews are stopped before new helpers replace them.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                BindingDataCollection?.Values.Each(x => x.StopAnimation());
                InitUiComponent();
            }));
        }

        private void ZoneButtonClick(object obj)
        {
            MouseZone sendData = (MouseZone)Enum.Parse(typeof(MouseZone), obj.ToString());
            // The zone is set before BrightnessLevel is assigned, so the setter writes the
            // brightness into the new zone and not the old one.
            _currentSelectZone = sendData;

            MouseZoneData dataSet = CurrentDataCollection[_currentSelectZone];
            _currentSelectMode = dataSet.SelectedMode;
            // Reverse lookup from the stored brightness; if no entry matches, FirstOrDefault
            // yields default(LEDBrightnessLevel).
            BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == dataSet.BrightnessLevel).Key;

            _modeMenuTable[_currentSelectMode].MenuChecked = true;
            BindingDataCollection[_currentSelectZone].NumberMenuItem.MenuChecked = true;

            // Passes the stored mode, so ModeMenuClick reloads that mode's data into the sub-view
            // and preview for the new zone.
            ModeMenuClick(dataSet.SelectedMode);

            UpdateZoneComboBoxSelection(_currentSelectZone);
        }

        public void ButtonPressedAutoReport(object sender, object msg)
        {
            var reportInfo = msg as ButtonPressedInfoReport;

            if (reportInfo.ButtonNumber == ButtonPressedType.MOUSE_DPI_CHANGE)
            {
                // The reported status is one higher than the level; for example, status 3 gives
                // DPI level 2.
                DPILv dpiLv = (DPILv)(byte)(reportInfo.ButtonStatus - 1);
                InfoHelper.DPILevel = (int)dpiLv;
                // Reports can arrive off the UI thread, so the preview update is queued on the
                // dispatcher with the reported level instead of the model's.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SyncAnimationOfTwoZone((int)dpiLv);
                }));
            }
        }

        #region Callback

        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Acts only when the changed device's Pid maps to this page's accessory type; other
            // devices are ignored.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == _model.Type)
            {
                await InfoHelper.UpdateDeviceStatus();
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // Profile changes are handled only while the view is active, so an inactive page does
            // not rebuild in the background.
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private async Task CommonButtonClick(object param)
        {
            string action = string.Empty;
            // If parsing fails, command keeps default(CommonButtonAction) and the switch acts on
            // that value.
            Enum.TryParse<CommonButtonAction>((string)param, out CommonButtonAction command);
            switch (command)
            {
                case CommonButtonAction.ResetDefault:
                    // Each supported zone gets a fresh clone of its factory data; the brightness
                    // slider follows only the selected zone.
                    foreach (var zone in _model.LightingZoneSupportList)
                    {
                        CurrentDataCollection[zone] = FactoryDataCollection[zone].Clone() as MouseZoneData;
                        if (zone == _currentSelectZone)
                        {
                            BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == CurrentDataCollection[zone].BrightnessLevel).Key;
                        }

                        // The effect is sent to the device before it is saved, once per zone, and
                        // the UI is rebuilt from the model afterwards.
                        _model.SetEffect(zone, ProfileManager.Instance.CurrentProfile.IsDefault);
                        _model.SaveSettingsToRegistry(zone);
                    }

                    InitUiComponent();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    action = GaConstants.ActionResetToDefaultClicked;
                    break;

                case CommonButtonAction.Discard:
                    // Restores the model's original data for each zone without writing to the
                    // device.
                    foreach (var zone in _model.LightingZoneSupportList)
                    {
                        CurrentDataCollection[zone] = _model.OriginalDataCollection[zone].Clone() as MouseZoneData;
                        if (zone == _currentSelectZone)
                        {
                            BrightnessLevel = _convertBrightnessLevelDir.FirstOrDefault(x => x.Value == CurrentDataCollection[zone].BrightnessLevel).Key;
                        }
                    }
                    // False keeps the current zone selected instead of jumping to the last applied
                    // zone.
                    InitUiComponent(false);
                    action = GaConstants.ActionDiscardClicked;
                    break;

                case CommonButtonAction.Apply:
                    // Sends and saves the current data for each supported zone, then refreshes the
                    // preview and re-evaluates the buttons against the original data.
                    foreach (var zone in _model.LightingZoneSupportList)
                    {
                        _model.SetEffect(zone, ProfileManager.Instance.CurrentProfile.IsDefault);
                        _model.SaveSettingsToRegistry(zone);
                    }
                    SyncAnimationOfTwoZone();
                    SetCommonButtonStatus();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();

                    action = GaConstants.ActionApplyClicked;
                    break;
                default:
                    break;
            }

            // Analytics are sent for every command; for a value with no case, action stays empty.
            var TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, GaConstants.Cd19_ModuleName, _model.GaModuleName);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, GaConstants.CategoryMouse, action, GaConstants.LabelNA);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", Category=" + GaConstants.CategoryMouse + ", Action=" + action);

            // The method completes synchronously; awaiting a completed task only gives it the Task
            // return type the callback expects.
            await Task.CompletedTask;
        }

        #endregion

        private void SyncAnimationOfTwoZone(int lv = -1)
        {
            // A negative lv means no level was reported, so each helper reads the level from the
            // model; a reported level is used as given.
            foreach (var item in BindingDataCollection.Values)
            {
                item.DPILv = lv >= 0 ? lv : _model.GetDPILevel();
                item.StartAnimation();
            }
        }

        private void UpdateZoneComboBoxSelection(MouseZone zone)
        {
            // Inverse of the mapping in LightingZoneChange: Wheel gives index 0, and a zone whose
            // value is k below Wheel gives index k.
            int maxValue = Convert.ToInt32(MouseZone.Wheel);
            ((ComboBoxMenuItem)LightingZoneComboBox).MenuSelectedIndex = maxValue - (int)zone;
        }

        #region Animation

        private void SetCommonButtonStatus()
        {
            // Apply and Discard are enabled only while the model differs from its original data;
            // Reset stays enabled.
            bool CanBeApply = _model.IsDifferentWithOriginData();
            CommonActionButton.ApplyButton.MenuEnabled = CanBeApply;
            CommonActionButton.DiscardButton.MenuEnabled = CanBeApply;
            CommonActionButton.ResetButton.MenuEnabled = true;
        }

        #endregion

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Always returns false, so this page never blocks the window from closing.
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
            // Minimizing stops both previews; any other window state starts them again.
            if (state == WindowState.Minimized)
            {
                BindingDataCollection?.Values.Each(x => x.StopAnimation());
            }
            else
            {
                BindingDataCollection?.Values.Each(x => x.StartAnimation());
            }
        }

        /// <summary>
        ///     Show different lighting zone setting according to current selected mode.
        /// </summary>
        /// <param name="mode"></param>
        private void ShowLightingControlUI(MouseMode mode)
        {
            // None leaves all visibility unchanged. Off also disables the brightness slider, and
            // DPI and Off hide the description.
            switch (mode)
            {
                case MouseMode.None:
                    break;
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
                    IsBrightnessSliderEnabled = true;
                    DescriptionVisible = false;
                    break;
                case MouseMode.Off:
                    StaticVM.ViewVisibility = false;
                    AnimationVM.ViewVisibility = false;
                    DPIModeVisibility = false;
                    IsBrightnessSliderEnabled = false;
                    DescriptionVisible = false;
                    break;
                default:
                    break;
            }
        }

        private T GetFromCacheData<T>(MouseZone zone, MouseMode mode)
        {
            // A direct cast that throws InvalidCastException when the stored data is not a T; with
            // T as object it always succeeds.
            return (T)CurrentDataCollection[zone].LightingPartDataSets[mode].Data;
        }

        private void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A message that is not a connected WirelessInfo counts as disconnected: the
                // warning is shown and both previews stop.
                if (msg is WirelessInfo wirelessInfo && wirelessInfo.IsConnected)
                {
                    WarningViewVisibility = false;
                    BindingDataCollection?.Values.Each(x => x.StartAnimation());
                }
                else
                {
                    WarningViewVisibility = true;
                    BindingDataCollection?.Values.Each(x => x.StopAnimation());
                }
            }));
        }

        private void BasicLightingCallback()
        {
            // Sends each supported zone's current effect to the device, passing false where Apply
            // passes the current profile's IsDefault.
            foreach (var zone in _model.LightingZoneSupportList)
            {
                _model.SetEffect(zone, false);
            }
        }
    }
}
