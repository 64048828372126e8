/*
 * Drives the mouse pad lighting page. For each LED zone it keeps a cached (edited) copy and an
 * applied copy of three settings types in the injected model. The user picks a lighting mode, zone
 * and brightness, then commits, discards or resets edits through the common buttons. Each mode
 * maps to a sub-view model, and SwitchLightingMode shows the matching sub-views and republishes
 * cached lighting data to preview every zone. The first navigation must run FirstNavigateInit,
 * which builds the sub-view lists and settings dictionaries that later calls rely on. Device plug
 * events, the pad's power source and the mouse's wireless state decide whether the pad zone, its
 * animations and the Sync tab are available, and a named pipe tells a background process to start
 * or stop sync lighting.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Events;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using HwWindows = System.Windows;
using PowerSource = Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum.PowerSource;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using ReportType = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.ReportType;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    /// <summary>
    /// Main view model for the Mouse & Pad Lighting tab in the Omen app.
    /// </summary>
    public class AccessoryMousePadLightingControlViewModel : BindableBase, IOmenWindowEventAware, INavigationAware, IActiveAware
    {
        #region Private Members

        // Full screen background image
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        // Module header row
        private IMenuItem _moduleHeader;
        /// <summary>
        /// Created on first read with the Lighting title and a style looked up from application
        /// resources, so it needs a running WPF Application.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                if (_moduleHeader == null)
                {
                    _moduleHeader = new MenuItem
                    {
                        MenuName = Resources.Text_Lighting,
                        MenuStyle = HwWindows.Application.Current.Resources["SystemMenuButtonStyle"] as HwWindows.Style
                    };
                }
                return _moduleHeader;
            }
            // Replacing the header raises PropertyChanged through SetProperty. Setting null makes
            // the getter rebuild the default item.
            set => SetProperty(ref _moduleHeader, value);
        }

        // Lighting Zone selection combo box
        private IMenuItem _lightingZoneComboBox;
        /// <summary>
        /// Built once, with one item per entry in Consts.ZoneList. Selecting an item calls
        /// LightingZoneChange.
        /// </summary>
        public IMenuItem LightingZoneComboBox
        {
            get
            {
                if (_lightingZoneComboBox == null)
                {
                    _lightingZoneComboBox = new ComboBoxMenuItem
                    {
                        MenuName = string.Empty,
                        MenuStyle = HwWindows.Application.Current.Resources["MeiComboBoxStyle"] as HwWindows.Style,
                        MenuItemContainerStyle = HwWindows.Application.Current.Resources["MeiComboBoxItemStyle"] as HwWindows.Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(LightingZoneChange),
                        MenuItemsSource = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>(),
                        MenuEnabled = true
                    };
                    // Display names are 1-based positions and MenuData is the zone name, so with
                    // two zones the items read "1" and "2".
                    for (int i = 0; i < Consts.ZoneList.Length; i++)
                    {
                        ((ComboBoxMenuItem)_lightingZoneComboBox).MenuItemsSource.Add(new MenuItem
                        {
                            MenuName = (i + 1).ToString(),
                            MenuData = Consts.ZoneList[i].ToString(),
                            MenuVisibility = true
                        });
                    }
                    ((ComboBoxMenuItem)_lightingZoneComboBox).MenuSelectedIndex = 0;

                }

                return _lightingZoneComboBox;
            }
        }

        /// <summary>
        /// Turns a combo selection into the zone page's zone command. The combo index is used
        /// directly on LightingZoneCollection, so both lists must follow Consts.ZoneList order.
        /// </summary>
        private void LightingZoneChange(ComboBoxMenuItem param)
        {
            int index = param.MenuSelectedIndex;
            // An already checked zone is skipped, so reselecting the current zone does not run the
            // command again.
            if (!((MenuItem)((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneCollection[index]).MenuChecked)
            {
                LightingMenuItem menuItem = ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneCollection[index];
                ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneCommand.Execute(((MenuItem)menuItem).MenuData);
            }

        }


        /// <summary>
        /// All four mode buttons share this group name, and SwitchLightingMode also sets
        /// MenuChecked on each of them itself.
        /// </summary>
        private const string ModeMenuGroupName = "MousePadModeMenuGroup";
        private System.Collections.ObjectModel.ObservableCollection<IMenuItem> _modeMenuCollection;
        public System.Collections.ObjectModel.ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                // Order matters: index 2 is the Sync button, which UpdateSyncModeTab hides or
                // shows. Each MenuData must equal a LightingMode name, because ModeMenuClick
                // parses it and SwitchLightingMode compares it against mode.ToString().
                if (_modeMenuCollection == null)
                {
                    _modeMenuCollection = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>
                    {
                        new MenuItem
                        {
                            MenuName = Resources.Text_Static,
                            MenuData = "Static",
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = HwWindows.Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as HwWindows.Style,
                            MenuChecked = true,
                            MenuGroupName = ModeMenuGroupName,
                            MenuVisibility = true
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_Animation,
                            MenuData = "Animation",
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = HwWindows.Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as HwWindows.Style,
                            MenuChecked = false,
                            MenuGroupName = ModeMenuGroupName,
                            MenuVisibility = true
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_Sync,
                            MenuData = "Sync",
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = HwWindows.Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as HwWindows.Style,
                            MenuChecked = false,
                            MenuGroupName = ModeMenuGroupName,
                            MenuVisibility = true
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_Off,
                            MenuData = "Off",
                            MenuCommand = ModeMenuCommand,
                            MenuStyle = HwWindows.Application.Current.Resources["MeiLightingModeMenuButtonStyle"] as HwWindows.Style,
                            MenuChecked = false,
                            MenuGroupName = ModeMenuGroupName,
                            MenuVisibility = true
                        }
                    };
                }
                return _modeMenuCollection;
            }
        }

        private DelegateCommand<string> _modeMenuCommand;
        /// <summary>
        /// Created on first use, which happens while ModeMenuCollection is being built.
        /// </summary>
        private DelegateCommand<string> ModeMenuCommand => _modeMenuCommand ??= new DelegateCommand<string>(ModeMenuClick);

        private void ModeMenuClick(string param)
        {
            // If the text does not parse, selectedMode keeps the enum's default value, and that
            // mode is still switched to.
            Enum.TryParse(param, out LightingMode selectedMode);
            SwitchLightingMode(selectedMode);
        }

        // Brightness Level Slider.
        private BrightnessLevel _brightnessSliderValue;
        /// <summary>
        /// Brightness of the selected zone. Setting it writes into the cached settings only, so the
        /// change stays pending until Apply.
        /// </summary>
        public BrightnessLevel BrightnessSliderValue
        {
            get => _brightnessSliderValue;
            set
            {
                BrightnessLevel oldValue = _brightnessSliderValue;
                SetProperty(ref _brightnessSliderValue, value);
                // Only a real change touches the model, so when UpdateSettings writes back the
                // same value, nothing is republished.
                if (_brightnessSliderValue != oldValue)
                {
                    _model.GetCachedSettings<MainSettings>()[_model.SelectedZone].Brightness = value;
                    UpdateCommonButtonEnabledStatus();
                    // Republishes the selected zone through the sub-view of its current cached
                    // mode, so the new brightness is previewed.
                    GetCurrentSubview().PublishCachedLightingData(_model.SelectedZone);
                }
            }
        }

        private bool _isBrightnessSliderEnabled = true;
        /// <summary>
        /// Bound to the slider. SwitchLightingMode enables it only for Static and Animation.
        /// </summary>
        public bool IsBrightnessSliderEnabled
        {
            get => _isBrightnessSliderEnabled;
            set => SetProperty(ref _isBrightnessSliderEnabled, value);
        }


        // Common Button.
        private CommonActionButtonViewModel _commonButtonDataContext;

        /// <summary>
        /// Created on first read and wired to CommonButtonClick.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                }
                return _commonButtonDataContext;
            }
        }

        /// <summary>
        /// Handles Reset, Discard and Apply for every zone at once, then refreshes the button
        /// states and sends one analytics event naming the action.
        /// </summary>
        private async Task CommonButtonClick(object param)
        {
            // Unparsable input leaves the enum default. If that matches no case, only the button
            // refresh and the tracking below run.
            Enum.TryParse(param as string, out CommonButtonAction action);
            string act = string.Empty;
            switch (action)
            {
                case CommonButtonAction.Reset:

                    // Reset touches all three settings types in every zone, then the current
                    // sub-view and InitUserSettings reload from the model.
                    _model.ResetToDefaultForAllZones<MainSettings>();
                    _model.ResetToDefaultForAllZones<AnimationLightingSettings>();
                    _model.ResetToDefaultForAllZones<StaticLightingSettings>();

                    GetCurrentSubview().UpdateSettingsAndPreview();
                    InitUserSettings();
                    act = "ResetClicked";
                    // Reset and Apply announce saved profile settings; Discard does not.
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();

                    break;

                case CommonButtonAction.Discard:
                    // Discard runs the model's discard for each settings type in every zone, then
                    // reloads the same way Reset does.
                    _model.DiscardChangesForAllZones<MainSettings>();
                    _model.DiscardChangesForAllZones<AnimationLightingSettings>();
                    _model.DiscardChangesForAllZones<StaticLightingSettings>();

                    GetCurrentSubview().UpdateSettingsAndPreview();
                    InitUserSettings();

                    act = "DiscardClicked";
                    break;

                case CommonButtonAction.Apply:

                    // The applied and cached modes of the selected zone are read before anything
                    // is applied, so oldMode is the mode that was in effect before this click.
                    LightingMode oldMode = _model.GetAppliedSettings<MainSettings>()[_model.SelectedZone].Mode;
                    LightingMode newMode = _model.GetCachedSettings<MainSettings>()[_model.SelectedZone].Mode;
                    if (newMode == LightingMode.Sync)
                    {
                        // Entering Sync saves each zone's backup mode before the apply, so that
                        // leaving Sync later can restore it.
                        _model.RegSaveBackupModeForAllZones();
                    }
                    _model.ApplyChangesForAllZones<MainSettings>();
                    _model.ApplyChangesForAllZones<AnimationLightingSettings>();
                    _model.ApplyChangesForAllZones<StaticLightingSettings>();

                    if (newMode == LightingMode.Sync)
                    {
                        // Sync covers every zone: each other zone is set to Sync in both its
                        // applied and cached settings and saved through the model.
                        foreach (LedZone z in Consts.ZoneList)
                        {
                            if (z != _model.SelectedZone)
                            {
                                _model.GetAppliedSettings<MainSettings>()[z].Mode = LightingMode.Sync;
                                _model.GetCachedSettings<MainSettings>()[z].Mode = LightingMode.Sync;
                                _model.RegSaveSettingsForSingleZone<MainSettings>(z);

                            }
                        }

                    }
                    else
                    {
                        // Outside Sync, the logo and pad settings are stored to the device's
                        // flash, and then the lighting effect is restarted on all zones.
                        await DeviceLightingHelper.StoreSettingsToFlash(LedZone.Logo);
                        await DeviceLightingHelper.StoreSettingsToFlash(LedZone.Pad);

                        await DeviceLightingHelper.RestartLightingEffect(LedZone.All);
                    }

                    // Leaving Sync gives other zones still marked Sync their saved backup mode.
                    // For example, with Logo selected and moving from Sync to Static, a Pad zone
                    // still cached as Sync takes its backup, such as Animation, in both copies and
                    // is saved.
                    if (oldMode == LightingMode.Sync)
                    {
                        foreach (LedZone z in Consts.ZoneList)
                        {
                            if (z != _model.SelectedZone)
                            {
                                LightingMode oldBackupMode = _model.GetCachedSettings<MainSettings>()[z].Mode;
                                if (oldBackupMode == LightingMode.Sync)
                                {
                                   
                                    oldBackupMode = _model.RegLoadBackupModeForSingleZone(z);
                                }

                                _model.GetAppliedSettings<MainSettings>()[z].Mode = oldBackupMode;
                                _model.GetCachedSettings<MainSettings>()[z].Mode = oldBackupMode;
                                _model.RegSaveSettingsForSingleZone<MainSettings>(z);
                            }
                        }
                    }

                    act = "ApplyClicked";
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;

            }

            // Apply and Discard become disabled once the cached settings match the applied ones.
            UpdateCommonButtonEnabledStatus();
            // One GUID ties together the analytics event and the App Center event for this click.
            string trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "D&A_OUTPOST", false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "MousePad", act, "N/A", 0, false);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, Category=MousePad, Action={act}");

        }
        #endregion

        #region designer

        // Light Studio
        private OmenLightStudioDataContext _lightStudioDataContext;
        /// <summary>
        /// Set once in the constructor. Its WarningPageVisible decides whether navigation and
        /// window close touch the lighting.
        /// </summary>
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        /// <summary>
        /// Callback handed to OmenLightStudioDataContext. The work is queued onto the UI
        /// dispatcher, so the reload and animation start run on the UI thread.
        /// </summary>
        private void BasicLightingCallback()
        {
            HwWindows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                InitUserSettings();
                StartAllAnimations();
            }));
        }

        /// <summary>
        /// Pushes the selected zone's mode and brightness to the UI. The mode goes first, so the
        /// brightness publish uses the sub-view of the new cached mode.
        /// </summary>
        private void UpdateSettings(Dictionary<LedZone, MainSettings> settings)
        {
            SwitchLightingMode(settings[_model.SelectedZone].Mode);
            BrightnessSliderValue = settings[_model.SelectedZone].Brightness;
        }
        #endregion

        #region Common Functions
        /// <summary>
        /// Compares the applied and cached settings of every zone for all three settings types, and
        /// stops at the first difference.
        /// </summary>
        private void UpdateCommonButtonEnabledStatus()
        {
            bool settingsEqual = true;
            foreach (LedZone z in Consts.ZoneList)
            {
                var eq1 = _model.CompareSettings<MainSettings>(_model.GetAppliedSettings<MainSettings>()[z], _model.GetCachedSettings<MainSettings>()[z]);
                var eq2 = _model.CompareSettings<AnimationLightingSettings>(_model.GetAppliedSettings<AnimationLightingSettings>()[z], _model.GetCachedSettings<AnimationLightingSettings>()[z]);
                var eq3 = _model.CompareSettings<StaticLightingSettings>(_model.GetAppliedSettings<StaticLightingSettings>()[z], _model.GetCachedSettings<StaticLightingSettings>()[z]);
                if (!eq1 || !eq2 || !eq3)
                {
                    settingsEqual = false;
                    break;
                }
            }
            // Apply and Discard are enabled only when some zone differs; Reset always stays
            // enabled.
            CommonButtonDataContext.ApplyButton.MenuEnabled = !settingsEqual;
            CommonButtonDataContext.DiscardButton.MenuEnabled = !settingsEqual;
            CommonButtonDataContext.ResetButton.MenuEnabled = true;

        }
        #endregion

        #region Region Navigation
        /// <summary>
        /// Always true, so Prism reuses this instance on each navigation to the region.
        /// </summary>
        bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext) => true;

        void INavigationAware.OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo("[MPL] OnNavigatedTo: Entering module...");

            // _subviewList is null only before the first navigation, so the setup runs once. It
            // must come before InitUserSettings, which iterates that list.
            if (_subviewList == null)
            {
                // FirstNavigateInit is async void and returns at its first await, after the lists
                // and settings dictionaries have been built.
                FirstNavigateInit();
            }

            UpdateMouseAttached();
            // Visibility is refreshed first because the warning page check below reads it.
            LightStudioDataContext.UpdateVisibility();

            // While the warning page is shown, settings are not loaded and animations are not
            // started.
            if (!LightStudioDataContext.WarningPageVisible)
            {
                InitUserSettings();
                StartAllAnimations();
            }

            string trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackId, "Lighting");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, ViewData=Lighting");
        }

        void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.LogInfo("[MPL] OnNavigatedFrom: Leaving module...");
            // Animations run only while the page is shown.
            StopAllAnimations();
        }

        #endregion

        /// <summary>
        /// These IDs are compared with the parsed hex IDs in DeviceChangeEventHandler.
        /// </summary>
        private const int VendorId = 0x03F0;
        private const int MousePadProductId = 0x2E41;
        private const int UniversalMouseProductId = 0x2D41;
        private const int UniversalWhistlerProductId = 0x2F41;

        /// <summary>
        /// One-time setup: hooks window closing and device change notifications, builds the
        /// sub-view lists and the per-zone settings, opens the device, and subscribes to zone and
        /// common-button events.
        /// </summary>
        private async void FirstNavigateInit()
        {
            System.Windows.Application.Current.MainWindow.Closing += MainWindow_Closing;
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);

            // Runs the device handler once as if the pad had just changed, with the IDs as
            // four-digit uppercase hex, so the power source and pad zone state are checked at
            // startup. The handler awaits 300 ms first, so its work continues after this method
            // has built the lists.
            DeviceChangeEventObject pseudoObj = default(DeviceChangeEventObject);
            pseudoObj.Vid = VendorId.ToString("X4");
            pseudoObj.Pid = MousePadProductId.ToString("X4");
            DeviceChangeEventHandler(pseudoObj);

            // Holds every sub-view. InitUserSettings and OnZoneDataCallback loop over it, and
            // SwitchLightingMode sets each one's visibility.
            _subviewList = new List<IBaseSubViewModel>
            {
                LightingZoneDataContext,
                SyncLightingDataContext,
                StaticLightingDataContext,
                AnimationLightingDataContext,
                OffLightingDataContext
            };
            // Lists the sub-views shown for each mode. The zone page appears for every mode except
            // Sync.
            _subviewVisibilities = new Dictionary<LightingMode, List<IBaseSubViewModel>>();
            _subviewVisibilities.Add(LightingMode.Static, new List<IBaseSubViewModel>
            {
                LightingZoneDataContext,
                StaticLightingDataContext
            });
            _subviewVisibilities.Add(LightingMode.Animation, new List<IBaseSubViewModel>
            {
                LightingZoneDataContext,
                AnimationLightingDataContext
            });
            _subviewVisibilities.Add(LightingMode.Sync, new List<IBaseSubViewModel>
            {
                SyncLightingDataContext
            });
            _subviewVisibilities.Add(LightingMode.Off, new List<IBaseSubViewModel>
            {
                LightingZoneDataContext,
                OffLightingDataContext
            });

            // Dictionary Add throws on a duplicate key, which the single run of this method
            // avoids.
            foreach (LedZone z in Consts.ZoneList)
            {
                _model.GetAppliedSettings<MainSettings>().Add(z, new MainSettings());
                _model.GetCachedSettings<MainSettings>().Add(z, new MainSettings());
            }
            // The event subscriptions below run only after the device has been opened.
            await DeviceLightingHelper.OpenDevice();

            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<ZoneData>, ZoneData>.Instance.Subscribe(OnZoneDataCallback);
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<CommonButtonData>, CommonButtonData>.Instance.Subscribe(OnCommonButtonDataCallback);
        }

        /// <summary>
        /// Reloads everything: registry settings or factory defaults, each sub-view's own settings,
        /// Sync availability, the selected zone's UI, then a preview publish for every zone.
        /// </summary>
        private void InitUserSettings()
        {
            // Factory settings are used when loading from the registry fails.
            if (!_model.RegLoadSettings<MainSettings>())
            {
                _model.LoadFactorySettings<MainSettings>();
            }


            foreach (IBaseSubViewModel vm in _subviewList)
            {
                vm.InitUserSettings(true);
            }

            // Runs before UpdateSettings, so a Sync mode that can no longer be used has already
            // been replaced by its backup.
            UpdateSyncModeTab();
            UpdateSettings(_model.GetCachedSettings<MainSettings>());

            foreach (var pair in _model.GetCachedSettings<MainSettings>())
            {
                // Each zone is published through the sub-view of its own mode, so zones in
                // different modes preview correctly.
                GetSubviewByMode(pair.Value.Mode).PublishCachedLightingData(pair.Key);
            }
        }

        /// <summary>
        /// On close, publishes the applied settings of every zone and restarts the effect, so the
        /// device shows what was applied rather than unapplied previews.
        /// </summary>
        private async void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            this.LogInfo("[MPL] MainWindow_Closing: Called");
            // Unsubscribes itself, so the restore runs at most once.
            System.Windows.Application.Current.MainWindow.Closing -= MainWindow_Closing;
            if (!LightStudioDataContext.WarningPageVisible)
            {
                foreach (var pair in _model.GetAppliedSettings<MainSettings>())
                {
                    GetSubviewByMode(pair.Value.Mode).PublishAppliedLightingData(pair.Key);
                }
                await DeviceLightingHelper.RestartLightingEffect(LedZone.All);
            }
        }

        /// <summary>
        /// Reacts to plug and unplug events whose PID DeviceModel.PidTable lists as MousePad.
        /// </summary>
        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == AccessoryEnums.AccessoryType.MousePad)
            {
                // Waits 300 ms before checking attachment.
                await Task.Delay(300);

                // If parsing fails, the IDs stay 0 and neither branch below matches.
                int vidInt = 0;
                int pidInt = 0;
                try
                {
                    vidInt = int.Parse(obj.Vid, System.Globalization.NumberStyles.HexNumber);
                    pidInt = int.Parse(obj.Pid, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception ex)
                {
                    this.LogInfo($"[MPL] DeviceChangeEventHandler: {ex.Message}");
                }

                if (vidInt == VendorId && pidInt == MousePadProductId)
                {
                    if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.MousePad))
                    {
                        // When attached, reopens the device and reads its power source.
                        await DeviceLightingHelper.OpenDevice();
                        PowerSource powerStatus = await DeviceLightingHelper.GetPowerSource();
                        // Only the 3 A Type-C source counts as full power; any other source limits
                        // the pad zone.
                        _isMaxPower = powerStatus == PowerSource.POWER_SOURCE_TYPEC_3A;
                        StartAllAnimations();
                        int padZoneIndex = Consts.ZoneList.OfType<LedZone>().ToList().IndexOf(LedZone.Pad);
                        LightingMenuItem padZoneMenuItem = ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneCollection[padZoneIndex];
                        // Without full power the pad zone cannot stay selected, so a checked pad
                        // zone is switched to the logo zone, and the pad item is disabled while
                        // the lack-of-power tip is enabled.
                        if (!_isMaxPower && ((MenuItem)padZoneMenuItem).MenuChecked)
                        {
                            int logoZoneIndex = Consts.ZoneList.OfType<LedZone>().ToList().IndexOf(LedZone.Logo);
                            ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneCommand.Execute(Consts.ZoneList[logoZoneIndex].ToString());

                        }

                        ((MenuItem)padZoneMenuItem).MenuEnabled = _isMaxPower;
                        ((LightingZoneControlViewModel)LightingZoneDataContext).LackPowerTooltip.TipButton.MenuEnabled = !_isMaxPower;
                    }
                    else
                    {
                        // When detached, closes the device and stops the previews.
                        await DeviceLightingHelper.CloseDevice();
                        StopAllAnimations();
                    }
                }
                else if ((vidInt == VendorId && pidInt == UniversalMouseProductId)
                    || (vidInt == VendorId && pidInt == UniversalWhistlerProductId))
                {
                    // A mouse change updates the connection flag and the Sync tab.
                    UpdateMouseAttached();
                    UpdateSyncModeTab();
                }
            }
        }
        /// <summary>
        /// Refreshes the mouse hardware ID and sets _isMouseConnected. The wireless report callback
        /// is registered while CreateFileIndex is positive and dismissed otherwise.
        /// </summary>
        private void UpdateMouseAttached()
        {
            MouseLightingHelperV2Ex.UpdateMouseHwid();
            if (MouseLightingHelperV2Ex.CreateFileIndex > 0)
            {
                _isMouseConnected = MouseLightingHelperV2Ex.IsConnected();
                MouseLightingHelperV2Ex.AddReportCallback(ReportType.sendWpaInfo, WirelessChangeAutoReport);
            }
            else
            {
                _isMouseConnected = false;
                MouseLightingHelperV2Ex.DismissReportCallback(ReportType.sendWpaInfo, WirelessChangeAutoReport);
            }
        }

        /// <summary>
        /// Handles wireless reports from the mouse; msg is cast directly to WirelessInfo.
        /// </summary>
        private void WirelessChangeAutoReport(object sender, object msg)
        {
            WirelessInfo wirelessInfo = (WirelessInfo)msg;
            this.LogInfo($"[MPL] WirelessChangeAutoReport: IsPaired={wirelessInfo.PairingStatus}, IsConnected={wirelessInfo.IsConnected}");

            bool oldStatus = _isMouseConnected;
            bool newStatus = wirelessInfo.PairingStatus == WirelessPairingStatus.PAIRED && wirelessInfo.IsConnected;
            // Counts as connected when the report shows paired and connected, or when the helper
            // reports a connection.
            _isMouseConnected = newStatus || MouseLightingHelperV2Ex.IsConnected();
            // Settings reload only when the state flips, and the reload is queued on the UI
            // dispatcher.
            if (_isMouseConnected != oldStatus)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    InitUserSettings();
                }));
            }
        }

        /// <summary>
        /// Shows the Sync tab only when a mouse is connected. Otherwise, zones cached as Sync fall
        /// back to their backup modes.
        /// </summary>
        private void UpdateSyncModeTab()
        {
            ModeMenuCollection[2].MenuVisibility = _isMouseConnected;
            if (!_isMouseConnected)
            {
                foreach (LedZone z in Consts.ZoneList)
                {
                    if (_model.GetCachedSettings<MainSettings>()[z].Mode == LightingMode.Sync)
                    {
                        LightingMode oldBackupMode = _model.RegLoadBackupModeForSingleZone(z);
                        // Only the cached copy changes, so Apply and Discard turn on if the
                        // applied mode was Sync.
                        _model.GetCachedSettings<MainSettings>()[z].Mode = oldBackupMode;

                    }
                }

                // Reapplies the selected zone's mode so the page leaves Sync.
                UpdateSettings(_model.GetCachedSettings<MainSettings>());
            }

        }

        /// <summary>
        /// Logo previews always run. Pad and wheel previews run only at full power and are stopped
        /// otherwise.
        /// </summary>
        private void StartAllAnimations()
        {
            ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZoneLogoHelper.Start();

            ((SyncLightingControlViewModel)SyncLightingDataContext).MccreeLogoHelper.Start();
            ((SyncLightingControlViewModel)SyncLightingDataContext).MeiLogoHelper.Start();
            if (_isMaxPower)
            {
                ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZonePadHelper.Start();

                ((SyncLightingControlViewModel)SyncLightingDataContext).MccreeWheelHelper.Start();
                ((SyncLightingControlViewModel)SyncLightingDataContext).MeiPadHelper.Start();
            }
            else
            {
                ((LightingZoneControlViewModel)LightingZoneDataContext).LightingZonePadHelper.Stop();
                ((SyncLightingControlViewModel)SyncLightingDataContext).MccreeWheelHelper.Stop();
                ((SyncLightingControlViewModel)SyncLightingDataContext).MeiPadHelper.Stop();

            }
        }

        /// <summary>
        /// Delegates stopping to the zone page and the sync page.
        /// </summary>
        private void StopAllAnimations()
        {
            ((LightingZoneControlViewModel)LightingZoneDataContext).StopAllAnimations();
            ((SyncLightingControlViewModel)SyncLightingDataContext).StopAllAnimations();
        }

        #region IOmenWindowEventAware members
        /// <summary>
        /// Never blocks closing the window.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Minimizing stops the previews; any other window state restarts them.
        /// </summary>
        public void WindowStateChange(HwWindows.WindowState state)
        {
            if (state == HwWindows.WindowState.Minimized)
            {
                StopAllAnimations();
            }
            else
            {
                StartAllAnimations();
            }
        }
        #endregion


        #region IActiveAware
        public event EventHandler IsActiveChanged;
        private bool _isActive;
        /// <summary>
        /// Set by Prism. IsActiveChanged fires only when the value actually changes.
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

        /// <summary>
        /// Subscribes to profile changes only while the page is active, and unsubscribes when it is
        /// not.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileService.ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        #endregion

        #region Profile
        /// <summary>
        /// A profile change reloads settings on the UI dispatcher.
        /// </summary>
        private void OnProfileChanged()
        {
            HwWindows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                InitUserSettings();
            }));
        }
        #endregion

        #region Zone Data
        /// <summary>
        /// Runs when a zone is chosen: the model, the combo box and each sub-view take the new
        /// zone, then its settings are shown and the buttons are refreshed.
        /// </summary>
        private void OnZoneDataCallback(ZoneData data)
        {
            _model.SelectedZone = data.SelectedZone;
            // Position in Consts.ZoneList, which matches the combo item order.
            int index = Consts.ZoneList.OfType<LedZone>().ToList().IndexOf(data.SelectedZone);
            ((ComboBoxMenuItem)LightingZoneComboBox).MenuSelectedIndex = index;

            foreach (IBaseSubViewModel vm in _subviewList)
            {
                vm.SetSelectedZone(data.SelectedZone);
            }

            UpdateSettings(_model.GetCachedSettings<MainSettings>());
            UpdateCommonButtonEnabledStatus();
        }
        #endregion

        #region Common Button
        private void OnCommonButtonDataCallback(CommonButtonData data)
        {
            UpdateCommonButtonEnabledStatus();
        }
        #endregion

        /// <summary>
        /// Each lazy sub-view property creates its view model on first read. Static, Animation and
        /// Off get the same _model, so they work on the settings this class compares and applies.
        /// </summary>
        private IBaseSubViewModel _lightingZoneDataContext;
        public IBaseSubViewModel LightingZoneDataContext
        {
            get
            {
                if (_lightingZoneDataContext == null)
                {
                    _lightingZoneDataContext = new LightingZoneControlViewModel();
                }
                return _lightingZoneDataContext;
            }
        }
        private IBaseSubViewModel _syncLightingDataContext;
        public IBaseSubViewModel SyncLightingDataContext
        {
            get
            {
                if (_syncLightingDataContext == null)
                {
                    _syncLightingDataContext = new SyncLightingControlViewModel();
                }
                return _syncLightingDataContext;
            }
        }
        private IBaseSubViewModel _staticLightingDataContext;
        public IBaseSubViewModel StaticLightingDataContext
        {
            get
            {
                if (_staticLightingDataContext == null)
                {
                    _staticLightingDataContext = new StaticLightingControlViewModel(_analyticsService, _model);
                }
                return _staticLightingDataContext;
            }
        }
        private IBaseSubViewModel _animationLightingDataContext;
        public IBaseSubViewModel AnimationLightingDataContext
        {
            get
            {
                if (_animationLightingDataContext == null)
                {
                    _animationLightingDataContext = new AnimationLightingControlViewModel(_analyticsService, _model);
                }
                return _animationLightingDataContext;
            }
        }
        private IBaseSubViewModel _offLightingDataContext;
        public IBaseSubViewModel OffLightingDataContext
        {
            get
            {
                if (_offLightingDataContext == null)
                {
                    _offLightingDataContext = new OffLightingControlViewModel(_model);
                }
                return _offLightingDataContext;
            }
        }

        /// <summary>
        /// Sets the selected zone's cached mode, updates the other zones' previews, and adjusts the
        /// buttons, visibility and controls to match the mode.
        /// </summary>
        private void SwitchLightingMode(LightingMode mode)
        {
            bool isSync = mode == LightingMode.Sync;
            // Tells the background process over the pipe to start sync lighting for Sync and to
            // stop it for any other mode.
            SendPipeMessage(isSync ? SyncLightingCommand.StartSyncLighting : SyncLightingCommand.StopSyncLighting);

            // Computed before the selected zone's mode is overwritten below, so it reflects
            // whether every zone was in Sync before this switch.
            bool isAllSync = true;
            foreach (LedZone z in Consts.ZoneList)
            {
                if (_model.GetCachedSettings<MainSettings>()[z].Mode != LightingMode.Sync)
                {
                    isAllSync = false;
                    break;
                }
            }

            _model.GetCachedSettings<MainSettings>()[_model.SelectedZone].Mode = mode;
            foreach (LedZone z in Consts.ZoneList)
            {
                if (z != _model.SelectedZone)
                {
                    // Example with Logo selected and a Pad zone: if both were Sync and Static is
                    // picked, Pad takes its backup mode, say Animation, and is published through
                    // the Animation sub-view. If Logo goes from Static to Sync, Pad is republished
                    // with its current cached mode.
                    LightingMode backupMode = isAllSync ? _model.RegLoadBackupModeForSingleZone(z) : _model.GetCachedSettings<MainSettings>()[z].Mode;
                    if (isAllSync)
                    {
                        _model.GetCachedSettings<MainSettings>()[z].Mode = backupMode;
                        // Staying in Sync writes the other zone's backup mode into the cache but
                        // skips its publish.
                        if (mode == LightingMode.Sync)
                        {
                            continue;
                        }
                    }

                    GetSubviewByMode(backupMode).PublishCachedLightingData(z);
                }
            }

            UpdateCommonButtonEnabledStatus();

            foreach (IMenuItem item in ModeMenuCollection)
            {
                // Checks only the button whose MenuData equals the mode name.
                item.MenuChecked = item.MenuData == mode.ToString();
            }

            foreach (IBaseSubViewModel vm in _subviewList)
            {
                // A sub-view is visible only if it is listed for this mode in
                // _subviewVisibilities.
                vm.IsControlVisible = _subviewVisibilities[mode].Contains(vm);
            }

            // The description shows for Static and Animation. The logo, pad and zone list show for
            // every mode except Sync.
            bool isStaticOrAnimation = mode == LightingMode.Static || mode == LightingMode.Animation;
            bool isStaticOrAnimationOrOff = isStaticOrAnimation || mode == LightingMode.Off;
            var zonePageVm = (LightingZoneControlViewModel)LightingZoneDataContext;
            zonePageVm.LightingZoneDescription.MenuVisibility = isStaticOrAnimation;
            ((MenuItem)zonePageVm.LightingZoneLogoPolygon).MenuVisibility = isStaticOrAnimationOrOff;
            foreach (MeiLightingZoneMenuItem item in zonePageVm.LightingZonePadPolylines)
            {
                ((MenuItem)item).MenuVisibility = isStaticOrAnimationOrOff;
            }
            foreach (LightingMenuItem item in zonePageVm.LightingZoneCollection)
            {
                ((MenuItem)item).MenuVisibility = isStaticOrAnimationOrOff;
            }

            // Zone choice is locked in Sync, and brightness is editable only in Static and
            // Animation.
            LightingZoneComboBox.MenuEnabled = !(mode == LightingMode.Sync);
            IsBrightnessSliderEnabled = isStaticOrAnimation;
        }

        /// <summary>
        /// Returns the sub-view for the selected zone's cached mode.
        /// </summary>
        private IBaseSubViewModel GetCurrentSubview()
        {
            return GetSubviewByMode(_model.GetCachedSettings<MainSettings>()[_model.SelectedZone].Mode);
        }

        /// <summary>
        /// Returns null for any value other than the four modes.
        /// </summary>
        private IBaseSubViewModel GetSubviewByMode(LightingMode mode)
        {
            return mode switch
            {
                LightingMode.Static => StaticLightingDataContext,
                LightingMode.Animation => AnimationLightingDataContext,
                LightingMode.Sync => SyncLightingDataContext,
                LightingMode.Off => OffLightingDataContext,
                _ => null
            };
        }

        /// <summary>
        /// Async void, so callers do not wait for the send to finish.
        /// </summary>
        private async void SendPipeMessage(SyncLightingCommand cmd)
        {
            PerseusRevMsg msg = new PerseusRevMsg
            {
                SendParameter = cmd
            };
            await _pipeClient.SendMsgAsync(msg);
        }
        /// <summary>
        /// The pipe name ends with the current session ID, so each Windows session talks to its own
        /// background pipe.
        /// </summary>
        private PipeClientV2 _pipeClient = new PipeClientV2($@"IXVEVO.Omen.Background.AccessoryMousePadLighting{System.Diagnostics.Process.GetCurrentProcess().SessionId}");
        #region General

        private List<IBaseSubViewModel> _subviewList;
        private Dictionary<LightingMode, List<IBaseSubViewModel>> _subviewVisibilities;

        private readonly IXVEVO.Omen.Core.Analytics.IAnalyticsService _analyticsService;
        private readonly IAccessoryMousePadLightingControlModel _model;

        private readonly IRegionManager _regionManager;

        /// <summary>
        /// False until UpdateMouseAttached or a wireless report sets it; it controls the Sync tab.
        /// </summary>
        private bool _isMouseConnected;
        /// <summary>
        /// Starts true, so full pad previews are assumed until the power source is read.
        /// </summary>
        private bool _isMaxPower = true;
        #endregion General

        #region Constructor
        public AccessoryMousePadLightingControlViewModel(Core.Analytics.IAnalyticsService analyticsService, IAccessoryMousePadLightingControlModel model, IRegionManager regionManager)
        {
            // Init.
            _analyticsService = analyticsService;
            _model = model;
            _regionManager = regionManager;

            // Hooked in the constructor so that activation changes manage the profile
            // subscription.
            IsActiveChanged += OnActiveChanged;

            // Passes BasicLightingCallback, which reloads settings and restarts animations when
            // the light studio context calls back.
            LightStudioDataContext = new OmenLightStudioDataContext("Mei", BasicLightingCallback);
        }
        #endregion Constructor
    }
}
