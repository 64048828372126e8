/*
 * Runs the chassis lighting page for Snowball devices. It switches between Chassis and Memory
 * lighting, fills the child regions for each, and passes lighting data between the child controls
 * (through events) and the model. In easy mode it keeps one SnowballLightingData per preset mode
 * in _lightingDataDictionary. In custom mode it keeps one entry per device ID in
 * _customlightingDataDictionary and edits the entry for _selectedId. OnNavigatedTo loads state
 * from the model, subscribes the handlers and navigates the regions. OnNavigatedFrom clears the
 * regions and unsubscribes, so many handlers rebuild the page by queueing that pair on the UI
 * dispatcher. When no device is found, a one-shot timer asks the model to rescan.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using ModuleProperty = IXVEVO.Omen.ArticunoLightingModule.Properties.Resources;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class SnowballLightingControlViewModel : BindableBase, INavigationAware, IActiveAware
    {
        /// <summary>
        /// Decides which child regions RequestNavigateToChildRegion fills. Only TypeMenuClick
        /// changes it, so a rebuild through OnNavigatedFrom/OnNavigatedTo keeps the last chosen
        /// type.
        /// </summary>
        protected LightingType _lightingType = LightingType.Chassis;
        protected IArticunoLightingControlModel _model;
        protected IRegionManager _regionManager;
        private Visibility _memoryControlVisibility = Visibility.Collapsed;
        private Visibility _loaderVisibility = Visibility.Collapsed;
        /// <summary>
        /// Device ID whose custom-mode entry is being edited. RequestNavigateToChildRegion resets
        /// it to the first scanned device each time devices are present, and ReceivedDeviceId
        /// changes it in custom mode.
        /// </summary>
        protected int _selectedId;
        /// <summary>
        /// Assigning this field directly skips the IsEasyMode broadcast that the CurrentMode setter
        /// does. The easy-mode handlers index _lightingDataDictionary with it.
        /// </summary>
        protected ArgbGen2ChassisLightingMode _currentMode;
        protected Timer _scanDeviceTimer;
        /// <summary>
        /// Counts scheduled rescans so that RunScanDeviceTimer stops after a limit. It is reset to
        /// 0 once devices are found.
        /// </summary>
        protected int _rescanCount;
        /// <summary>
        /// Set by ReceiveMemoryLightingChangedData just before it assigns BrightnessLevel, so that
        /// the setter does not publish the incoming value back out. The setter clears it again.
        /// </summary>
        private bool _isUpdating = false;

        /// <summary>
        /// Every assignment publishes the model's current easy-mode flag. PresetChanged therefore
        /// calls SetEasyMode before setting this, so the published flag matches the new mode.
        /// </summary>
        protected ArgbGen2ChassisLightingMode CurrentMode
        {
            get => _currentMode;
            set
            {
                _currentMode = value;
                SnowballLightingDataEvent<bool>.Instance.Publish(IsEasyMode);
            }
        }

        /// <summary>
        /// Holds one entry per preset mode. MUSIC, the two system-vitals modes, OFF and CUSTOM are
        /// built with false, and the rest with IsArcane. Indexing with a mode outside these eleven
        /// keys throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<ArgbGen2ChassisLightingMode, SnowballLightingData> _lightingDataDictionary;
        /// <summary>
        /// Holds custom-mode data keyed by device ID. OnNavigatedTo replaces it from the model on
        /// every navigation, and some device events replace it as well.
        /// </summary>
        protected Dictionary<int, SnowballLightingData> _customlightingDataDictionary;

        public string ModeLabel => Resources.Text_Mode;

        protected LightingTypeButtonViewModel _lightingTypeDataContext;

        public LightingTypeButtonViewModel LightingTypeDataContext
        {
            get => _lightingTypeDataContext;
            set => SetProperty(ref _lightingTypeDataContext, value);
        }

        private Visibility _snowballLightingVisibility;
        public Visibility SnowballLightingVisibility
        {
            get => _snowballLightingVisibility;
            set
            {
                SetProperty(ref _snowballLightingVisibility, value);
            }
        }

        public Visibility MemoryControlVisibility
        {
            get => _memoryControlVisibility;
            set
            {
                SetProperty(ref _memoryControlVisibility, value);
            }
        }

        public Visibility LoaderVisibility
        {
            get => _loaderVisibility;
            set
            {
                SetProperty(ref _loaderVisibility, value);
            }
        }


        private bool _modeButtonVisible;

        public bool ModeButtonVisible
        {
            get => _modeButtonVisible;
            set => SetProperty(ref _modeButtonVisible, value);
        }

        private ObservableCollection<IMenuItem> _modeMenuCollection;

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                return _modeMenuCollection;
            }
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        private DelegateCommand<string> _modeMenuClickCommand;

        public DelegateCommand<string> ModeMenuClickCommand
        {
            get
            {
                // The command is created on first read. The constructor reads it through
                // GetModeMenuCollection, so the menu items all share this one instance.
                return _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));
            }
        }

        private DelegateCommand<object> _confirmDialogButtonClickCommand;

        public DelegateCommand<object> ConfirmDialogButtonClickCommand
        {
            get
            {
                return _confirmDialogButtonClickCommand ?? (_confirmDialogButtonClickCommand = new DelegateCommand<object>(ConfirmDialogButtonClick));
            }
        }

        /// <summary>
        /// This bool is to control toggle brightness slider.
        /// let off mode disable brightness slider.
        /// </summary>
        private bool _brightnessChangeEnable;

        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set => SetProperty(ref _brightnessChangeEnable, value);
        }

        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.Max;

        /// <summary>
        /// Publishes a Memory-broadcast change on every assignment unless _isUpdating is set. This
        /// happens even when SetProperty finds the value unchanged. Example: a slider move
        /// publishes; a value pushed in by ReceiveMemoryLightingChangedData does not.
        /// </summary>
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                SetProperty(ref _brightnessLevel, value);
                if (!_isUpdating)
                {
                    ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData() { BrightnessLevel = value, Broadcaster = Broadcaster.Memory });
                }
                _isUpdating = false;
            }
        }

        private bool _isActive;
        /// <summary>
        /// IsActiveChanged fires only when the value actually changes, so OnActiveChanged
        /// subscribes or unsubscribes the profile handler once per transition.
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

        public event EventHandler IsActiveChanged;

        public ConfirmDialogControlViewModel ConfirmDialogVM { get; set; }

        private OmenLightStudioDataContext _lightStudioDataContext;

        public virtual bool IsArcane => SnowballLightingHelper.IsArcane;

        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        /// <summary>
        /// No-op callback that is handed to the light studio data context.
        /// </summary>
        protected void BasicLightingCallback()
        {
        }

        protected bool? _isEasyMode;
        /// <summary>
        /// Each read asks the model again and stores the answer in _isEasyMode. Methods that read
        /// it several times make several model calls.
        /// </summary>
        public bool IsEasyMode => (bool)(_isEasyMode = _model.IsEasyMode());

        /// <summary>
        /// CreateModel runs first so that _model exists before anything reads IsEasyMode.
        /// GetModeMenuCollection relies on ModeMenuClickCommand being creatable at this point.
        /// Virtual calls made here run a subclass's overrides before that subclass's own
        /// constructor body.
        /// </summary>
        public SnowballLightingControlViewModel(IRegionManager regionManager)
        {
            CreateModel();
            InitLightingData();
            _regionManager = regionManager;
            LightingTypeDataContext = new LightingTypeButtonViewModel(TypeMenuClick, true);
            ModeMenuCollection = GetModeMenuCollection();
            IsActiveChanged += OnActiveChanged;
            ConfirmDialogVM = InitConfirmDialogVM();
            CreateLightStudioDataContext();
        }

        /// <summary>
        /// Virtual so that a subclass can supply a different model implementation.
        /// </summary>
        protected virtual void CreateModel()
        {
            _model = new ArticunoLightingControlModel();
        }

        /// <summary>
        /// Builds the fixed easy-mode table. Its entries are overwritten field by field later,
        /// never removed.
        /// </summary>
        private void InitLightingData()
        {
            _lightingDataDictionary = new Dictionary<ArgbGen2ChassisLightingMode, SnowballLightingData>()
            {
                { ArgbGen2ChassisLightingMode.BREATHING,new SnowballLightingData(IsArcane) },
                { ArgbGen2ChassisLightingMode.STATIC,new SnowballLightingData(IsArcane)  },
                { ArgbGen2ChassisLightingMode.SPIRAL,new SnowballLightingData(IsArcane)  },
                { ArgbGen2ChassisLightingMode.Radar,new SnowballLightingData(IsArcane)  },
                { ArgbGen2ChassisLightingMode.MUSIC,new SnowballLightingData(false)  },
                { ArgbGen2ChassisLightingMode.Sparks,new SnowballLightingData(IsArcane)  },
                { ArgbGen2ChassisLightingMode.Radiate,new SnowballLightingData(IsArcane)  },
                { ArgbGen2ChassisLightingMode.SYSTEM_VITALS,new SnowballLightingData(false)  },
                { ArgbGen2ChassisLightingMode.SystemVitalsImpact,new SnowballLightingData(false)  },
                { ArgbGen2ChassisLightingMode.OFF,new SnowballLightingData(false)  },
                { ArgbGen2ChassisLightingMode.CUSTOM,new SnowballLightingData(false)  }
            };
        }

        /// <summary>
        /// Virtual so that a subclass can build its own light studio context. The constructor calls
        /// it last.
        /// </summary>
        protected virtual void CreateLightStudioDataContext()
        {
            LightStudioDataContext = new OmenLightStudioDataContext("Snowball", BasicLightingCallback);
        }

        #region Load light studio data

        /// <summary>
        /// Builds three radio-style items (Static, Animation, Off) in one group, with Static
        /// checked. MenuData holds the LightingMode name, which ModeMenuClick parses and
        /// ReceiveMemoryLightingChangedData matches. FindResource throws if an icon key is missing,
        /// while the style lookup with as yields null.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            string groupName = "SnowballLightingModeMenu";
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_Static1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_static_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_static_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Static1,
                    MenuAutomationId = "LightingStaticButton"
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Animation1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_animation_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_animation_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Animation1,
                    MenuAutomationId = "LightingAnimationButton"
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Off2,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_off_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_off_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Off2,
                    MenuAutomationId = "LightingOffButton"
                }
            };
        }

        #endregion Load light studio data

        #region Menu Click Callback B

        private void ModeMenuClick(string obj)
        {
            // Enum.Parse throws ArgumentException for a name that is not a LightingMode. It only
            // receives the three MenuData strings built above.
            var mode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);
            // The Off mode disables the brightness slider.
            BrightnessChangeEnable = (mode != LightingMode.Off);
            LightingChangedData data = new LightingChangedData() { LightingMode = mode, Broadcaster = Broadcaster.Memory };
            // Tagged with the Memory broadcaster. This view model's own handler for this event
            // only accepts LightingFeature broadcasts, so the change does not loop back here.
            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(data);
        }

        #endregion Menu Click Callback E

        #region subscribe B

        /// <summary>
        /// Any preset other than CUSTOM switches the model to easy mode. In easy mode, the stored
        /// entry for the mode is stamped with that mode, marked to reset the preview, published and
        /// saved. In custom mode, the per-device dictionary is reloaded if it is empty. If
        /// _selectedId has no entry, nothing is published or saved.
        /// </summary>
        protected void PresetChanged(ArgbGen2ChassisLightingMode mode)
        {
            _model.SetEasyMode(mode != ArgbGen2ChassisLightingMode.CUSTOM);
            CurrentMode = mode;
            if (IsEasyMode)
            {
                _lightingDataDictionary[mode].LightingMode = mode;
                // Set to true so the preview restarts for a newly chosen preset.
                // ReceivedLightingData sets it back to false for edits within the same mode.
                _lightingDataDictionary[mode].ResetLightingPreview = true;
                SnowballLightingDataEvent<SnowballLightingData>.Instance.Publish(_lightingDataDictionary[mode]);
                _model.SetSnowballLighting(_lightingDataDictionary[mode]);
            }
            else
            {
                if (_customlightingDataDictionary.Count == 0)
                {
                    this.LogInfo("_customlightingDataDictionary is empty");
                    _customlightingDataDictionary = _model.GetSnowballCustomLighting(false);
                }

                if (_customlightingDataDictionary.ContainsKey(_selectedId))
                {
                    this.LogInfo($"_customlightingDataDictionary ContainsKey {_selectedId}");
                    // Clears the color-picker flag before broadcasting, so receivers do not treat
                    // a preset switch as a color-picker edit.
                    _customlightingDataDictionary[_selectedId].IsColorPickerData = false;
                    SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance.Publish(_customlightingDataDictionary);
                    _model.SetSnowballCustomLighting(_customlightingDataDictionary, true);
                }
            }
        }

        /// <summary>
        /// Receives only LightingFeature broadcasts because of the subscription filter. In easy
        /// mode, the fields relevant to the incoming data's mode are copied into the entry for
        /// _currentMode, not into the entry for data.LightingMode. The entry is then published and
        /// saved even for the modes that copy nothing.
        /// </summary>
        protected void ReceivedLightingData(SnowballLightingData data)
        {
            if (IsEasyMode)
            {
                switch (data.LightingMode)
                {
                    case ArgbGen2ChassisLightingMode.BREATHING:
                    case ArgbGen2ChassisLightingMode.SPIRAL:
                    case ArgbGen2ChassisLightingMode.STATIC:
                    case ArgbGen2ChassisLightingMode.Radar:
                    case ArgbGen2ChassisLightingMode.Sparks:
                    case ArgbGen2ChassisLightingMode.Radiate:
                        //update theme speed brightness to platform
                        _lightingDataDictionary[_currentMode].Theme = data.Theme;
                        _lightingDataDictionary[_currentMode].SchemeTheme = data.SchemeTheme;
                        _lightingDataDictionary[_currentMode].Brightness = data.Brightness;
                        _lightingDataDictionary[_currentMode].Speed = data.Speed;
                        _lightingDataDictionary[_currentMode].ResetLightingPreview = false;
                        break;

                    case ArgbGen2ChassisLightingMode.MUSIC:
                        //update color
                        _lightingDataDictionary[_currentMode].AudioPulse = data.AudioPulse;
                        _lightingDataDictionary[_currentMode].Color = data.Color;
                        _lightingDataDictionary[_currentMode].ResetLightingPreview = false;
                        break;

                    case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                        _lightingDataDictionary[_currentMode].SystemVitals = data.SystemVitals;
                        _lightingDataDictionary[_currentMode].SystemVitalsPreset = data.SystemVitalsPreset;
                        _lightingDataDictionary[_currentMode].ResetLightingPreview = false;
                        break;

                    case ArgbGen2ChassisLightingMode.OFF:
                        _lightingDataDictionary[_currentMode].Color = data.Color;
                        _lightingDataDictionary[_currentMode].Brightness = data.Brightness;
                        _lightingDataDictionary[_currentMode].ResetLightingPreview = false;
                        break;

                    case ArgbGen2ChassisLightingMode.SystemVitalsImpact:
                        break;

                    case ArgbGen2ChassisLightingMode.CUSTOM:
                        break;

                    default:
                        break;
                }

                SnowballLightingDataEvent<SnowballLightingData>.Instance.Publish(_lightingDataDictionary[_currentMode]);
                _model.SetSnowballLighting(_lightingDataDictionary[_currentMode]);
            }
            else
            {
                // In custom mode the incoming object is cloned, so the stored entry is not the
                // sender's instance. The color-picker flag is copied onto the clone explicitly.
                SnowballLightingData dataCopy = data.Clone() as SnowballLightingData;
                dataCopy.IsColorPickerData = data.IsColorPickerData;

                // Adds or replaces the entry for the selected device. Devices other than the
                // selected one keep their data.
                _customlightingDataDictionary[_selectedId] = dataCopy;
                _model.SetSnowballCustomLighting(_customlightingDataDictionary, true);
                SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance.Publish(_customlightingDataDictionary);
                // The flag stays set only for this one save and publish. It is cleared afterwards
                // so that later republishes of the dictionary do not carry it.
                _customlightingDataDictionary[_selectedId].IsColorPickerData = false;
            }
        }

        /// <summary>
        /// Accepts only LightingFeature broadcasts with UpdateUIConfiguration false. It mirrors the
        /// brightness and mode into the UI without republishing. First throws
        /// InvalidOperationException if no menu item's MenuData equals the mode's name.
        /// </summary>
        private void ReceiveMemoryLightingChangedData(LightingChangedData obj)
        {
            // Must be set before the assignment below, because the BrightnessLevel setter reads it
            // and then clears it.
            _isUpdating = true;
            BrightnessLevel = obj.BrightnessLevel;
            foreach (var menu in ModeMenuCollection)
            {
                menu.MenuChecked = false;
            }
            ModeMenuCollection.First(menu => menu.MenuData == obj.LightingMode.ToString()).MenuChecked = true;
            BrightnessChangeEnable = (obj.LightingMode != LightingMode.Off);
        }

        /// <summary>
        /// Ignored in easy mode. In custom mode it switches the edited device and publishes that
        /// device's stored data. The dictionary indexer throws if the ID has no entry.
        /// </summary>
        protected void ReceivedDeviceId(int deviceId)
        {
            if (IsEasyMode)
            {
                return;
            }
            _selectedId = deviceId;

            SnowballLightingDataEvent<SnowballLightingData>.Instance.Publish(_customlightingDataDictionary[_selectedId]);
        }

        /// <summary>
        /// Dispatches device configuration requests to the model. Several branches rebuild the page
        /// afterwards.
        /// </summary>
        protected void ReceivedDeviceConfigData(SnowballDeviceConfigData data)
        {
            switch (data.SnowballEvent)
            {
                case SnowballEvent.IdentifyDevice:
                    _model.IdentifyDevice(data.DeviceID);
                    break;

                case SnowballEvent.SetRotate:
                    _model.SetRotate(data);
                    break;

                case SnowballEvent.SetDeviceType:
                    _model.SetDeviceType(data);
                    // BeginInvoke queues the rebuild on the UI thread to run after this handler
                    // returns. OnNavigatedFrom then OnNavigatedTo unsubscribes, reloads model data
                    // and navigates the regions again.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnNavigatedFrom(null);
                        OnNavigatedTo(null);
                    }));
                    break;

                case SnowballEvent.UpdateCustomModeConfig:
                    // Reloads custom data from the model with true (OnNavigatedTo passes false),
                    // then publishes it and writes it back.
                    _customlightingDataDictionary = _model.GetSnowballCustomLighting(true);
                    SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance.Publish(_customlightingDataDictionary);
                    _model.SetSnowballCustomLighting(_customlightingDataDictionary, true);
                    break;

                case SnowballEvent.SyncCustomModeConfigToDevices:
                    // Copies the selected device's settings to every device. Each key gets its own
                    // clone, so no two entries share an object. The keys are snapshotted with
                    // ToList so the loop enumerates a separate list while the dictionary is
                    // written.
                    SnowballLightingData copy = _customlightingDataDictionary[_selectedId].Clone() as SnowballLightingData;

                    foreach (var key in _customlightingDataDictionary.Keys.ToList())
                    {
                        _customlightingDataDictionary[key] = copy.Clone() as SnowballLightingData;
                    }
                    SnowballLightingDataEvent<Dictionary<int, SnowballLightingData>>.Instance.Publish(_customlightingDataDictionary);
                    _model.SetSnowballCustomLighting(_customlightingDataDictionary, true);
                    break;

                case SnowballEvent.RestoreCustomModeDefaultConfig:
                    // Queues only OnNavigatedTo, which reloads both easy and custom data from the
                    // model and renavigates.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnNavigatedTo(null);
                    }));
                    break;

                case SnowballEvent.ScanDevice:
                    // The model's custom lighting data is reset before the port scan.
                    _model.ResetCustomLightingData();
                    _model.ScanLightingDevice(data.PortNumber);
                    break;

                case SnowballEvent.DeleteLegacyDevice:
                    _model.ResetCustomLightingData();
                    _model.DeleteLightingDevice(data.PortNumber);
                    break;

                case SnowballEvent.AddLegacyDevice:
                    // The reset, the add and the rebuild all run together on the UI thread, in
                    // this order.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _model.ResetCustomLightingData();
                        _model.AddLegacyDevice(data);
                        OnNavigatedFrom(null);
                        OnNavigatedTo(null);
                    }));
                    break;

                case SnowballEvent.OpenLegacyLedPortError:
                    // The rebuild is done only while this page is the active view.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (IsActive)
                        {
                            OnNavigatedFrom(null);
                            OnNavigatedTo(null);
                        }
                    }));
                    break;

                default:
                    break;
            }
        }

        #endregion subscribe E

        /// <summary>
        /// ModeButtonVisible is true only for Memory. Enum.Parse throws for a name that is not a
        /// LightingType.
        /// </summary>
        private void TypeMenuClick(string obj)
        {
            this._lightingType = (LightingType)Enum.Parse(typeof(LightingType), obj);
            ModeButtonVisible = _lightingType == LightingType.Memory;
            RequestNavigateToChildRegion(_lightingType);
        }

        /// <summary>
        /// For Chassis with no devices, it shows the loader and schedules a rescan. With devices,
        /// it hides the loader, resets the rescan count, selects the first device, clears the
        /// module region, and navigates the preset and feature regions. For Memory, it empties both
        /// Snowball regions and shows the memory control.
        /// </summary>
        protected virtual void RequestNavigateToChildRegion(LightingType lightingType)
        {
            if (lightingType == LightingType.Chassis)
            {
                MemoryControlVisibility = Visibility.Collapsed;
                SnowballLightingVisibility = Visibility.Visible;

                List < LightingDeviceDataContext > gen2DeviceList = _model.GetArgbGen2Device();
                if (gen2DeviceList.Count == 0)
                {
                    this.LogInfo("GetArgbGen2Device return empty");
                    LoaderVisibility = Visibility.Visible;
                    RunScanDeviceTimer();
                }
                else
                {
                    LoaderVisibility = Visibility.Collapsed;

                    _rescanCount = 0;
                    // Requires the custom dictionary to hold an entry for this ID, because the
                    // line that builds config indexes it in custom mode.
                    _selectedId = gen2DeviceList[0].DeviceID; //ReChange Select Id
                    _regionManager.RequestNavigate("ArticunoLightingModule", "EmptyPageControl");

                    // Example: in easy mode with STATIC current, the preset region receives
                    // STATIC. In custom mode it always receives CUSTOM.
                    var mode = IsEasyMode ? CurrentMode : ArgbGen2ChassisLightingMode.CUSTOM;
                    _regionManager.RequestNavigate("SnowballPresetRegion", "SnowballChassisLightingControl",
                        new NavigationParameters
                        {
                            { "LightingMode", mode},
                        });

                    // Both the single config and the whole custom dictionary are passed as clones,
                    // so edits made by the feature control reach these dictionaries only through
                    // events.
                    var config = IsEasyMode ? _lightingDataDictionary[_currentMode].Clone() as SnowballLightingData : _customlightingDataDictionary[_selectedId].Clone() as SnowballLightingData;
                    var customConfig = _customlightingDataDictionary.ToDictionary(entry => entry.Key, entry => entry.Value.Clone() as SnowballLightingData);

                    _regionManager.RequestNavigate("SnowballFeatureRegion", "LightingFeatureControl",
                       new NavigationParameters
                       {
                           { "DeviceConfig", gen2DeviceList },
                           { "LightingData", config },
                           { "CustomLightingData",customConfig },
                           { "IsEasyMode", IsEasyMode },
                       });
                }
            }
            else if (lightingType == LightingType.Memory)
            {
                MemoryControlVisibility = Visibility.Visible;
                SnowballLightingVisibility = Visibility.Collapsed;
                _regionManager.RequestNavigate("SnowballPresetRegion", "EmptyPageControl");
                _regionManager.RequestNavigate("SnowballFeatureRegion", "EmptyPageControl");
                _regionManager.RequestNavigate("ArticunoLightingModule", "MemoryLightingControl");
            }
        }

        /// <summary>
        /// Schedules one scan 6 seconds ahead. A call while the timer is still pending restarts the
        /// countdown instead of adding another timer. Starting from 0, calls with counts 0 through
        /// 20 proceed (21 calls), so the rescans stop after about 126 seconds of repeated empty
        /// results.
        /// </summary>
        protected void RunScanDeviceTimer()
        {
            if (_rescanCount > 20)
            {
                return;
            }
            if (_scanDeviceTimer == null || !_scanDeviceTimer.Enabled)
            {
                _scanDeviceTimer = new Timer();
                _scanDeviceTimer.Interval = 1000 * 6;
                // AutoReset false makes each timer fire only once. Without a SynchronizingObject,
                // Elapsed runs on a thread-pool thread, not the UI thread.
                _scanDeviceTimer.AutoReset = false;
                _scanDeviceTimer.Elapsed += (o, e) =>
                {
                    _model.ScanLightingDevice(0);
                };
                _scanDeviceTimer.Start();
                this.LogInfo("_scanDeviceTimer start");
            }
            else
            {
                _scanDeviceTimer.Stop();
                _scanDeviceTimer.Start();
                this.LogInfo("_scanDeviceTimer is running, start again");
            }
            _rescanCount++;
        }

        /// <summary>
        /// Builds one OFF entry per scanned device. Dictionary.Add throws ArgumentException if two
        /// devices share a DeviceID.
        /// </summary>
        private void InitCustomlightingData(List<LightingDeviceDataContext> gen2DeviceList)
        {
            _customlightingDataDictionary = new Dictionary<int, SnowballLightingData>();
            foreach (var dataContext in gen2DeviceList)
            {
                _customlightingDataDictionary.Add(dataContext.DeviceID, new SnowballLightingData(false)
                {
                    LightingMode = ArgbGen2ChassisLightingMode.OFF,
                });
            }
        }

        /// <summary>
        /// Builds the firmware-update prompt. All three buttons share
        /// ConfirmDialogButtonClickCommand and are told apart by the command parameter.
        /// </summary>
        private ConfirmDialogControlViewModel InitConfirmDialogVM()
        {
            ConfirmDialogControlViewModel vm = new ConfirmDialogControlViewModel
            {
                TitleText = Resources.Text_UpdateAvailable,
                ConfirmDialogWidth = 420,
                ButtonPadding = new Thickness(0, 0, 0, 0),
                IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_info_blue.png",
                LeftButtonText = Resources.Text_Download_Capital,
                RightButtonText = Resources.Text_Dismiss_Capital,
                LeftButtonClickCommand = ConfirmDialogButtonClickCommand,
                RightButtonClickCommand = ConfirmDialogButtonClickCommand,
                CloseButtonClickCommand = ConfirmDialogButtonClickCommand,
                Layout2Button = true
            };
            ObservableCollection<MenuItem> itemSelfListCollection = new ObservableCollection<MenuItem>();
            MenuItem itemSelfs1 = new MenuItem
            {
                MenuData = ModuleProperty.Text_FwUpdateMessage,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
            };
            itemSelfListCollection.Add(itemSelfs1);
            vm.ConfirmDialogContentCollection = itemSelfListCollection;
            return vm;
        }

        /// <summary>
        /// Any button hides the dialog. Only the Left button opens the download URL, and an empty
        /// URL is logged instead. UseShellExecute makes Windows open the URL with its default
        /// handler.
        /// </summary>
        private void ConfirmDialogButtonClick(object obj)
        {
            string btnType = obj as string;
            this.LogInfo("Enter");
            ConfirmDialogVM.IsShowConfirmDialog = false;
            if (btnType == ConfirmDialogButtonType.Left.ToString())
            {
                if (!string.IsNullOrEmpty(PlatformLightingFirmwareUpdateHelper.Instance.SoftPaqUrl))
                {
                    Process.Start(new ProcessStartInfo(PlatformLightingFirmwareUpdateHelper.Instance.SoftPaqUrl) { UseShellExecute = true });
                }
                else
                {
                    this.LogWarn($"SoftPaqUrl is empty");
                }
            }
        }

        #region Event Subscribe B

        /// <summary>
        /// The profile subscription follows IsActive, so profile changes rebuild the page only
        /// while it is active.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// Profile notifications may arrive off the UI thread, so the rebuild is queued on the
        /// dispatcher.
        /// </summary>
        protected void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnNavigatedFrom(null);
                OnNavigatedTo(null);
            }));
        }

        #endregion Event Subscribe E

        #region INavigation Interface B

        /// <summary>
        /// Order matters here. The mode is set from the model's easy-mode data first. Then the
        /// handlers are subscribed and the custom dictionary is loaded. Only after that does
        /// RequestNavigateToChildRegion run, since it reads both the mode and the custom
        /// dictionary. The firmware prompt is shown last if an update is available.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var easyConfig = _model.GetSnowballLightingData("EasyMode");

            if (IsEasyMode)
            {
                CurrentMode = easyConfig.LightingMode;
                // Stores a clone under the loaded mode, so later edits to the table do not change
                // the object returned by the model.
                _lightingDataDictionary[_currentMode] = easyConfig.Clone() as SnowballLightingData;
            }
            else
            {
                CurrentMode = ArgbGen2ChassisLightingMode.CUSTOM;
            }

            EventSubscribeHelper.Subscribe(ArgbGen2ChassisLightingModeEvent.Instance, PresetChanged);
            // The filters keep out anything not broadcast by the lighting feature, which includes
            // this view model's own Memory-tagged changes.
            EventSubscribeHelper.Subscribe<SnowballLightingData>(SnowballLightingDataEvent<SnowballLightingData>.Instance, ReceivedLightingData, ThreadOption.PublisherThread,
                false, (parameter) => parameter.Broadcaster == Broadcaster.LightingFeature);
            EventSubscribeHelper.Subscribe(ArticunoLightingEvent<LightingChangedData>.Instance, ReceiveMemoryLightingChangedData, ThreadOption.PublisherThread,
                false, (parameter) => parameter.Broadcaster == Broadcaster.LightingFeature && parameter.UpdateUIConfiguration == false);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<int>.Instance, ReceivedDeviceId);
            EventSubscribeHelper.Subscribe(SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance, ReceivedDeviceConfigData);

            _customlightingDataDictionary = _model.GetSnowballCustomLighting(false);
            RequestNavigateToChildRegion(this._lightingType);

            LightStudioDataContext.UpdateVisibility();
            if (PlatformLightingFirmwareUpdateHelper.Instance.IsNewFirmwareAvailable)
            {
                ConfirmDialogVM.IsShowConfirmDialog = true;
            }
        }

        /// <summary>
        /// Always true, so navigation reuses this instance instead of creating a new view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears only the regions used by the current lighting type. It unsubscribes every handler
        /// that OnNavigatedTo subscribed and drops the cached easy-mode flag. The rebuild paths
        /// call this before OnNavigatedTo.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_lightingType == LightingType.Memory)
            {
                _regionManager.RequestNavigate("ArticunoLightingModule", string.Empty);
            }
            else
            {
                _regionManager.RequestNavigate("SnowballPresetRegion", "EmptyPageControl");
                _regionManager.RequestNavigate("SnowballFeatureRegion", "EmptyPageControl");
            }
            EventSubscribeHelper.Unsubscribe(ArgbGen2ChassisLightingModeEvent.Instance, PresetChanged);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballLightingData>.Instance, ReceivedLightingData);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<int>.Instance, ReceivedDeviceId);
            EventSubscribeHelper.Unsubscribe(SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance, ReceivedDeviceConfigData);
            EventSubscribeHelper.Unsubscribe(ArticunoLightingEvent<LightingChangedData>.Instance, ReceiveMemoryLightingChangedData);
            _isEasyMode = null;
        }

        #endregion INavigation Interface E
    }
}
