/*
 * View model for a lighting control page that exchanges lighting state with a lighting service
 * over one shared pub/sub event, tagging outgoing messages with the ArticunoLightingControl
 * broadcaster and accepting only messages from the ArticunoLightingService broadcaster. User
 * actions on the zone, mode and brightness controls publish change requests. Service replies
 * either rebuild the zone selector (UI-configuration messages for the current lighting type) or
 * push current state back into the controls. The _isUpdating flag stops those pushed values from
 * being published again as new requests. Navigation picks an inner view per lighting type from a
 * name map. Profile changes, studio callbacks and accessibility preference changes refresh the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.ArticunoLightingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Logger;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using Microsoft.Win32;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using DeviceType = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    public class ArticunoLightingControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        /// <summary>
        /// Used both to navigate the inner "ArticunoLightingModule" region and, on first
        /// navigation, to read the views registered in it.
        /// </summary>
        protected IRegionManager _regionManager;

        private ObservableCollection<IMenuItem> _modeMenuCollection;

        private ComboBoxMenuItem _lightingZoneComboBox;

        private Visibility _zoneSelectedVisibility;

        private DelegateCommand<string> _typeMenuClickCommand;

        private DelegateCommand<string> _modeMenuClickCommand;

        private bool _brightnessChangeEnable;

        private Visibility _brightnessVisibility;

        /// <summary>
        /// One-shot echo guard: set just before code writes a service-supplied value into a bound
        /// control, then cleared by the next BrightnessLevel set or LightingZoneChanged call so
        /// that write is not published back to the service.
        /// </summary>
        private bool _isUpdating;

        private bool _isActive;

        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Current lighting type; the constructor's UI-configuration filter reads this field at
        /// publish time, so replies are matched against whatever type is selected when they arrive.
        /// </summary>
        protected LightingType _lightingType = LightingType.Chassis;

        /// <summary>
        /// Maps each lighting type to the view name requested in the inner region; looking up a
        /// type with no entry throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<LightingType, string> _lightingTypeList = new Dictionary<LightingType, string>();

        /// <summary>
        /// Initial values match the margins UpdateMargin computes when the type menu is visible
        /// (chassis mode) and when it is collapsed (zone selection).
        /// </summary>
        private Thickness _chassisModeMargin = new Thickness(-100.0, 0.0, 0.0, 0.0);

        private Thickness _zoneSelectionMargin = new Thickness(176.0, 0.0, 0.0, 0.0);

        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.Brightness_100;

        protected LightingTypeButtonViewModel _lightingTypeDataContext;

        private OmenLightStudioDataContext _lightStudioDataContext;

        public string TypeMenuLabel => IXVEVO.Omen.ArticunoLightingModule.Properties.Resources.Text_Zones;

        public string ModeMenuLabel => IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Mode;

        public DelegateCommand<string> TypeMenuClickCommand => _typeMenuClickCommand ?? (_typeMenuClickCommand = new DelegateCommand<string>(TypeMenuClick));

        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set
            {
                SetProperty(ref _brightnessChangeEnable, value);
            }
        }

        public Visibility BrightnessVisibility
        {
            get => _brightnessVisibility;
            set
            {
                SetProperty(ref _brightnessVisibility, value);
            }
        }

        /// <summary>
        /// Raises IsActiveChanged only on a real change, which drives profile-change subscription
        /// through OnActiveChanged.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    this.IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// SetProperty raises change notification only when the value differs, but the publish
        /// check below always runs and always clears _isUpdating. So a service-driven set consumes
        /// the guard even when the level is unchanged, and any user set publishes the new level.
        /// </summary>
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                SetProperty(ref _brightnessLevel, value);

                if (!this._isUpdating)
                {
                    OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(new LightingChangedData
                    {
                        BrightnessLevel = value,
                        Broadcaster = Broadcaster.ArticunoLightingControl
                    });
                }

                this._isUpdating = false;
            }
        }

        public LightingTypeButtonViewModel LightingTypeDataContext
        {
            get => _lightingTypeDataContext;
            set
            {
                SetProperty(ref _lightingTypeDataContext, value);
            }
        }

        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set
            {
                SetProperty(ref _lightStudioDataContext, value);
            }
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        public ComboBoxMenuItem LightingZoneComboBox
        {
            get => _lightingZoneComboBox;
            set
            {
                SetProperty(ref _lightingZoneComboBox, value);
            }
        }

        public Visibility ZoneSelectedVisibility
        {
            get => _zoneSelectedVisibility;
            set
            {
                SetProperty(ref _zoneSelectedVisibility, value);
            }
        }

        public Thickness ChassisModeMargin
        {
            get => _chassisModeMargin;
            set
            {
                SetProperty(ref _chassisModeMargin, value);
            }
        }

        public Thickness ZoneSelectionMargin
        {
            get => _zoneSelectionMargin;
            set
            {
                SetProperty(ref _zoneSelectionMargin, value);
            }
        }

        /// <summary>
        /// Builds the mode menu and type buttons, fills the type-to-view map up front for Articuno
        /// chassis lighting (otherwise OnNavigatedTo fills it from the region), and subscribes
        /// permanently to UI-configuration replies. The user-preference handler is removed before
        /// being added so this instance holds at most one registration.
        /// </summary>
        public ArticunoLightingControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            ModeMenuCollection = GetModeMenuCollection();
            LightingTypeDataContext = new LightingTypeButtonViewModel(TypeMenuClick, false);

            IsActiveChanged += OnActiveChanged;

            if (DeviceModel.IsArticunoChassisLighting)
            {
                AddArticunoLightingTypeList();
                LightStudioDataContext = new OmenLightStudioDataContext("ArticunoBarebone", BasicLightingCallback) ;
            }
            else
            {
                LightStudioDataContext = new OmenLightStudioDataContext(OmenDeviceTypeHelper.GetOmenDeviceTypeString(), BasicLightingCallback);
            }
            // Filter accepts only service messages flagged UpdateUIConfiguration whose
            // LightingType equals the currently selected _lightingType.
            EventSubscribeHelper.Subscribe(OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance, ReceiveUIConfiguration, ThreadOption.PublisherThread, false, (LightingChangedData parameter) => parameter.UpdateUIConfiguration && parameter.LightingType == _lightingType && parameter.Broadcaster == Broadcaster.ArticunoLightingService);

            SanityCheckVM = new StartupSanityCheckControlViewModel();
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Also re-run with a null context by BasicLightingCallback and OnProfileChanged; the
        /// context is never read, so null is accepted.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            RunSanityCheckForPlatform();

            // Runs only while the map is empty, so on Articuno chassis lighting (prefilled in the
            // constructor) the region's views are never scanned.
            if (_lightingTypeList.Count == 0)
            {
                InitialLightingTypeList();
            }

            // Receives ordinary state updates from the service; this subscription lasts until
            // OnNavigatedFrom removes it.
            EventSubscribeHelper.Subscribe(OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance, ReceiveLightingChangedData, ThreadOption.PublisherThread, false, (LightingChangedData parameter) => parameter.Broadcaster == Broadcaster.ArticunoLightingService && !parameter.UpdateUIConfiguration);

            _regionManager.RequestNavigate("ArticunoLightingModule", _lightingTypeList[_lightingType]);
            LightStudioDataContext.UpdateVisibility();

            // Memory type hides the studio configure button and warning page after
            // UpdateVisibility has set them.
            if (_lightingType == LightingType.Memory)
            {
                LightStudioDataContext.ConfigureButtonVisible = false;
                LightStudioDataContext.WarningPageVisible = false;
            }

            // Disable the OLS Warning UI
            DisablePlatformOLSWarningUI();

            // Analytics failures are logged and swallowed so they never interrupt navigation. Each
            // call uses a fresh GUID as the client id, sets custom dimension 19 to "Lighting" and
            // tracks the view path "/Lighting".
            try
            {
                string clientId = Guid.NewGuid().ToString();
                string lightingValue = "Lighting";
                AnalyticsLocator.AnalyticsService.SetCustomDimension(clientId, 19, lightingValue, false);
                AnalyticsLocator.AnalyticsService.TrackView(clientId, "/" + lightingValue);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("OnNavigatedTo, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same four device types as RunSanityCheckForPlatform and hides the studio
        /// configure button and warning page on them.
        /// </summary>
        private void DisablePlatformOLSWarningUI()
        {
            if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawCMIO5
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawNahsra
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawOribe
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.AkiraCMIO1)
            {
                LightStudioDataContext.ConfigureButtonVisible = false;
                LightStudioDataContext.WarningPageVisible = false;
            }
        }

        private void RunSanityCheckForPlatform()
        {
            if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawCMIO5
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawNahsra
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.MacawOribe
                    || IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType == DeviceType.AkiraCMIO1)
            {
                SanityCheckUtilities.RunSanityCheck(SanityCheckVM);
            }
        }

        /// <summary>
        /// Always true, so the region reuses this existing instance instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Requests navigation of the inner region to an empty target and stops receiving state
        /// updates; the UI-configuration subscription from the constructor stays in place.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _regionManager.RequestNavigate("ArticunoLightingModule", string.Empty);
            EventSubscribeHelper.Unsubscribe(OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance, ReceiveLightingChangedData);
        }

        /// <summary>
        /// For every LightingType except None, stores the type name of the first registered view
        /// whose type name contains the enum name. For example, Chassis would map to a view type
        /// named ChassisLightingControl. Types with no match are stored as null rather than left
        /// out.
        /// </summary>
        protected void InitialLightingTypeList()
        {
            IViewsCollection lightingModuleViews = _regionManager.Regions["ArticunoLightingModule"].Views;

            foreach (LightingType type in Enum.GetValues(typeof(LightingType)))
            {
                if (type == LightingType.None)
                {
                    continue;
                }

                var tempName = lightingModuleViews.FirstOrDefault((object i) => i.GetType().Name.Contains(type.ToString()))?.GetType().Name;
                _lightingTypeList[type] = (!string.IsNullOrEmpty(tempName)) ? tempName : null;
            }
        }

        /// <summary>
        /// Fixed view names for the three types offered on Articuno chassis lighting; other types
        /// get no entry.
        /// </summary>
        private void AddArticunoLightingTypeList()
        {
            _lightingTypeList[LightingType.Chassis] = "ChassisLightingControl";
            _lightingTypeList[LightingType.CustomRGB] = "CustomRGBLightingControl";
            _lightingTypeList[LightingType.CustomARGB] = "CustomARGBLightingControl";
        }

        /// <summary>
        /// Static starts checked. All three items share one group name and the mode click command,
        /// and each MenuData holds the LightingMode name, which ReceiveLightingChangedData and
        /// UpdateModeMenuCollection later match on.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            string groupName = "LightingModeMenu";

            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Static1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as System.Windows.Style,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuImage =  Application.Current.FindResource("ChassisModeIcon_static_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_static_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Static1,
                    MenuAutomationId = "LightingStaticButton"
                },
                new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Animation1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as System.Windows.Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_animation_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_animation_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Animation1,
                    MenuAutomationId = "LightingAnimationButton"
                },
                new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Off2,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as System.Windows.Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_off_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_off_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Off2,
                    MenuAutomationId = "LightingOffButton"
                }
            };
        }

        /// <summary>
        /// Asks the service for the zone and brightness layout of the current type; the reply
        /// reaches ReceiveUIConfiguration only if _lightingType still equals the requested type.
        /// </summary>
        private void GetUIConfiguration()
        {
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(new LightingChangedData
            {
                UpdateUIConfiguration = true,
                LightingType = _lightingType,
                Broadcaster = Broadcaster.ArticunoLightingControl
            });
        }

        /// <summary>
        /// When the type menu is collapsed, the zone selector moves to left 176, otherwise left 32.
        /// When both the type menu and the zone selector are collapsed, the mode menu moves to left
        /// 40, otherwise left -100. For example, a visible type menu gives zone 32 and mode -100.
        /// </summary>
        private void UpdateMargin()
        {
            var collapseTypeMenu = LightingTypeDataContext.TypeCollectionVisibility == Visibility.Collapsed ;
            var collapseChassisModeMenu = LightingTypeDataContext.TypeCollectionVisibility == Visibility.Collapsed
                && ZoneSelectedVisibility == Visibility.Collapsed;
            ZoneSelectionMargin = collapseTypeMenu ? new Thickness(176.0, 0.0, 0.0, 0.0) : new Thickness(32.0, 0.0, 0.0, 0.0);
            ChassisModeMargin = collapseChassisModeMenu ? new Thickness(40.0, 0.0, 0.0, 0.0) : new Thickness(-100.0, 0.0, 0.0, 0.0);

            DeviceType deviceType = IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.DeviceType;
            // These two device types also shift the type text and items to left 48 and raise the
            // mode menu by 6.
            if (deviceType == DeviceType.MacawOribe || deviceType == DeviceType.AkiraCMIO1)
            {
                LightingTypeDataContext.TextMargin = new Thickness(48.0, 12.0, 0.0, 0.0);
                LightingTypeDataContext.ItemMargin = new Thickness(48.0, 14.0, 0.0, 0.0);
                ChassisModeMargin = collapseChassisModeMenu ? new Thickness(40.0, -6.0, 0.0, 0.0) : new Thickness(-100.0, -6.0, 0.0, 0.0);
            }
        }

        /// <summary>
        /// Enum.Parse throws for a string that is not a LightingType name. _lightingType must be
        /// set before GetUIConfiguration, or the reply would fail the subscription filter that
        /// compares against it.
        /// </summary>
        private void TypeMenuClick(string obj)
        {
            _lightingType = (LightingType)Enum.Parse(typeof(LightingType), obj);
            LightStudioDataContext.UpdateVisibility();

            if (_lightingType == LightingType.Memory)
            {
                LightStudioDataContext.ConfigureButtonVisible = false;
                LightStudioDataContext.WarningPageVisible = false;

                // Memory has no zone selector, and the later UI-configuration reply may set it
                // visible again.
                ZoneSelectedVisibility = Visibility.Collapsed;
            }

            GetUIConfiguration();
            _regionManager.RequestNavigate("ArticunoLightingModule", _lightingTypeList[_lightingType]);
        }

        /// <summary>
        /// Enum.Parse throws for a name that is not a LightingMode. Brightness is disabled locally
        /// at once for Off, before the service answers.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            LightingMode value = (LightingMode)Enum.Parse(typeof(LightingMode), obj);
            BrightnessChangeEnable = value != LightingMode.Off;

            var request = new LightingChangedData
            {
                LightingMode = value,
                Broadcaster = Broadcaster.ArticunoLightingControl
            };

            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(request);
        }

        /// <summary>
        /// Publishes the selected zone index only for user selections; a service-driven selection
        /// consumes the guard instead, and the guard is cleared either way.
        /// </summary>
        private void LightingZoneChanged(ComboBoxMenuItem obj)
        {
            if (!this._isUpdating)
            {
                var request = new LightingChangedData
                {
                    Index = obj.MenuSelectedIndex,
                    Broadcaster = Broadcaster.ArticunoLightingControl
                };

                OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(request);
            }

            this._isUpdating = false;
        }

        /// <summary>
        /// Messages with a wake/sleep mode only change menu visibility. Others apply the zone index
        /// and brightness, each preceded by the echo guard. The guard is set again before
        /// brightness because the zone assignment may already have consumed it.
        /// </summary>
        private void ReceiveLightingChangedData(LightingChangedData obj)
        {
            if (obj.WakeSleepMode == WakeSleepMode.None)
            {
                _isUpdating = true;
                LightingZoneComboBox.MenuSelectedIndex = obj.Index;

                _isUpdating = true;
                BrightnessLevel = obj.BrightnessLevel;

                foreach (IMenuItem menu in ModeMenuCollection)
                {
                    menu.MenuChecked = false;
                    menu.MenuEnabled = !obj.BlockSetting;
                }
                // First throws unless LightingMode names one of the three menu items (Static,
                // Animation or Off).
                ModeMenuCollection.First((IMenuItem menu) => menu.MenuData == obj.LightingMode.ToString()).MenuChecked = true;
                // Brightness stays editable only when the mode is not Off and settings are not
                // blocked; Off always disables it.
                BrightnessChangeEnable = obj.LightingMode != LightingMode.Off ? !obj.BlockSetting : false;
            }

            if (obj.WakeSleepMode != WakeSleepMode.None)
            {
                ReceiveWakeSleepMode(obj.WakeSleepMode);
            }
        }

        /// <summary>
        /// Replaces the whole combo box and then swaps in the service's item collection, so the
        /// empty collection from the initializer is discarded.
        /// </summary>
        private void ReceiveUIConfiguration(LightingChangedData obj)
        {
            LightingZoneComboBox = new ComboBoxMenuItem
            {
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemWithVisibilityStyle"] as Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(LightingZoneChanged),
                MenuEnabled = true,
                MenuItemsSource = new ObservableCollection<IMenuItem>(),
                MenuAutomationId = "LightingZonesDropdownlist"
            };
            LightingZoneComboBox.MenuItemsSource = obj.ComboBoxItemSource;
            // Renumbers only visible zones, so visible, hidden, visible become "1", unchanged,
            // "2". Their automation ids become LightingZonesDropdownlist1 and
            // LightingZonesDropdownlist2.
            int displayIndex = 1;
            foreach (IMenuItem item in LightingZoneComboBox.MenuItemsSource)
            {
                if (item.MenuVisibility)
                {
                    item.MenuName = displayIndex.ToString();
                    item.MenuAutomationId = "LightingZonesDropdownlist" + item.MenuName;
                    displayIndex++;
                }
            }

            // Selecting the first zone is service-driven, so the guard keeps it from being
            // published as a user zone change.
            _isUpdating = true;
            LightingZoneComboBox.MenuSelectedIndex = 0;

            ZoneSelectedVisibility = obj.ComboBoxVisible ? Visibility.Visible : Visibility.Collapsed;
            BrightnessVisibility = obj.BrightnessVisible ? Visibility.Visible : Visibility.Collapsed;

            UpdateMargin();
        }

        /// <summary>
        /// Sleep shows every non-Chassis type button and every zone except "Logo"; any other mode
        /// hides them.
        /// </summary>
        private void ReceiveWakeSleepMode(WakeSleepMode mode)
        {
            var val = mode == WakeSleepMode.Sleep;

            foreach (var item in LightingTypeDataContext.TypeMenuCollection.Where(i => i.MenuData != LightingType.Chassis.ToString()).ToList())
            {
                item.MenuVisibility = val;
            }

            var zoneMenus = LightingZoneComboBox.MenuItemsSource.Where(i => i.MenuData != "Logo").ToList();
            // Zone selector visibility changes only when at least one non-Logo zone exists;
            // otherwise it keeps its current value.
            if (zoneMenus != null && zoneMenus.Count > 0)
            {
                foreach (var item in zoneMenus)
                {
                    item.MenuVisibility = val;
                }

                ZoneSelectedVisibility = val ? Visibility.Visible : Visibility.Collapsed;
            }

            UpdateMargin();
        }

        /// <summary>
        /// Marshals a full page refresh onto the UI dispatcher, because the studio context may call
        /// back from another thread.
        /// </summary>
        private void BasicLightingCallback()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                OnNavigatedTo(null);
            });
        }

        /// <summary>
        /// The profile handler is added while the page is active and removed when it becomes
        /// inactive.
        /// </summary>
        protected virtual void OnActiveChanged(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(new ProfileChangeHandler(this.OnProfileChanged));
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(new ProfileChangeHandler(this.OnProfileChanged));
            }
        }

        /// <summary>
        /// Defers the refresh to the UI dispatcher in the same way as BasicLightingCallback.
        /// </summary>
        protected void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                OnNavigatedTo(null);
            });
        }

        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Forwards window state changes on a separate event typed by WindowState.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            OmenPubSubEventBase<ArticunoLightingEvent<WindowState>, WindowState>.Instance.Publish(state);
        }

        /// <summary>
        /// Only accessibility preference changes re-resolve the mode icons; all other categories
        /// are ignored.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category != UserPreferenceCategory.Accessibility)
            {
                return;
            }

            UpdateModeMenuCollection(ModeMenuCollection);
        }

        /// <summary>
        /// Looks up each item by its LightingMode name and reloads its icon resources. First throws
        /// if an item is missing, and the cast throws if an item is not a concrete MenuItem.
        /// </summary>
        public static void UpdateModeMenuCollection(System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.IMenuItem> menus)
        {
            var staticItem = (MenuItem)menus.First((IXVEVO.Omen.Core.UI.Common.Models.IMenuItem i) => i.MenuData == IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode.Static.ToString());
            if (staticItem != null)
            {
                staticItem.MenuImage = Application.Current.FindResource("ChassisModeIcon_static_inactive").ToString();
                staticItem.MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_static_active").ToString();
            }

            var animationItem = (MenuItem)menus.First((IXVEVO.Omen.Core.UI.Common.Models.IMenuItem i) => i.MenuData == IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode.Animation.ToString());
            if (animationItem != null)
            {
                animationItem.MenuImage = Application.Current.FindResource("ChassisModeIcon_animation_inactive").ToString();
                animationItem.MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_animation_active").ToString();
            }

            var offItem = (MenuItem)menus.First((IXVEVO.Omen.Core.UI.Common.Models.IMenuItem i) => i.MenuData == IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode.Off.ToString());
            if (offItem != null)
            {
                offItem.MenuImage = Application.Current.FindResource("ChassisModeIcon_off_inactive").ToString();
                offItem.MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_off_active").ToString();
            }
        }
    }
}
