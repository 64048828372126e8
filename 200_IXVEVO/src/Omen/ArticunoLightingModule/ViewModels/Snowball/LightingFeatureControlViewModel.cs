/*
 * Drives a lighting page that previews effects on a list of lighting devices and switches between
 * a lighting-effects panel and a device-setup panel for ports and ARGB types. OnNavigatedTo clears
 * and re-adds its event subscriptions, builds the device and port lists from navigation
 * parameters, and then sends the incoming data down one of two paths. In easy mode,
 * ReceivedLightingData applies one effect to every device. Otherwise, ReceivedLightingPreviewData
 * applies a per-device dictionary keyed by device ID. User actions go out as
 * SnowballDeviceConfigData events on the same event channels, and IsEasyMode, SettingMode,
 * _selectedId and _selectedPort are shared state read by several handlers.
 */
using IXVEVO.Omen.ArticunoLightingModule.Enums;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using ArticunoLightingHelper = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class LightingFeatureControlViewModel : BindableBase, INavigationAware
    {
        protected IRegionManager _regionManager = null;
        /// <summary>
        /// Last per-device preview data, keyed by device ID; the rotate timer replays it after a
        /// device has been marked.
        /// </summary>
        protected Dictionary<int, SnowballLightingData> _currentCustomLightingData = null;
        /// <summary>
        /// One-shot 5000 ms timer created or restarted by CreateRotateTimer; it is replaced only
        /// once it has stopped.
        /// </summary>
        protected Timer _rotateTimer = null;
        protected DeviceSettings _settingMode;
        protected ArgbType _argbType;
        private bool _colorPickerVisible;
        private bool _lightingEffectVisible;
        private bool _deviceSetupVisible;
        /// <summary>
        /// Starts true so the page behaves as easy mode until a navigation parameter or event says
        /// otherwise.
        /// </summary>
        private bool _isEasyMode = true;
        private int _commonButtonHeight;
        /// <summary>
        /// 236 is the same height UpdateDeviceConfigUIStatus and SettingsButtonClick restore when
        /// the lighting-effects panel is shown.
        /// </summary>
        private int _colorPickerHeight = 236;
        private string _legacyDeviceLedNumber;
        private bool _legacyDeviceSettingDoneEnable = false;
        private bool _scanDeviceEnable = true;
        private bool _legacyDeviceSettingVisible;
        private bool _installLegacyDeviceButtonVisible;
        private bool _deviceSetupTooltipOpen;
        /// <summary>
        /// Device ID that is highlighted in custom mode and used as the key into the preview
        /// dictionary; GetLightingDevicesCollection sets it to the first device.
        /// </summary>
        protected int _selectedId = 0;
        /// <summary>
        /// Starts at 1, matching the port menu entry "1", which is the only one created checked.
        /// </summary>
        protected int _selectedPort = 1;
        private DelegateCommand<string> _applyToAllCommand;
        private DelegateCommand<string> _resetToDefaultCommand;
        private DelegateCommand<string> _settingsClickedCommand;
        private DelegateCommand<string> _lightingPortClickedCommand;
        private DelegateCommand<string> _argbTypeClickedCommand;
        private DelegateCommand _deviceSetupTooltipCommand;
        private DelegateCommand _gen2ScanDeviceCommand;
        private DelegateCommand _legacyAddManuallyCommand;
        private DelegateCommand _legacyDeviceDoneCommand;

        private ObservableCollection<IMenuItem> _settingsCollection = new ObservableCollection<IMenuItem>();
        private ObservableCollection<LightingDeviceDataContext> _lightingDevicesCollection = new ObservableCollection<LightingDeviceDataContext>();
        private ObservableCollection<IMenuItem> _lightingPortCollection = new ObservableCollection<IMenuItem>();
        private ObservableCollection<IMenuItem> _argbTypeCollection = new ObservableCollection<IMenuItem>();
        private ObservableCollection<LightingDeviceDataContext> _portDevicesCollection = new ObservableCollection<LightingDeviceDataContext>();
        /// <summary>
        /// Static, so it is shared by every instance; ReceivedLightingData stores the latest
        /// single-effect data here when not in easy mode.
        /// </summary>
        private static SnowballLightingData _tempCustomData;
        /// <summary>
        /// Static GPU and CPU snapshots that ReceiveMsg_PerformanceMonitor copies incoming readings
        /// into before publishing them.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;

        public DeviceSettings SettingMode
        {
            get { return _settingMode; }
            set { SetProperty(ref _settingMode, value); }
        }

        public ArgbType ArgbType
        {
            get { return _argbType; }
            set { SetProperty(ref _argbType, value); }
        }

        public bool ColorPickerVisible
        {
            get { return _colorPickerVisible; }
            set { SetProperty(ref _colorPickerVisible, value); }
        }

        public bool IsEasyMode
        {
            get { return _isEasyMode; }
            // The common button row is hidden (height 0) in easy mode or while device setup is
            // shown, and is 72 otherwise. SettingMode is read at the moment of the set, so
            // SettingsButtonClick also sets CommonButtonHeight itself.
            set 
            {
                SetProperty(ref _isEasyMode, value);
                if (value || (SettingMode == DeviceSettings.DeviceSetup))
                {
                    CommonButtonHeight = 0;
                }
                else
                {
                    CommonButtonHeight = 72;
                }
            }
        }

        public bool LightingEffectVisible
        {
            get { return _lightingEffectVisible; }
            set { SetProperty(ref _lightingEffectVisible, value); }
        }

        public bool DeviceSetupVisible
        {
            get { return _deviceSetupVisible; }
            set { SetProperty(ref _deviceSetupVisible, value); }
        }

        public int CommonButtonHeight
        {
            get { return _commonButtonHeight; }
            set { SetProperty(ref _commonButtonHeight, value); }
        }

        public int ColorPickerHeight
        {
            get { return _colorPickerHeight; }
            set { SetProperty(ref _colorPickerHeight, value); }
        }

        public string LegacyDeviceLedNumber
        {
            get { return _legacyDeviceLedNumber; }
            // Done is enabled only when the text parses as a positive integer: "12" enables it,
            // while "0", "-3", "" and "abc" disable it. LegacyDeviceSettingDone relies on this
            // when it converts the text with Convert.ToInt32.
            set 
            { 
                SetProperty(ref _legacyDeviceLedNumber, value);
                int led = 0;
                if((int.TryParse(value, out led)) && (led > 0))
                {
                    LegacyDeviceSettingDoneEnable = true;
                }
                else
                {
                    LegacyDeviceSettingDoneEnable = false;
                }
            }
        }

        public bool LegacyDeviceSettingDoneEnable
        {
            get { return _legacyDeviceSettingDoneEnable; }
            set { SetProperty(ref _legacyDeviceSettingDoneEnable, value); }
        }

        public bool LegacyDeviceSettingVisible
        {
            get { return _legacyDeviceSettingVisible; }
            set { SetProperty(ref _legacyDeviceSettingVisible, value); }
        }

        public bool InstallLegacyDeviceButtonVisible
        {
            get { return _installLegacyDeviceButtonVisible; }
            set { SetProperty(ref _installLegacyDeviceButtonVisible, value); }
        }

        public bool DeviceSetupTooltipOpen
        {
            get { return _deviceSetupTooltipOpen; }
            set { SetProperty(ref _deviceSetupTooltipOpen, value); }
        }

        public bool ScanDeviceEnable
        {
            get { return _scanDeviceEnable; }
            set { SetProperty(ref _scanDeviceEnable, value); }
        }

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand<string> ApplyToAllCommand
        {
            get
            {
                return _applyToAllCommand ?? (_applyToAllCommand = new DelegateCommand<string>(ApplyToAll));
            }
        }

        public DelegateCommand<string> ResetToDefaultCommand
        {
            get
            {
                return _resetToDefaultCommand ?? (_resetToDefaultCommand = new DelegateCommand<string>(ResetToDefault));
            }
        }

        public DelegateCommand<string> SettingsClickedCommand
        {
            get
            {
                return _settingsClickedCommand ?? (_settingsClickedCommand = new DelegateCommand<string>(SettingsButtonClick));
            }
        }

        public DelegateCommand<string> LightingPortClickedCommand
        {
            get
            {
                return _lightingPortClickedCommand ?? (_lightingPortClickedCommand = new DelegateCommand<string>(LightingPortClick));
            }
        }

        public DelegateCommand<string> ArgbTypeClickedCommand
        {
            get
            {
                return _argbTypeClickedCommand ?? (_argbTypeClickedCommand = new DelegateCommand<string>(ArgbTypeClick));
            }
        }

        /// <summary>
        /// Toggles the device-setup tooltip open and closed on each invocation.
        /// </summary>
        public DelegateCommand DeviceSetupTooltipCommand
        {
            get
            {
                return _deviceSetupTooltipCommand ?? (_deviceSetupTooltipCommand = new DelegateCommand(
                    () =>
                    {
                        DeviceSetupTooltipOpen = !DeviceSetupTooltipOpen;
                    }));
            }
        }

        /// <summary>
        /// Starts a port scan through RescanGen2Device, which disables the scan button until the
        /// next OnNavigatedTo.
        /// </summary>
        public DelegateCommand Gen2ScanDeviceCommand
        {
            get
            {
                return _gen2ScanDeviceCommand ?? (_gen2ScanDeviceCommand = new DelegateCommand(RescanGen2Device));
            }
        }

        public DelegateCommand LegacyAddManuallyCommand
        {
            get
            {
                return _legacyAddManuallyCommand ?? (_legacyAddManuallyCommand = new DelegateCommand(LegacyAddManuallyClick));
            }
        }

        public DelegateCommand LegacyDeviceDoneCommand 
        { 
            get
            {
                return _legacyDeviceDoneCommand ?? (_legacyDeviceDoneCommand = new DelegateCommand(LegacyDeviceSettingDone));
            }
        }

        public ObservableCollection<IMenuItem> SettingsCollection
        {
            get { return _settingsCollection; }
            set { SetProperty(ref _settingsCollection, value); }
        }

        public ObservableCollection<LightingDeviceDataContext> LightingDevicesCollection
        {
            get { return _lightingDevicesCollection; }
            set { SetProperty(ref _lightingDevicesCollection, value); }
        }

        public ObservableCollection<IMenuItem> LightingPortCollection
        {
            get { return _lightingPortCollection; }
            set { SetProperty(ref _lightingPortCollection, value); }
        }

        public ObservableCollection<IMenuItem> ArgbTypeCollection
        {
            get { return _argbTypeCollection; }
            set { SetProperty(ref _argbTypeCollection, value); }
        }

        public ObservableCollection<LightingDeviceDataContext> PortDevicesCollection
        {
            get { return _portDevicesCollection; }
            set { SetProperty(ref _portDevicesCollection, value); }
        }

        /// <summary>
        /// Virtual, so subclasses can override it. The value is sent to the color picker and
        /// decides the defaults built in ResetToDefault.
        /// </summary>
        public virtual bool IsArcane { get { return SnowballLightingHelper.IsArcane; } }

        /// <summary>
        /// Builds the three menu collections; reading the command properties inside those builders
        /// creates the commands. The easy-mode subscription made here is dropped by OnNavigatedFrom
        /// and re-added by OnNavigatedTo, which calls OnNavigatedFrom first.
        /// </summary>
        public LightingFeatureControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;

            SettingsCollection = GetSettingsCollection();
            LightingPortCollection = GetLightingPortCollection();
            ArgbTypeCollection = GetArgbTypeCollection();
            EventSubscribeHelper.Subscribe<bool>(SnowballLightingDataEvent<bool>.Instance, ReceivedIfIsEasyMode);
        }

        /// <summary>
        /// Two radio entries in one group. MenuData carries the DeviceSettings name, which
        /// SettingsButtonClick turns back into the enum with Enum.Parse.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSettingsCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem() { MenuName = Properties.Resources.Text_LightingEffect, MenuCommand = SettingsClickedCommand, MenuData = DeviceSettings.LightingEffects.ToString(), MenuStyle = ArticunoLightingHelper.ResourceDictionary["SnowballModeMenuStyle"] as Style, MenuChecked = true, MenuGroupName = "SnowballSettingsCollection" },
                new MenuItem() { MenuName = Properties.Resources.Text_DeviceSetup_Capital, MenuCommand = SettingsClickedCommand, MenuData = DeviceSettings.DeviceSetup.ToString(), MenuStyle = ArticunoLightingHelper.ResourceDictionary["SnowballModeMenuStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballSettingsCollection" }
            };
        }

        /// <summary>
        /// Ports are listed from 6 down to 1, and MenuData is the port number as text, which
        /// LightingPortClick converts with Convert.ToInt32.
        /// </summary>
        private ObservableCollection<IMenuItem> GetLightingPortCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem() { MenuName = "6", MenuCommand = LightingPortClickedCommand, MenuData = "6", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballLightingPortCollection" },
                new MenuItem() { MenuName = "5", MenuCommand = LightingPortClickedCommand, MenuData = "5", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballLightingPortCollection" },
                new MenuItem() { MenuName = "4", MenuCommand = LightingPortClickedCommand, MenuData = "4", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballLightingPortCollection" },
                new MenuItem() { MenuName = "3", MenuCommand = LightingPortClickedCommand, MenuData = "3", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballLightingPortCollection" },
                new MenuItem() { MenuName = "2", MenuCommand = LightingPortClickedCommand, MenuData = "2", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballLightingPortCollection" },
                new MenuItem() { MenuName = "1", MenuCommand = LightingPortClickedCommand, MenuData = "1", MenuStyle = ArticunoLightingHelper.ResourceDictionary["LightingPortRadioButtonStyle"] as Style, MenuChecked = true, MenuGroupName = "SnowballLightingPortCollection" }
            };
        }

        /// <summary>
        /// MenuData holds the ArgbType name parsed back by ArgbTypeClick; the Gen2 entry starts
        /// checked.
        /// </summary>
        private ObservableCollection<IMenuItem> GetArgbTypeCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem() { MenuName = Properties.Resources.Text_Gen2Argb, MenuCommand = ArgbTypeClickedCommand, MenuData = ArgbType.Gen2Argb.ToString(), MenuStyle = ArticunoLightingHelper.ResourceDictionary["ArgbTypeRadioButtonStyle"] as Style, MenuChecked = true, MenuGroupName = "SnowballArgbTypeCollection" },
                new MenuItem() { MenuName = Properties.Resources.Text_LegacyArgb, MenuCommand = ArgbTypeClickedCommand, MenuData = ArgbType.LegacyArgb.ToString(), MenuStyle = ArticunoLightingHelper.ResourceDictionary["ArgbTypeRadioButtonStyle"] as Style, MenuChecked = false, MenuGroupName = "SnowballArgbTypeCollection" }
            };
        }

        /// <summary>
        /// Handles a single effect for all devices. In easy mode it updates the performance
        /// callback and the preview; in custom mode it only keeps the data. data must be non-null
        /// because LightingMode is read directly. The color picker is hidden only for VALVARA in
        /// easy mode.
        /// </summary>
        private void ReceivedLightingData(SnowballLightingData data)
        {
            CloseAllDotMenu();

            if (IsEasyMode)
            {
                EnablePerfMonitor(data);
                LightingPreview(data);
            }
            else
            {
                _tempCustomData = data;
            }

            ColorPickerVisible = !((data.LightingMode == ArgbGen2ChassisLightingMode.VALVARA) && (IsEasyMode));

            // Refreshes selection, dot buttons and panel visibility before the picker region is
            // repopulated with the same data.
            UpdateDeviceConfigUIStatus();
            NavigateToColorPicker(data);
        }

        /// <summary>
        /// Registers the performance callback only for SYSTEM_VITALS and dismisses it for any other
        /// mode or for null data. Both calls use the class name as the key, so a later dismiss
        /// removes the earlier registration.
        /// </summary>
        private void EnablePerfMonitor(SnowballLightingData data)
        {
            if (data?.LightingMode == ArgbGen2ChassisLightingMode.SYSTEM_VITALS)
            {
                SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(nameof(LightingFeatureControlViewModel), ReceiveMsg_PerformanceMonitor);
            }
            else
            {
                SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(nameof(LightingFeatureControlViewModel));
            }
        }

        /// <summary>
        /// Handles custom mode, where each device has its own effect. The dictionary must contain
        /// _selectedId, because the indexer throws KeyNotFoundException otherwise. Picker
        /// navigation runs on the UI thread, and the preview work runs on a worker thread in two
        /// passes: static colors and off states first, then animations.
        /// </summary>
        private void ReceivedLightingPreviewData(Dictionary<int, SnowballLightingData> dictionary)
        {
            _currentCustomLightingData = dictionary;
            EnableCustomPerfMonitor();

            // Navigation is skipped when the selected entry already came from the color picker.
            if (!dictionary[_selectedId].IsColorPickerData)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NavigateToColorPicker(dictionary[_selectedId]);
                });
            }

            Task.Run(() =>
            {
                UpdateDeviceConfigUIStatus();
                // Every device is turned off first so that devices missing from the dictionary
                // show no stale preview.
                LightingDevicesCollection?.ToList().ForEach(x =>
                {
                    x.SetPreviewLightingOff();
                });
                foreach (var data in dictionary)
                {
                    switch (data.Value.LightingMode)
                    {
                        case ArgbGen2ChassisLightingMode.STATIC:
                            // SingleOrDefault throws if two devices share an ID, and a dictionary
                            // key with no matching device is skipped by the null-conditional call.
                            LightingDevicesCollection.SingleOrDefault(i => i.DeviceID == data.Key)
                                                     ?.SetPreviewStaticColor(data.Value.Color);
                            break;
                        case ArgbGen2ChassisLightingMode.VALVARA:
                            LightingDevicesCollection.SingleOrDefault(i => i.DeviceID == data.Key)
                                                     ?.SetPreviewLightingOff();
                            break;
                        default:
                            break;
                    }
                }

                // Animations start only after the first pass has finished. For example, {1:
                // STATIC, 2: Meteor} sets device 1's color and then starts device 2's animation.
                List<KeyValuePair<int, SnowballLightingData>> dictionaryList = dictionary?.ToList();
                foreach (var data in dictionaryList)
                {
                    switch (data.Value.LightingMode)
                    {
                        //Start animation
                        case ArgbGen2ChassisLightingMode.COLOR_CYCLE:                  //Color Cycle                            
                        case ArgbGen2ChassisLightingMode.MonoLight:                    //Mono Light                             
                        case ArgbGen2ChassisLightingMode.Multi:                        //Multi - Color                          
                        case ArgbGen2ChassisLightingMode.RandomLight:                  //Random Light(Disco)                    
                        case ArgbGen2ChassisLightingMode.Meteor:                       //Meteor(PR_57534) 
                        case ArgbGen2ChassisLightingMode.DuoLight:                     //Duo Light                             
                        case ArgbGen2ChassisLightingMode.StreamingLight:               //Streaming Light                          
                        case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:           //Performance-Based Color
                            LightingDevicesCollection.SingleOrDefault(i => i.DeviceID == data.Key)
                                                     ?.StartCustomAnimation(data.Value);
                            break;
                        default:
                            break;
                    }
                }

                // The picker is shown once the preview has been applied, whatever mode the
                // selected device uses.
                ColorPickerVisible = true;
            });
        }

        /// <summary>
        /// Registers the performance callback if any device uses SYSTEM_VITALS. For example, {1:
        /// STATIC, 2: SYSTEM_VITALS} registers it. A null dictionary makes the count null, the
        /// comparison false, and the callback is dismissed.
        /// </summary>
        private void EnableCustomPerfMonitor()
        {
            if (_currentCustomLightingData?.ToList().FindAll(x => x.Value.LightingMode == ArgbGen2ChassisLightingMode.SYSTEM_VITALS)?.Count > 0)
            {
                SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(nameof(LightingFeatureControlViewModel), ReceiveMsg_PerformanceMonitor);
            }
            else
            {
                SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(nameof(LightingFeatureControlViewModel));
            }
        }

        /// <summary>
        /// A missing or already-elapsed timer is replaced by a new 5-second one-shot. A running
        /// timer is stopped and started again, which pushes the deadline back, so rotate events 2 s
        /// apart replay the preview 5 s after the last one.
        /// </summary>
        private void CreateRotateTimer()
        {
            if (_rotateTimer == null || _rotateTimer.Enabled == false)
            {
                _rotateTimer = new Timer();
                _rotateTimer.Interval = 5000;
                _rotateTimer.AutoReset = false;
                _rotateTimer.Elapsed += RotateTimer_Elapsed;
                _rotateTimer.Start();
            }
            else
            {
                _rotateTimer.Stop();
                _rotateTimer.Start();
            }
        }

        /// <summary>
        /// Elapsed fires off the UI thread, so the replay is marshalled to the dispatcher. It only
        /// runs in custom mode with preview data present, which restores the preview that
        /// ReceivedRotateEvent replaced with a red marker.
        /// </summary>
        private void RotateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(_currentCustomLightingData != null && (!IsEasyMode))
                {
                    ReceivedLightingPreviewData(_currentCustomLightingData);
                }
            }));
        }

        /// <summary>
        /// Subscribed only for SetRotate events. It turns off all previews, starts or extends the
        /// rotate timer, and paints one LED pure red on the device with the matching ID. LCS_Cap
        /// devices use LED index 15, so they need at least 16 LEDs; other devices use index 0.
        /// </summary>
        private void ReceivedRotateEvent(SnowballDeviceConfigData data)
        {
            LightingDevicesCollection?.ToList().ForEach(x =>
            {
                x.SetPreviewLightingOff();
            });

            CreateRotateTimer();

            var device = LightingDevicesCollection.FirstOrDefault(i => i.DeviceID == data.DeviceID);

            if (device != null)
            {
                Application.Current.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    if (device.DeviceType == LightingDeviceType.LCS_Cap)
                    {
                        device.LEDCollection[15].LEDColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255,0,0));
                    }
                    else
                    {
                        device.LEDCollection[0].LEDColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
                    }
                }));
            }
        }

        /// <summary>
        /// Selection changes are ignored in easy mode. Otherwise the clicked ID becomes _selectedId
        /// and only the device with that ID is marked selected.
        /// </summary>
        private void ReceivedClickedDevice(int deviceId)
        {
            if (IsEasyMode)
            {
                return;
            }
            _selectedId = deviceId;
            foreach (var device in LightingDevicesCollection)
            {
                device.IsSelected = (!IsEasyMode && device.DeviceID == deviceId);
            }
        }

        /// <summary>
        /// Closes the dot menu of every device in both lists, except a menu the mouse is currently
        /// over.
        /// </summary>
        public void CloseAllDotMenu()
        {
            if (LightingDevicesCollection != null)
            {
                foreach (var device in LightingDevicesCollection)
                {
                    if (device.DotMenuDataContext.IsMouseIn == false)
                        device.DotMenuDataContext.DotMenuOpen = false;
                }
            }

            if (PortDevicesCollection != null)
            {
                foreach (var device in PortDevicesCollection)
                {
                    if (device.DotMenuDataContext.IsMouseIn == false)
                        device.DotMenuDataContext.DotMenuOpen = false;
                }
            }
        }

        /// <summary>
        /// Passes through the IsEasyMode setter so the button height is recalculated.
        /// </summary>
        private void ReceivedIfIsEasyMode(bool isEasyMode)
        {
            IsEasyMode = isEasyMode;
        }

        /// <summary>
        /// Devices can be selected and show dot buttons only in custom mode. In easy mode the
        /// lighting-effects panel is shown whatever SettingMode is. For example, custom mode with
        /// DeviceSetup gives LightingEffectVisible false, DeviceSetupVisible true and
        /// ColorPickerHeight 0.
        /// </summary>
        private void UpdateDeviceConfigUIStatus()
        {
            foreach (var device in LightingDevicesCollection)
            {
                device.CanBeSelected = !(IsEasyMode);
                device.IsSelected = (!IsEasyMode && device.DeviceID == _selectedId);
                device.ShowDotButton = !(IsEasyMode);
            }

            LightingEffectVisible = (IsEasyMode) || (SettingMode == DeviceSettings.LightingEffects);
            DeviceSetupVisible = !(LightingEffectVisible);
            ColorPickerHeight = (LightingEffectVisible) ? 236 : 0;
        }

        /// <summary>
        /// Easy-mode preview applying one effect to every device. For animated modes it resets the
        /// shared preview sync counter, then on a worker thread stops every device's animations in
        /// one pass before starting them all in a second pass. STATIC stops every device's
        /// animations before each device's color is set. VALVARA turns every device off, and other
        /// modes change nothing.
        /// </summary>
        private void LightingPreview(SnowballLightingData data)
        {
            switch (data.LightingMode)
            {
                case ArgbGen2ChassisLightingMode.COLOR_CYCLE:        //Color Cycle
                case ArgbGen2ChassisLightingMode.MonoLight:          //Mono Light
                case ArgbGen2ChassisLightingMode.Multi:              //Multi - Color
                case ArgbGen2ChassisLightingMode.RandomLight:        //Random Light(Disco)
                case ArgbGen2ChassisLightingMode.Meteor:             //Meteor(PR_57534)
                case ArgbGen2ChassisLightingMode.DuoLight:           //Duo Light
                case ArgbGen2ChassisLightingMode.StreamingLight:     //Streaming Light
                case ArgbGen2ChassisLightingMode.SYSTEM_VITALS: //Performance-Based Color
                    LightingDeviceDataContext.ResetPreviewSyncCounter();
                    Task.Run(() =>
                    {
                        LightingDevicesCollection?.ToList().ForEach(x =>
                        {
                            x.StopAnimation();
                            x.StopAllCustomAnimations();
                        });
                        LightingDevicesCollection?.ToList().ForEach(x =>
                        {
                            x.StartAnimation(data);
                        });
                    });
                    break;
                case ArgbGen2ChassisLightingMode.STATIC:              //Color
                    Task.Run(() =>
                    {
                        LightingDevicesCollection?.ToList().ForEach(x =>
                        {
                            LightingDevicesCollection?.ToList().ForEach(e =>
                            {
                                e.StopAnimation();
                                e.StopAllCustomAnimations();
                            });
                            x.SetPreviewStaticColor(data.Color);
                        });
                    });
                    break;
                case ArgbGen2ChassisLightingMode.VALVARA:
                    Task.Run(() =>
                    {
                        LightingDevicesCollection?.ToList().ForEach(x =>
                        {
                            x.SetPreviewLightingOff();
                        });
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the collection with a new instance so the property setter sees a new value,
        /// copies the devices in order and selects the first one. deviceList must be non-null and
        /// non-empty, because indexing [0] on an empty collection throws.
        /// </summary>
        private void GetLightingDevicesCollection(List<LightingDeviceDataContext> deviceList)
        {
            LightingDevicesCollection?.Clear();
            LightingDevicesCollection = null;
            LightingDevicesCollection = new ObservableCollection<LightingDeviceDataContext>();
            foreach (var device in deviceList)
            {
                LightingDevicesCollection.Add(device);
            }
            _selectedId = LightingDevicesCollection[0].DeviceID;
        }

        /// <summary>
        /// Builds the setup-view list for one port. Gen2Argb keeps every type except Legacy_Fan,
        /// and LegacyArgb keeps only Legacy_Fan. Each kept device is copied into a new
        /// LightingDeviceDataContext created with isDeviceSetup: true, so the setup list does not
        /// share instances with LightingDevicesCollection.
        /// </summary>
        private void GetPortDeviceCollection(int selectedPort)
        {
            //Clear devices collection
            PortDevicesCollection.Clear();
            PortDevicesCollection = null;
            // A new instance is assigned so the PortDevicesCollection setter raises a change for
            // the rebuilt list.
            PortDevicesCollection = new ObservableCollection<LightingDeviceDataContext>();

            foreach (var device in LightingDevicesCollection.Where(i => ((ArgbType == ArgbType.Gen2Argb) ? (i.DeviceType != LightingDeviceType.Legacy_Fan) : (i.DeviceType == LightingDeviceType.Legacy_Fan))).ToList())
            {
                if (device.PortNumber == selectedPort)
                {
                    LightingDeviceDataContext deviceData = new LightingDeviceDataContext(device.PortNumber, device.DeviceID, device.LEDNumber, device.Rotate, device.DeviceType, isDeviceSetup: true);
                    PortDevicesCollection.Add(deviceData);
                }
            }

            // In legacy mode the install button appears only when the port has no Legacy_Fan
            // device; for example, an empty port 3 shows it. The manual LED form is always hidden
            // after a rebuild.
            if (ArgbType == ArgbType.LegacyArgb)
            {
                InstallLegacyDeviceButtonVisible = PortDevicesCollection.Count == 0;
                LegacyDeviceSettingVisible = false;
            }
            else
            {
                InstallLegacyDeviceButtonVisible = false;
                LegacyDeviceSettingVisible = false;
            }
        }

        /// <summary>
        /// obj must be a DeviceSettings name, because Enum.Parse throws on anything else. Lighting
        /// effects restores the picker and button heights and publishes EnableDevices. Device setup
        /// hides both and rebuilds the port list for the current port.
        /// </summary>
        private void SettingsButtonClick(string obj)
        {
            SettingMode = (DeviceSettings)Enum.Parse(typeof(DeviceSettings), obj);

            switch (SettingMode)
            {
                case DeviceSettings.LightingEffects:
                    LightingEffectVisible = true;
                    DeviceSetupVisible = !(LightingEffectVisible);
                    // Closes dot menus and turns previews off, keeping this page's event
                    // subscriptions.
                    CloseAllDotMenu();
                    LightingDevicesCollection?.ToList().ForEach(x =>
                    {
                        x.SetPreviewLightingOff();
                    });
                    ColorPickerHeight = 236;
                    // Matches the rule in the IsEasyMode setter now that SettingMode is no longer
                    // DeviceSetup.
                    CommonButtonHeight = IsEasyMode ? 0 : 72;
                    // ReceivedRotateEvent in this class does not react to this event, because its
                    // subscription filter accepts only SetRotate.
                    SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.EnableDevices });
                    break;
                case DeviceSettings.DeviceSetup:
                    LightingEffectVisible = false;
                    DeviceSetupVisible = !(LightingEffectVisible);
                    ColorPickerHeight = 0;
                    CommonButtonHeight = 0;
                    GetPortDeviceCollection(_selectedPort);
                    CloseAllDotMenu();
                    LightingDevicesCollection?.ToList().ForEach(x =>
                    {
                        x.SetPreviewLightingOff();
                    });
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the setup list for the clicked port. Clearing the LED text goes through its
        /// setter, which disables Done.
        /// </summary>
        private void LightingPortClick(string obj)
        {
            _selectedPort = Convert.ToInt32(obj);
            GetPortDeviceCollection(_selectedPort);
            LegacyDeviceLedNumber = "";
        }

        /// <summary>
        /// Switching ARGB type changes the device filter, so the list for the current port is
        /// rebuilt and the LED entry is cleared.
        /// </summary>
        private void ArgbTypeClick(string obj)
        {
            ArgbType = (ArgbType)Enum.Parse(typeof(ArgbType), obj);
            GetPortDeviceCollection(_selectedPort);
            LegacyDeviceLedNumber = "";
        }

        /// <summary>
        /// Swaps the install button for the manual LED form; Done stays disabled until a positive
        /// LED count is typed.
        /// </summary>
        private void LegacyAddManuallyClick()
        {
            LegacyDeviceSettingVisible = true;
            InstallLegacyDeviceButtonVisible = false;
        }

        /// <summary>
        /// The scan button stays disabled after publishing until OnNavigatedTo sets
        /// ScanDeviceEnable back to true.
        /// </summary>
        private void RescanGen2Device()
        {
            ScanDeviceEnable = false;
            SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.ScanDevice, PortNumber = _selectedPort });
        }

        private void LegacyDeviceSettingDone()
        {
            // The device ID is set to the port number. For example, port 4 with text "30"
            // publishes PortNumber 4, DeviceID 4 and LEDNumber 30.
            SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.AddLegacyDevice, PortNumber = _selectedPort, DeviceID = _selectedPort, LEDNumber = Convert.ToInt32(LegacyDeviceLedNumber) });
            LegacyDeviceSettingVisible = false;
            InstallLegacyDeviceButtonVisible = false;
        }

        /// <summary>
        /// Only publishes ApplyToAll on the config channel; no local state changes.
        /// </summary>
        private void ApplyToAll(string obj)
        {
            SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.ApplyToAll });
        }

        /// <summary>
        /// Publishes the reset, then shows defaults in the picker. Arcane data is switched to
        /// MonoLight at Fast speed; otherwise the data keeps whatever the SnowballLightingData
        /// constructor set.
        /// </summary>
        private void ResetToDefault(string obj)
        {
            SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.ResetToDefault });
            SnowballLightingData data = new SnowballLightingData(IsArcane);

            if(IsArcane)
            {
                data.LightingMode = ArgbGen2ChassisLightingMode.MonoLight;
                data.Speed = LedRunSpeed.Fast;
            }
            NavigateToColorPicker(data);
        }

        /// <summary>
        /// Easy mode uses the single-effect picker and custom mode the per-device picker. The data,
        /// IsArcane and the module name travel as navigation parameters. No navigation happens when
        /// _regionManager is null.
        /// </summary>
        protected virtual void NavigateToColorPicker(SnowballLightingData data)
        {
            var picker = IsEasyMode ? "SnowballColorPickerControl" : "SnowballCustomColorPicker";
            _regionManager?.RequestNavigate("SnowballFeatureColorPickerRegion", picker, new NavigationParameters
            { { "LightingData", data }, { "IsArcane", IsArcane }, { "ModuleName", "Snowball" } });
        }

        /// <summary>
        /// Returning true lets Prism reuse this same instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Turns previews off and removes all five subscriptions, including the easy-mode one added
        /// in the constructor, so no events reach this page until it is navigated to again.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            CloseAllDotMenu();

            LightingDevicesCollection?.ToList().ForEach(x =>
            {
                x.SetPreviewLightingOff();
            });

            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballLightingData>.Instance, ReceivedLightingData);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance, ReceivedLightingPreviewData);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance, ReceivedRotateEvent);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<int>.Instance, ReceivedClickedDevice);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<bool>.Instance, ReceivedIfIsEasyMode);
        }

        /// <summary>
        /// Calls OnNavigatedFrom first so repeated navigation never leaves duplicate subscriptions.
        /// Lighting data is accepted only from the Presentation broadcaster, and config events only
        /// for SetRotate.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            OnNavigatedFrom(navigationContext);

            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<SnowballLightingData>.Instance, ReceivedLightingData,
                                           ThreadOption.PublisherThread, false, parameter => parameter.Broadcaster == Broadcaster.Presentation);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance, ReceivedLightingPreviewData);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance, ReceivedRotateEvent,
                                           ThreadOption.PublisherThread, false, parameter => parameter.SnowballEvent == SnowballEvent.SetRotate);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<int>.Instance, ReceivedClickedDevice);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<bool>.Instance, ReceivedIfIsEasyMode);

            // Parameters are read with as, so a missing key gives null. DeviceConfig must still be
            // a non-empty list for GetLightingDevicesCollection.
            var devices = navigationContext.Parameters["DeviceConfig"] as List<LightingDeviceDataContext>;
            var lightingData = navigationContext.Parameters["LightingData"] as SnowballLightingData;
            var isEasyMode = navigationContext.Parameters["IsEasyMode"] as bool?;

            // The device list and _selectedId must be set before the data handlers below run,
            // because both iterate LightingDevicesCollection and ReceivedLightingPreviewData
            // indexes by _selectedId.
            GetLightingDevicesCollection(devices);
            GetPortDeviceCollection(_selectedPort);

            // A missing or non-bool IsEasyMode parameter falls back to easy mode.
            IsEasyMode = isEasyMode ?? true;

            if (IsEasyMode)
            {
                ReceivedLightingData(lightingData);
            }
            else
            {
                // This dictionary must contain the first device's ID, because
                // GetLightingDevicesCollection just made it _selectedId.
                var customLightingData = navigationContext.Parameters["CustomLightingData"] as Dictionary<int, SnowballLightingData>;
                ReceivedLightingPreviewData(customLightingData);
            }

            // Re-enables the scan button after a rescan triggered by RescanGen2Device.
            ScanDeviceEnable = true;
        }

        /// <summary>
        /// obj must be a PerseusRevMsg, because the direct cast throws otherwise. FuncType picks
        /// GPU or CPU, the JSON payload is deserialized on the dispatcher thread and copied into
        /// the matching static snapshot, and the result is published as a one-entry dictionary. Any
        /// other FuncType publishes an empty dictionary.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;
            var perfData = new Dictionary<PerformanceMonitorRegisterType, PerformanceMonitorData_Simple>();

            if (message.FuncType == (uint)PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var receivePerfData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, receivePerfData);
                    perfData.Add(PerformanceMonitorRegisterType.GPU_SIMPLE, _gpu_Perf_Data);
                });
            }
            else if (message.FuncType == (uint)PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                // Dispatcher.Invoke waits for the copy to finish, so the CPU snapshot is up to
                // date when it is added after the call.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var receivePerfData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, receivePerfData);
                });
                perfData.Add(PerformanceMonitorRegisterType.CPU_SIMPLE, _cpu_Perf_Data);
            }

            SnowballLightingDataEvent<Dictionary<PerformanceMonitorRegisterType, PerformanceMonitorData_Simple>>.Instance.Publish(perfData);
        }
    }
}
