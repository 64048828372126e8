/*
 * Runs the lighting page for an accessory monitor. For each lighting mode it keeps two copies of
 * the lighting settings: an edited (current) copy and an applied copy. It navigates a Prism region
 * to the control view for the chosen mode. It enables Apply, Discard and Restore by comparing the
 * two copies with each other and with the model's defaults. On navigation in, it subscribes to
 * lighting events sent by module views, loads the device's last settings into both copies and
 * refreshes the page. Apply writes the edited copy to the device, Discard and Default roll it
 * back, and every button click is reported to analytics.
 */
#region using statements

using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Crash;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Ewok;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.MegaDrive;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Mew;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Sly;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Spike;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
#endregion


namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class AccessoryMonitorLightingControlBaseViewModel : AccessoryMonitorBaseViewModel
    {
        #region parameters
        /// <summary>
        /// Zone that Apply and Default write to. CurrentApplyAllZones skips its button refresh when
        /// this is Ambient.
        /// </summary>
        protected LightingZone _currentZone;
        protected IRegionManager _regionManager;
        /// <summary>
        /// Name of the Prism region that hosts the per-mode lighting control view. It must be a
        /// registered region, because OnNavigatedFrom indexes Regions with it.
        /// </summary>
        protected string _lightingRegion;
        /// <summary>
        /// The mode being edited, as opposed to _appliedMode, which is the mode last written to the
        /// device. ShowCommonButton enables Apply whenever the two differ.
        /// </summary>
        protected LightingMode _currentMode = LightingMode.Static;
        protected LightingMode _appliedMode = LightingMode.Static;
        private SolidColorBrush _lightingRectColor = new SolidColorBrush();
        private IMenuItem _moduleHeader;
        protected bool _currentApplyAllZones;
        protected bool _appliedApplyAllZones;
        protected string _moduleName = string.Empty;
        //to control first bottom button visibility.
        private bool _oriBottomVisibility;
        protected string _applyAllZoneStr = string.Empty;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        /// <summary>
        /// Maps each mode to the view name used as the navigation target. A mode without an entry
        /// cannot be navigated to, because the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<LightingMode, string> _lightingControlList;
        /// <summary>
        /// Applied settings per mode, mirroring what was last written to or read from the device.
        /// Discard and the button-state checks compare against it.
        /// </summary>
        protected Dictionary<LightingMode, AccessoryMonitorLightingInfo> _appliedLightingInfo;
        /// <summary>
        /// Edited settings per mode. Lighting views update it through ReceivedLightingInfo, and
        /// Apply copies it into the applied dictionary.
        /// </summary>
        protected Dictionary<LightingMode, AccessoryMonitorLightingInfo> _currentLightingInfo;

        private bool _restoreEnable;
        private bool _discardEnable;
        private bool _applyEnable;
        private bool _restoreButtonVisible;
        private bool _brightnessChangeEnable;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<object> _commonButtonCommand;
        private Action<AccessoryMonitorLightingInfo> _receivedLightingInfoCommand;
        private OmenLightStudioDataContext _lightStudioDataContext;
        /// <summary>
        /// Set only while RefreshSetting updates mode, view and menu, so overrides can tell a
        /// programmatic refresh from a user edit.
        /// </summary>
        protected bool _isRefreshing;
        private readonly IAnalyticsService _analyticsService;

        #endregion
        public AccessoryMonitorLightingControlBaseViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            // The model is chosen from _displayProduct before InitialLightingData runs, because
            // filling the dictionaries reads the model's defaults.
            this._model = AccessoryMonitorLightingHelper.GetLightingControlModel(this._displayProduct);
            // Runs before _regionManager and _analyticsService are assigned, so this step and any
            // override of it must not use them.
            this.InitialLightingData();
            this._regionManager = regionManager;
            this.ModuleHeader = ModuleHeaderItem;
            // Building the menu also creates ModeMenuClickCommand on first access, so every item
            // shares one command instance.
            this.ModeMenuCollection = GetModeMenuCollection();
            this._analyticsService = analyticsService;
        }

        #region UI

        public IMenuItem ModuleHeader { get => _moduleHeader; set => SetProperty(ref _moduleHeader, value); }

        /// <summary>
        /// Returns a new MenuItem on every get. The style is null if the application resource is
        /// missing or is not a Style.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem { MenuName = Resources.Text_Lighting, MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style };

        public string ModeMenuLabel => Resources.Text_Mode;

        public ObservableCollection<IMenuItem> ModeMenuCollection { get => _modeMenuCollection; set => SetProperty(ref _modeMenuCollection, value); }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public SolidColorBrush LightingRectColor { get => _lightingRectColor; set => SetProperty(ref _lightingRectColor, value); }

        public bool RestoreEnable { get => _restoreEnable; set => SetProperty(ref _restoreEnable, value); }

        public bool DiscardEnable { get => _discardEnable; set => SetProperty(ref _discardEnable, value); }

        public bool ApplyEnable { get => _applyEnable; set => SetProperty(ref _applyEnable, value); }

        public bool RestoreButtonVisible { get => _restoreButtonVisible; set => SetProperty(ref _restoreButtonVisible, value); }

        public bool BrightnessChangeEnable { get => _brightnessChangeEnable; set => SetProperty(ref _brightnessChangeEnable, value); }

        public virtual LightingMode CurrentMode
        {
            get { return _currentMode; }
            set { SetProperty(ref _currentMode, value); }
        }

        public virtual LightingMode AppliedMode
        {
            get { return _appliedMode; }
            set { SetProperty(ref _appliedMode, value); }
        }

        public virtual Dictionary<LightingMode, AccessoryMonitorLightingInfo> CurrentLightingInfo
        {
            get { return _currentLightingInfo; }
            set { SetProperty(ref _currentLightingInfo, value); }
        }

        public virtual Dictionary<LightingMode, AccessoryMonitorLightingInfo> AppliedLightingInfo
        {
            get { return _appliedLightingInfo; }
            set { SetProperty(ref _appliedLightingInfo, value); }
        }
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get { return _lightStudioDataContext; }
            set { SetProperty(ref _lightStudioDataContext, value); }
        }
        /// <summary>
        /// Get-only and unset here, so it returns null unless a subclass overrides it.
        /// </summary>
        public virtual string LightingType { get; }

        public string ApplyAllZoneStr
        {
            get { return _applyAllZoneStr; }
            set { SetProperty(ref _applyAllZoneStr, value); }
        }

        /// <summary>
        /// Controles whether apply all the zones
        /// </summary>
        public virtual bool CurrentApplyAllZones
        {
            get { return _currentApplyAllZones; }
            set
            {
                // The first bottom zone indicator is hidden while all zones are being applied, and
                // shown again when that is switched off.
                OriBottomVisibility = !value;
                SetProperty(ref _currentApplyAllZones, value);
                if (_currentZone != LightingZone.Ambient)
                    ShowCommonButton();
            }
        }
        public virtual bool AppliedApplyAllZones
        {
            get { return _appliedApplyAllZones; }
            set { SetProperty(ref _appliedApplyAllZones, value); }
        }

        /// <summary>
        /// The visibility of the first bottom zone default triangle.
        /// This shall update when applied all zones.
        /// </summary>
        public bool OriBottomVisibility
        {
            get { return _oriBottomVisibility; }
            set { SetProperty(ref _oriBottomVisibility, value); }
        }

        #endregion

        #region command
        /// <summary>
        /// The async lambda becomes an Action&lt;string&gt;, so Execute returns before the click is
        /// fully handled and exceptions surface on the synchronization context.
        /// </summary>
        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ??= new DelegateCommand<string>(async x => await ModeMenuClick(x));

        public DelegateCommand<object> CommonButtonCommand => _commonButtonCommand ??= new DelegateCommand<object>(async x => await CommonButtonClick(x));

        /// <summary>
        /// Cached so the same delegate instance is passed to Subscribe and Unsubscribe. A new
        /// lambda each time would not match when unsubscribing.
        /// </summary>
        public Action<AccessoryMonitorLightingInfo> ReceivedLightingInfoCommand => _receivedLightingInfoCommand ??= async x => await ReceivedLightingInfo(x);
        #endregion

        #region Override

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without a serial number the page stays empty: no subscription is made and no
            // settings are read.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }
            // The filter passes only events whose Broadcaster is Module, so events this class or
            // others publish under another broadcaster are not fed back in.
            EventSubscribeHelper.Subscribe(OmenPubSubEventBase<AccessoryMonitorLightingEvents, AccessoryMonitorLightingInfo>.Instance,
                                           ReceivedLightingInfoCommand,
                                           filter: (info) => info.Broadcaster == Broadcaster.Module);
            // needNavigate is true so the mode view is loaded even when the stored mode equals the
            // default CurrentMode. A null result from GetLastLightingInfo makes RefreshSetting do
            // nothing.
            await RefreshSetting(GetLastLightingInfo(), true);
            if (LightStudioDataContext != null)
                LightStudioDataContext.UpdateVisibility();
            SendTrackViewEvent(GaConstants.ScreenName);

            base.OnNavigatedTo(navigationContext);
        }



        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removing the subscription first stops lighting events from updating this view model
            // while it is hidden.
            EventSubscribeHelper.Unsubscribe(OmenPubSubEventBase<AccessoryMonitorLightingEvents, AccessoryMonitorLightingInfo>.Instance,
                                           ReceivedLightingInfoCommand);
            // Navigating both regions to an empty target and then removing all views from the
            // lighting region means the next visit builds fresh control views.
            this._regionManager.RequestNavigate(this._lightingRegion, string.Empty);
            this._regionManager.RequestNavigate("MonitorStaticColorPickerRegion", string.Empty);
            this._regionManager.Regions[this._lightingRegion].RemoveAll();
            base.OnNavigatedFrom(navigationContext);
        }

        #endregion



        #region virtual methods
        protected virtual void InitialLightingData()
        {
            // The default mode-to-view table. InitiallightingControlList swaps in product-specific
            // views.
            this._lightingControlList = new Dictionary<LightingMode, string>();
            this._lightingControlList[LightingMode.Static] = typeof(StaticLightingControl).Name;
            this._lightingControlList[LightingMode.Animation] = typeof(AnimationLightingControl).Name;
            this._lightingControlList[LightingMode.TaskLight] = typeof(TaskLightLightingControl).Name;
            this._lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;


            this.AppliedLightingInfo = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
            this.CurrentLightingInfo = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
            // Each mode except None gets its own clone in both dictionaries, so editing the
            // current copy never changes the applied copy or the model's defaults.
            // GetDefaultLightingInfo must hold an entry for every such mode, or the indexer
            // throws.
            foreach (LightingMode mode in Enum.GetValues(typeof(LightingMode)))
            {
                if(mode != LightingMode.None)
                {
                    this.AppliedLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                    this.CurrentLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                }
                
            }

        }

        protected virtual ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // All items share this group name so they behave as one exclusive choice. Static
            // starts checked, matching the initial _currentMode.
            string groupName = "MonitorModeMenu";
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem(){MenuName = Resources.Text_Static, MenuCommand = this.ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuChecked = true},
                new MenuItem(){MenuName = Resources.Text_Animation, MenuCommand = this.ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName},
                new MenuItem()
                {
                    MenuName = Resources.Text_TaskLight,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.TaskLight.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName
                },
                new MenuItem(){MenuName = Resources.Text_Off, MenuCommand = this.ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName}
              };

        }

        protected virtual async Task ModeMenuClick(string obj)
        {
            // Enum.Parse throws ArgumentException for a string that is not a LightingMode name.
            CurrentMode = ((LightingMode)Enum.Parse(typeof(LightingMode), obj));
            // The view receives the mode's edited data, so switching back to a mode shows
            // unapplied edits rather than the device state.
            this._regionManager.RequestNavigate(this._lightingRegion, this._lightingControlList[((LightingMode)Enum.Parse(typeof(LightingMode), obj))], new NavigationParameters { { "LightingData", CurrentLightingInfo[CurrentMode].Data } });
            // Feeding the mode's own current info back in recomputes the buttons for the new mode.
            // For example, picking Off while Static is applied enables Apply because the modes
            // differ.
            await ReceivedLightingInfo(CurrentLightingInfo[CurrentMode]);
        }

        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            base.DeviceSelectionChanged(obj);
            // When a setting is applied to all devices there is nothing per-device to reload, so
            // the refresh is skipped.
            if (!this._isAppliedToAll)
                await RefreshSetting(GetLastLightingInfo(),true);
        }

        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only display device changes affect this page, and the base handler is not called for
            // others.
            if (obj.Type != DeviceType.Display)
            {
                return;
            }
            base.DeviceChanged(obj);
            // The device is re-read only while the page is active. Otherwise OnNavigatedTo reloads
            // it on the next visit.
            if (IsActive)
                await RefreshSetting(GetLastLightingInfo(),true);
        }

        protected virtual async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info, bool isModeChange = false)
        {
            // Stored as a clone under CurrentMode, not info.Mode, so the caller's object can
            // change later without altering the stored copy.
            this.CurrentLightingInfo[CurrentMode] = info.Clone() as AccessoryMonitorLightingInfo;
            ShowCommonButton();
            await Task.CompletedTask;
        }


        protected virtual async Task CommonButtonClick(object obj)
        {
            // obj is converted to a string and parsed by name, so the button parameter must spell
            // a CommonButtonAction member exactly.
            CommonButtonAction commonButtonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            switch (commonButtonAction)
            {
                case CommonButtonAction.Apply:
                    // The applied copy is updated before the device write. If
                    // SetDisplayLightingInfo throws, the dictionary already shows the new settings
                    // as applied.
                    AppliedLightingInfo[CurrentMode] = CurrentLightingInfo[this.CurrentMode].Clone() as AccessoryMonitorLightingInfo;
                    await _model.SetDisplayLightingInfo(AppliedLightingInfo[CurrentMode], this._currentZone);
                    AppliedMode = CurrentMode;
                    if (_model.ApplyAllZonesSupport)
                    {
                        AppliedApplyAllZones = CurrentApplyAllZones;
                        // The apply-all flag is written as a separate call with the ApplyAllZones
                        // zone, after the lighting info itself.
                        await this._model.SetApplyAllZones(LightingZone.ApplyAllZones, AppliedApplyAllZones);
                    }
                    ((PubSubEvent<AppRatingConditionType>)OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance).Publish(AppRatingConditionType.Hardware);
                    break;
                case CommonButtonAction.Discard:
                    // Only the current mode's edits are rolled back. Other modes keep their
                    // unapplied edits.
                    this.CurrentLightingInfo[CurrentMode] = this.AppliedLightingInfo[CurrentMode].Clone() as AccessoryMonitorLightingInfo;
                    if (_model.ApplyAllZonesSupport)
                    {
                        // Going through the property setter also re-evaluates OriBottomVisibility
                        // and the buttons.
                        CurrentApplyAllZones = AppliedApplyAllZones;
                    }
                    // Refreshes with the applied mode's settings and forces navigation, which also
                    // switches CurrentMode back to AppliedMode.
                    await RefreshSetting(AppliedLightingInfo[AppliedMode], true);
                    break;
                case CommonButtonAction.Default:
                    // Both copies are reset to fresh clones of the defaults, so afterwards Apply
                    // and Restore are disabled for this mode when the modes match.
                    this.AppliedLightingInfo[CurrentMode] = this._model.GetDefaultLightingInfo()[CurrentMode].Clone() as AccessoryMonitorLightingInfo;
                    this.CurrentLightingInfo[CurrentMode] = this._model.GetDefaultLightingInfo()[CurrentMode].Clone() as AccessoryMonitorLightingInfo;
                    await this._model.ResetDeviceToDefault(_model.GetDefaultLightingInfo()[CurrentMode], this._currentZone);
                    // Not awaited, so the code below runs before the dispatcher finishes the
                    // refresh.
                    RefreshSetting(_model.GetDefaultLightingInfo()[CurrentMode], true);
                    break;
            }
            ShowCommonButton();
            string actionStr = string.Empty;
            // Any action other than these three changes no state, but still refreshes the buttons
            // and is reported with an empty action name.
            if (commonButtonAction == CommonButtonAction.Apply)
            {
                actionStr = "ApplyClicked";
            }
            else if (commonButtonAction == CommonButtonAction.Discard)
            {
                actionStr = "DiscardClicked";
            }
            else if (commonButtonAction == CommonButtonAction.Default)
            {
                actionStr = "ResetClicked";
            }
            SendCustomGAEvent(actionStr);
            var customDimensionsForSingleCall = new CustomDimensionsForSingleCall(_analyticsService);
            // Custom dimension 19 carries the module name and is attached to this one tracking
            // call only.
            customDimensionsForSingleCall.AddCustomDimensionToSingleCall(new CustomDimension(19, _moduleName, false));
            Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GaConstants.Category, actionStr, GaConstants.LabelNA, 1, customDimensionsForSingleCall);
            await Task.CompletedTask;
        }


        protected virtual void ShowCommonButton()
        {
            // Apply stays disabled only when the mode and its settings both match what was
            // applied. For example, edited Static info against applied Static info that differs
            // enables it.
            ApplyEnable = !(CurrentMode == AppliedMode && CurrentLightingInfo[CurrentMode].Equals(AppliedLightingInfo[CurrentMode]));
            // Compares the current mode's edits against the applied mode's settings, so switching
            // to another mode whose settings differ also enables Discard.
            DiscardEnable = !CurrentLightingInfo[CurrentMode].Equals(AppliedLightingInfo[this.AppliedMode]);
            // Restore is enabled when the applied settings for the current mode differ from the
            // model's defaults. It is shown only for Static and Animation.
            RestoreEnable = !this._model.GetDefaultLightingInfo()[CurrentMode].Equals(AppliedLightingInfo[CurrentMode]);
            RestoreButtonVisible = CurrentMode == LightingMode.Static || CurrentMode == LightingMode.Animation;
        }


        protected virtual async Task RefreshSetting(AccessoryMonitorLightingInfo info, bool needNavigate = false)
        {
            // BeginInvoke runs the work on the UI thread. Awaiting it completes when the delegate
            // returns, which for this async lambda is at its first await that does not finish
            // synchronously.
            await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {

                // A null info, or one whose mode is None, leaves the page unchanged.
                if (info is not null && info.Mode != LightingMode.None)
                {
                    this._isRefreshing = true;
                    // When the mode already matches and needNavigate is false, AppliedMode is left
                    // as it is and only the data and the menu are refreshed.
                    if (this.CurrentMode != info.Mode || needNavigate)
                    {
                        this.CurrentMode = this.AppliedMode = info.Mode;
                        this._regionManager.RequestNavigate(this._lightingRegion, _lightingControlList[info.Mode], new NavigationParameters { { "LightingData", info.Data } });
                    }
                    // Runs after navigation so the stored current copy and the buttons reflect the
                    // info being shown.
                    await ReceivedLightingInfo(info);
                    foreach (IMenuItem menuItem in ModeMenuCollection)
                        menuItem.MenuChecked = false;
                    // First throws InvalidOperationException if no menu item carries the mode's
                    // name, so every mode that can be refreshed to needs a menu entry.
                    ModeMenuCollection.First(i => i.MenuData == info.Mode.ToString()).MenuChecked = true;
                    this._isRefreshing = false;
                }
            }));
        }

        protected virtual AccessoryMonitorLightingInfo GetLastLightingInfo()
        {
            // A null result from the model is passed on unchanged, so the caller's refresh does
            // nothing.
            AccessoryMonitorLightingInfo info = this._model.GetDisplayLightingInfo();
            if (info is null)
            {
                return null;
            }
            // Both copies of the device's mode get separate clones, so the page opens with no
            // pending change for that mode.
            AppliedLightingInfo[info.Mode] = info.Clone() as AccessoryMonitorLightingInfo;
            CurrentLightingInfo[info.Mode] = info.Clone() as AccessoryMonitorLightingInfo;
            return info;
        }

        protected void InitiallightingControlList(DisplayProductEnum dPE)
        {
            // Replaces the whole table. Crash, Spike, Sly and MegaDrive get no TaskLight entry, so
            // looking up TaskLight for them throws KeyNotFoundException.
            this._lightingControlList = new Dictionary<LightingMode, string>();
            switch (dPE)
            {
                case DisplayProductEnum.Mew:
                    _lightingControlList[LightingMode.Static] = typeof(MewStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(MewAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.TaskLight] = typeof(TaskLightLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
                case DisplayProductEnum.Crash:
                    _lightingControlList[LightingMode.Static] = typeof(CrashStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(CrashAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
                case DisplayProductEnum.Spike:
                    _lightingControlList[LightingMode.Static] = typeof(SpikeStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(SpikeAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
                case DisplayProductEnum.Sly:
                    _lightingControlList[LightingMode.Static] = typeof(SlyStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(SlyAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
                case DisplayProductEnum.MegaDrive:
                    _lightingControlList[LightingMode.Static] = typeof(MegaDriveStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(MegaDriveAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
                // Ewok and every product without its own case use the Ewok views, and that set
                // includes TaskLight.
                default:
                    _lightingControlList[LightingMode.Static] = typeof(EwokStaticLightingControl).Name;
                    _lightingControlList[LightingMode.Animation] = typeof(EwokAnimationLightingControl).Name;
                    _lightingControlList[LightingMode.TaskLight] = typeof(TaskLightLightingControl).Name;
                    _lightingControlList[LightingMode.Off] = typeof(OffLightingControl).Name;
                    break;
            }

        }

        /// <summary>
        /// An empty hook in this class that subclasses can override.
        /// </summary>
        protected virtual void BackFromOLSCallback()
        {
        }

        protected virtual Style GetZoneButtonStyle(DisplayProductEnum dPE, LightingZone zone)
        {
            // Mew has its own zone button styles; every other product uses the Ewok V2 styles. The
            // result is null if the dictionary entry is absent or is not a Style.
            switch(dPE)
            {
                case DisplayProductEnum.Mew:
                    {
                        if (zone == LightingZone.Ambient)
                            return AccessoryMonitorLightingHelper.ResourceDictionary[@"MewAmbientButtonStyle"] as Style;
                        else
                            return AccessoryMonitorLightingHelper.ResourceDictionary[@"MewBottomButtonStyle"] as Style;
                    }
                default:
                    {
                        if (zone == LightingZone.Ambient)
                            return AccessoryMonitorLightingHelper.ResourceDictionary[@"EwokAmbientButtonStyleV2"] as Style;
                        else
                            return AccessoryMonitorLightingHelper.ResourceDictionary[@"EwokBottomButtonStyleV2"] as Style;
                    }

            }
            
        }

        #endregion


    }
}
