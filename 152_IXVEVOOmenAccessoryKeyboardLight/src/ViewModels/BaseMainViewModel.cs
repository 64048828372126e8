/*
 * Runs the keyboard lighting page. A Static, Animation or Off menu picks which subview is visible.
 * The brightness setters write into the model's cached main settings. The Apply, Discard and Reset
 * buttons move cached settings to applied or back, then send brightness and the subview's effect
 * to the device. Device-change events, wireless reports, minimising the window and navigating away
 * decide whether the warning view shows and whether the animation subview runs. Profile changes
 * are handled only while the page is active, and they reload stored settings on the UI dispatcher.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    public class BaseMainViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        private IMenuItem _moduleHeader = null;
        public IMenuItem ModuleHeader
        {
            get
            {
                // Built on first read and reused afterwards; `as Style` gives null if the resource
                // entry is not a Style.
                if (_moduleHeader == null)
                {
                    _moduleHeader = new MenuItem()
                    {
                        MenuName = Resources.Text_Lighting,
                        MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
                    };
                }
                return _moduleHeader;
            }
            set { SetProperty(ref _moduleHeader, value); }
        }

        private ObservableCollection<IMenuItem> _modeMenuCollection = null;
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                if (_modeMenuCollection == null)
                {
                    // The group name ends with _model.Type, so _model must already be set when
                    // this collection is first read.
                    var menuGroupName = string.Format("LightingModeMenuGroup{0}", _model.Type);
                    _modeMenuCollection = new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            // MenuData holds the enum name as text; ModeMenuClick parses it back,
                            // and SwitchLightingMode compares it with mode.ToString() to decide
                            // which item is checked.
                            MenuName = Resources.Text_Static,
                            MenuData = LightingMode.Static.ToString(),
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = menuGroupName,
                            MenuVisibility = true,
                        },
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Animation,
                            MenuData = LightingMode.Animation.ToString(),
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = menuGroupName,
                            MenuVisibility = true,
                        },
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Off,
                            MenuData = LightingMode.Off.ToString(),
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = menuGroupName,
                            MenuVisibility = true,
                        },
                    };
                }
                return _modeMenuCollection;
            }
        }

        private DelegateCommand<string> _modeMenuCommand = null;
        private DelegateCommand<string> ModeMenuCommand =>
            _modeMenuCommand ?? (_modeMenuCommand = new DelegateCommand<string>(ModeMenuClick));

        private void ModeMenuClick(string param)
        {
            // The parse result is not checked; text that does not parse leaves modeEnum at its
            // default value, and that value is passed on.
            Enum.TryParse(param, out LightingMode modeEnum);
            SwitchLightingMode(modeEnum);
        }

        /// <summary>
        /// The capabilities table gives the brightness enum type for this keyboard type; the two
        /// flags tell the view which brightness control to show.
        /// </summary>
        public bool UseBrightnessLevel => Core.UI.Common.Models.AccessoryLighting.Keyboard.LightingCapabilities.BrightnessControlType[_model.Type] == typeof(LEDBrightnessLevel);
        public bool UseBrightnessLevelUnidentified => Core.UI.Common.Models.AccessoryLighting.Keyboard.LightingCapabilities.BrightnessControlType[_model.Type] == typeof(LEDBrightnessLevelUnidentified);

        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.High;
        public LEDBrightnessLevel BrightnessLevel
        {
            get { return _brightnessLevel; }
            set
            {
                // Acts only on a real change, so assigning the current value from UpdateUIByCached
                // does not touch the cache or re-evaluate the buttons.
                if (_brightnessLevel != value)
                {
                    SetProperty(ref _brightnessLevel, value);
                    // Only the cached settings change here; nothing reaches the device until Apply
                    // or Reset, and the button states are recomputed from the
                    // cached-versus-applied comparison.
                    _model.Storage.CachedSettings.Main.BrightnessPercentage = value;
                    UpdateCommonButtonEnabledStatus();
                }
            }
        }

        private LEDBrightnessLevelUnidentified _brightnessLevelUnidentified = LEDBrightnessLevelUnidentified.High;
        public LEDBrightnessLevelUnidentified BrightnessLevelUnidentified
        {
            get { return _brightnessLevelUnidentified; }
            set
            {
                if (_brightnessLevelUnidentified != value)
                {
                    SetProperty(ref _brightnessLevelUnidentified, value);
                    _model.Storage.CachedSettings.Main.Brightness = value;
                    UpdateCommonButtonEnabledStatus();
                }
            }
        }

        /// <summary>
        /// SwitchLightingMode sets this true only for Static and Animation.
        /// </summary>
        private bool _brightnessChangeEnable = true;
        public bool BrightnessChangeEnable
        {
            get { return _brightnessChangeEnable; }
            set
            {
                SetProperty(ref _brightnessChangeEnable, value);
            }
        }

        private CommonActionButtonViewModel _commonButtonDataContext = null;
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    // The button view model calls CommonButtonClick with the action name as its
                    // parameter.
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick);
                }
                return _commonButtonDataContext;
            }
        }

        /// <summary>
        /// Handles the three common buttons. The main settings are handled first through storage
        /// with LightingMode.None, and then the current subview handles its own settings. Reset and
        /// Apply also send brightness and the subview's effect to the device. Discard only restores
        /// the cached values and refreshes the UI, and it sends nothing to the device. An analytics
        /// event is tracked for every click.
        /// </summary>
        private async Task CommonButtonClick(object param)
        {
            var gaAction = string.Empty;
            Enum.TryParse(param as string, out CommonButtonAction buttonAction);
            // Taken before the storage calls, so it is the subview for the mode that was cached at
            // click time.
            var currentSubview = GetCurrentSubview();
            switch (buttonAction)
            {
                case CommonButtonAction.ResetToDefault:
                    {
                        // LightingMode.None addresses the main settings (mode and brightness);
                        // each subview resets its own mode-specific settings.
                        _model.Storage.ResetToDefault(LightingMode.None);
                        currentSubview?.ResetToDefault();
                        OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                        gaAction = GaConstants.ActionResetToDefaultClicked;
                        break;
                    }
                case CommonButtonAction.Discard:
                    {
                        _model.Storage.DiscardChanges(LightingMode.None);
                        UpdateUIByCached();
                        gaAction = GaConstants.ActionDiscardClicked;
                        break;
                    }
                case CommonButtonAction.Apply:
                    {
                        _model.Storage.ApplyChanges(LightingMode.None);
                        currentSubview?.ApplyChanges();
                        OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                        gaAction = GaConstants.ActionApplyClicked;
                        break;
                    }
            }
            // Only Reset and Apply write to the hardware; brightness is sent first, then the
            // subview's lighting effect.
            if (buttonAction == CommonButtonAction.ResetToDefault || buttonAction == CommonButtonAction.Apply)
            {
                await _model.Hid.SetAllKeyboardBrightnessLevelUnidentified(BrightnessLevelUnidentified);
                // Flash storage is requested only while the current profile is the default one; a
                // subview may still store to flash on its own conditions, as OffModeViewModel
                // does.
                bool storeToFlash = ProfileManager.Instance.CurrentProfile.IsDefault;
                if (currentSubview != null)
                {
                    await currentSubview.SetAppliedLightingEffect(storeToFlash);
                }
            }
            // Runs after the storage calls so the enabled states reflect the new applied and
            // cached settings.
            UpdateCommonButtonEnabledStatus();
            // Adds the module name as a per-call custom dimension on the keyboard-category event.
            var customDims = new CustomDimensionsForSingleCall(_analyticsService);
            customDims.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, _model.GaModuleName));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GaConstants.CategoryKeyboard, gaAction, GaConstants.LabelNA, 0, customDims);
        }

        private bool _warningViewVisibility;
        public bool WarningViewVisibility
        {
            get { return _warningViewVisibility; }
            set { SetProperty(ref _warningViewVisibility, value); }
        }

        public string WirelessLostConnectionText => Resources.Accessory_KeyboardDongleLostConnection;


        private IBaseLightingModeViewModel _staticLightingDataContext = null;
        public IBaseLightingModeViewModel StaticLightingDataContext
        {
            get { return _staticLightingDataContext; }
            set { SetProperty(ref _staticLightingDataContext, value); }
        }

        private IBaseLightingModeViewModel _animationLightingDataContext = null;
        public IBaseLightingModeViewModel AnimationLightingDataContext
        {
            get { return _animationLightingDataContext; }
            set { SetProperty(ref _animationLightingDataContext, value); }
        }

        private IBaseLightingModeViewModel _offLightingDataContext = null;
        public IBaseLightingModeViewModel OffLightingDataContext
        {
            get { return _offLightingDataContext; }
            set { SetProperty(ref _offLightingDataContext, value); }
        }

        /// <summary>
        /// Maps each lighting mode to its subview; SwitchLightingMode, GetCurrentSubview and
        /// OnNavigatedTo all use it, so it must be non-null before any of them runs.
        /// </summary>
        protected Dictionary<LightingMode, IBaseLightingModeViewModel> _subviewList = null;
        /// <summary>
        /// Example: switching from Static to Off discards unsaved Static edits. It then sets Off as
        /// the cached mode, checks only the Off menu item, shows only the Off subview, disables
        /// brightness and hides Reset.
        /// </summary>
        private void SwitchLightingMode(LightingMode mode)
        {
            // This must come before the mode is written, because GetCurrentSubview resolves the
            // subview from the cached mode, which is still the old one here.
            GetCurrentSubview()?.DiscardChanges();
            _model.Storage.CachedSettings.Main.Mode = mode;
            UpdateCommonButtonEnabledStatus();
            foreach (var item in ModeMenuCollection)
            {
                item.MenuChecked = (item.MenuData == mode.ToString());
            }
            foreach (var item in _subviewList)
            {
                // Exactly the subview whose key equals the new mode becomes visible; if none
                // matches, all are hidden.
                item.Value.IsControlVisible = (item.Key == mode);
            }
            // Modes other than Static and Animation disable brightness changes and hide the Reset
            // button.
            var changeEnable = mode == LightingMode.Static || mode == LightingMode.Animation;
            BrightnessChangeEnable = changeEnable;
            CommonButtonDataContext.ResetButton.MenuVisibility = changeEnable;
        }

        /// <summary>
        /// Returns null instead of throwing for a cached mode that has no subview in the map.
        /// </summary>
        private IBaseLightingModeViewModel GetCurrentSubview()
        {
            var currentMode = _model.Storage.CachedSettings.Main.Mode;
            if (!_subviewList.ContainsKey(currentMode))
            {
                return null;
            }
            return _subviewList[currentMode];
        }

        private bool _isActive;
        public event EventHandler IsActiveChanged;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The event is raised only on a real change; the constructor hooks OnActiveChanged
                // to it.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // The profile-change subscription exists only while the page is active, so profile
            // switches made while it is inactive do not reload it.
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            // The reload sets bound properties and subview visibility, so it is posted to the UI
            // dispatcher instead of running on the caller's thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ModuleOnNavigatedInit();
            }));
        }

        /// <summary>
        /// Loads the stored main settings into both applied and cached settings, and does the same
        /// for the settings of the stored mode only, then refreshes the UI. Cached edits to those
        /// settings that were not applied are replaced.
        /// </summary>
        private void ModuleOnNavigatedInit()
        {
            var mainSettings = _model.Storage.RegLoadMainSettings();
            _model.Storage.SetAppliedAndCachedSettingsTo(LightingMode.None, mainSettings);
            // Only Static and Animation have mode-specific settings to load; Off uses the main
            // settings alone.
            if (mainSettings.Mode == LightingMode.Static)
            {
                var staticSettings = _model.Storage.RegLoadStaticSettings();
                _model.Storage.SetAppliedAndCachedSettingsTo(LightingMode.Static, staticSettings);
            }
            if (mainSettings.Mode == LightingMode.Animation)
            {
                var animationSettings = _model.Storage.RegLoadAnimationSettings();
                _model.Storage.SetAppliedAndCachedSettingsTo(LightingMode.Animation, animationSettings);
            }
            UpdateUIByCached();
        }

        protected Prism.Regions.IRegionManager _regionManager;
        protected IAccessoryKeyboardLightingV3ControlModel _model;
        private readonly IAnalyticsService _analyticsService;

        private AccessoryAutoReportHelper _infoHelper;
        private AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    // Created on first use for this keyboard type, with wireless reports routed to
                    // WirelessStatusChange.
                    _infoHelper = new AccessoryAutoReportHelper(_model.Type, new Dictionary<ReportType, ReceiveMsg>()
                    {
                        {ReportType.Wireless, WirelessStatusChange},
                    }, 30);
                }
                return _infoHelper;
            }
        }

        public BaseMainViewModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            // Hooked in the constructor so that the first change of IsActive already sets up the
            // profile subscription.
            this.IsActiveChanged += OnActiveChanged;
        }

        public virtual void Initialize()
        {
            // Hooks window closing, device arrival and removal, and the module's event bus;
            // OnNavigatedTo calls this only while _subviewList is null.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            OmenPubSubEventBase<AccessoryKeyboardLightingV3Event, EventData>.Instance
                .Subscribe(OnEventDataCallback);
        }

        private void OnEventDataCallback(EventData data)
        {
            // Filters by accessory type so events meant for other keyboard types are ignored.
            if (data.AccessoryType == _model.Type &&
                data.EventType == Enums.EventType.UpdateCommonButtonEnabledStatus)
            {
                UpdateCommonButtonEnabledStatus();
            }
        }

        public virtual void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only unhooks this handler; the device-change and event-bus subscriptions are left as
            // they are.
            Application.Current.MainWindow.Closing -= MainWindow_Closing;
        }

        public virtual async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // The ContainsKey check keeps unknown PIDs from reaching the indexer; only devices
            // mapped to this model's type are handled.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == _model.Type)
            {
                await InfoHelper.UpdateDeviceStatus();
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                // On reconnect the animation restarts, the Static and Off keyboard layouts are
                // rebuilt, and the Static subview is refreshed from the cache.
                if (InfoHelper.IsPhysicalAttachedOrWirelessConnected)
                {
                    StartAllAnimations();
                    StaticLightingDataContext?.UpdateKeyboardLayout();
                    OffLightingDataContext?.UpdateKeyboardLayout();
                    StaticLightingDataContext?.UpdateUIByCached();
                }
                else
                {
                    StopAllAnimations();
                }
            }
        }

        private void WirelessStatusChange(object sender, object msg)
        {
            // Posted to the UI dispatcher because the handler sets a bound property and drives the
            // animation.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var info = msg as WirelessInfo;
                // A null message or one that is not WirelessInfo counts as disconnected, the same
                // as an explicit disconnect.
                if (info == null || !info.IsConnected)
                {
                    WarningViewVisibility = true;
                    StopAllAnimations();
                }
                else
                {
                    WarningViewVisibility = false;
                    StartAllAnimations();
                }
            }));
        }

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // This page never blocks the window from closing.
            return false;
        }

        public virtual void WindowStateChange(WindowState state)
        {
            // Animations stop only when the window is minimised; every other window state starts
            // them again.
            if (state == WindowState.Minimized)
            {
                StopAllAnimations();
            }
            else
            {
                StartAllAnimations();
            }
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Stops wireless reports and animation while the page is not shown; OnNavigatedTo
            // registers the reports again.
            InfoHelper.UnRegisterEvents();
            StopAllAnimations();
        }

        /// <summary>
        /// Order matters here. Initialize runs while _subviewList is null, then the layouts are
        /// rebuilt and the device status is read before events are registered. The warning view and
        /// animation follow from that status. Settings are then reloaded from storage, which also
        /// sets the mode and buttons through UpdateUIByCached. Last, the view is tracked under a
        /// new id.
        /// </summary>
        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (_subviewList == null)
            {
                Initialize();
            }
            foreach (var item in _subviewList)
            {
                item.Value.UpdateKeyboardLayout();
            }
            await InfoHelper.UpdateDeviceStatus();
            InfoHelper.RegisterEvents();
            WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            if (InfoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                StartAllAnimations();
            }
            ModuleOnNavigatedInit();
            var trackId = Guid.NewGuid().ToString();
            _analyticsService.TrackView(trackId,GaConstants.ScreenNameLighting);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", ViewData=" + GaConstants.ScreenNameLighting);
        }

        /// <summary>
        /// The mode is switched first so visibility and brightness enablement match the cached
        /// mode. The brightness setters then write back to the cache only if the value differs.
        /// </summary>
        private void UpdateUIByCached()
        {
            var mainSettings = _model.Storage.CachedSettings.Main;
            SwitchLightingMode(mainSettings.Mode);
            BrightnessLevelUnidentified = mainSettings.Brightness;
            BrightnessLevel = mainSettings.BrightnessPercentage;
        }

        /// <summary>
        /// Apply and Discard are enabled when either the main settings or the current mode's
        /// settings differ between applied and cached. Example: main settings equal and Static
        /// settings changed gives !true || !false, which is true. In Off, saveResetVisible stays
        /// true, so only the main settings decide. Reset is always enabled.
        /// </summary>
        private void UpdateCommonButtonEnabledStatus()
        {
            var mode = _model.Storage.CachedSettings.Main.Mode;
            var mainSettingsEqual = _model.Storage.CompareAppliedAndCachedSettings(LightingMode.None);
            var saveResetVisible = true;
            switch (mode)
            {
                case LightingMode.Static:
                    saveResetVisible = _model.Storage.CompareAppliedAndCachedSettings(LightingMode.Static);
                    _model.Storage.CompareCachedAndFactorySettings(LightingMode.Static);
                    break;
                case LightingMode.Animation:
                    saveResetVisible = _model.Storage.CompareAppliedAndCachedSettings(LightingMode.Animation);
                    _model.Storage.CompareCachedAndFactorySettings(LightingMode.Animation);
                    break;
            }
            CommonButtonDataContext.ApplyButton.MenuEnabled = !mainSettingsEqual || !saveResetVisible;
            CommonButtonDataContext.DiscardButton.MenuEnabled = CommonButtonDataContext.ApplyButton.MenuEnabled;
            CommonButtonDataContext.ResetButton.MenuEnabled = true;
        }

        private void StartAllAnimations()
        {
            // Only the animation subview animates, and nothing happens if it is not set.
            AnimationLightingDataContext?.StartAnimation();
        }

        private void StopAllAnimations()
        {
            AnimationLightingDataContext?.StopAnimation();
        }
    }
}
