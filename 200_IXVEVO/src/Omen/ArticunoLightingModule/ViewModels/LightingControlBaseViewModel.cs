/*
 * Backs a lighting page that edits per-zone settings (mode, color, animation effect, installed
 * flag), kept as separate wake and sleep sets. OnNavigatedTo loads both sets from the model and
 * keeps cloned "applied" copies. Edits change only the working sets. Apply and Restore write the
 * working set to the model, and Discard copies the applied set back over it. _currentZone and
 * _wakeSleepMode together decide which dictionary entry every read and write touches. Zone, mode
 * and brightness changes travel over the shared ArticunoLightingEvent channel, filtered by
 * Broadcaster. After edits, EnableApplyDiscardButton compares the working and applied sets.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OrisaLightingModule.Models;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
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
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.ArticunoLightingModule.Properties;
using IXVEVO.Omen.Core.Model.Device.Models;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;
using CommonButtonActions = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.CommonButtonActions;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    /// <summary>
    /// Base for the lighting pages. The runtime class name picks _lightingType (see
    /// GetLightingType), and virtual members let subclasses replace the zone buttons, top menu,
    /// color pickers and event handling.
    /// </summary>
    public class LightingControlBaseViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Fixed in Initialize from the runtime class name. It decides whether chassis zone shapes
        /// are drawn or the connection panel and board picture are updated.
        /// </summary>
        protected LightingType _lightingType;

        /// <summary>
        /// Source of the lighting data sets and the target of Apply, Restore and direct brightness
        /// writes.
        /// </summary>
        private IArticunoLightingControlModel _model;
        /// <summary>
        /// Working, editable wake data per zone. OnNavigatedTo replaces it with the model's set, so
        /// only zones the model returns have entries.
        /// </summary>
        protected Dictionary<LightingZone, LightingZoneData> _lightingDataSet = new Dictionary<LightingZone, LightingZoneData>();
        /// <summary>
        /// Working sleep data per zone, loaded alongside the wake set.
        /// </summary>
        protected Dictionary<LightingZone, LightingZoneData> _lightingDataSet_Sleep = new Dictionary<LightingZone, LightingZoneData>();

        /// <summary>
        /// Deep clones of the wake set as last loaded or applied. Compared against _lightingDataSet
        /// to enable Apply/Discard, and copied back into it on Discard.
        /// </summary>
        protected Dictionary<LightingZone, LightingZoneData> _appliedLightingDataSet = new Dictionary<LightingZone, LightingZoneData>();
        /// <summary>
        /// Sleep counterpart of the applied wake set, cloned from _lightingDataSet_Sleep on
        /// navigation.
        /// </summary>
        protected Dictionary<LightingZone, LightingZoneData> _appliedLightingDataSet_Sleep = new Dictionary<LightingZone, LightingZoneData>();

        /// <summary>
        /// Drawn chassis zone shapes, filled once in Initialize with four fixed zones.
        /// RefreshZoneUI() and SetPreviewTask index this with every key of a data set, so any other
        /// zone key there throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<LightingZone, LightingZoneItem> _lightingZoneItems = new Dictionary<LightingZone, LightingZoneItem>();

        protected LightingBoardViewModel _lightingBoardDataContext = new LightingBoardViewModel();
        /// <summary>
        /// Zone buttons. Each MenuData is a LightingZone name, and each MenuName is a 1-based
        /// number string that SendLightingChangeData turns into a zero-based index.
        /// </summary>
        protected ObservableCollection<IMenuItem> _zoneButtomCollection;

        protected DelegateCommand<string> _zoneButtonClickCommand;
        protected LightingConnectionViewModel _lightingConnectionDataContext = null;
        protected StaticColorPickerViewModel _colorPickerVM = null;
        protected ArticunoAnimationColorPickerViewModel _aniColorPickerVM = null;
        protected CommonActionButtonViewModel _commonButtonDataContext = null;
        protected LightingMode _currentMode;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        /// <summary>
        /// Zone key used by SelectedZoneData and AppliedZoneData. Only SyncLightingZone sets it,
        /// from the chosen button's MenuData.
        /// </summary>
        protected LightingZone _currentZone;
        /// <summary>
        /// Chooses which of each paired dictionary every read and write uses. Only TopNavMenuClick
        /// changes it.
        /// </summary>
        protected WakeSleepMode _wakeSleepMode = WakeSleepMode.Wake;
        /// <summary>
        /// True hides the color controls behind a block. It is set to the inverse of the selected
        /// zone's installed flag.
        /// </summary>
        protected bool _colorPickerBlockVisible;
        private DelegateCommand<string> _topNavMenuClickCommand;

        /// <summary>
        /// Created on first read and bound to the wake/sleep tab items built in
        /// GetTopNavMenuCollection.
        /// </summary>
        public DelegateCommand<string> TopNavMenuClickCommand => _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(TopNavMenuClick));

        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private DelegateCommand<string> _modeMenuClickCommand;

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }
        /// <summary>
        /// Created on first read. Every item from GetModeMenuCollection holds this same instance.
        /// </summary>
        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        /// <summary>
        /// Only ModeMenuClick writes this: false when Off is picked, true for Static or Animation.
        /// </summary>
        private bool _brightnessChangeEnable;
        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set => SetProperty(ref _brightnessChangeEnable, value);
        }

        /// <summary>
        /// Initialize runs here, so the menus, pickers and zone shapes exist before navigation. The
        /// zone data itself is loaded later in OnNavigatedTo, so zone-dependent members must not be
        /// read before then.
        /// </summary>
        public LightingControlBaseViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator)
        {
            _model = model;
            EventAggregator = eventAggregator;
            Initialize();
        }

        protected IEventAggregator EventAggregator { get; }
        /// <summary>
        /// Created on first read. It is shared by all default zone buttons and invoked directly by
        /// SelectZoneButton.
        /// </summary>
        public DelegateCommand<string> ZoneButtonClickCommand => _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<string>(ZoneButtonClick));
        public LightingMode CurrentMode
        {
            get => _currentMode;
            set 
            {
                SetProperty(ref _currentMode, value);
                // This switch runs even when the value is unchanged, because SetProperty's result
                // is not checked. Callers reassign the same mode to push the selected zone back
                // into the shape and pickers.
                switch (CurrentMode)
                {
                    case LightingMode.Static:
                        // Static: redraw the zone, then load its stored color into the static
                        // picker.
                        RefreshZoneUI(SelectedZoneData, SelectedZoneItem);
                        ColorPickerVM.UpdateColorPickerValue(SelectedZoneData.Color);
                        break;
                    case LightingMode.Animation:
                        RefreshZoneUI(SelectedZoneData, SelectedZoneItem);
                        // Animation: reselecting the stored effect seeds EffectList from the
                        // defaults if needed, updates the picker and restarts the zone animation.
                        ColorPickerVM_AniSelectedEffectChangedEvent(SelectedZoneData.Effect);
                        break;
                    case LightingMode.Off:
                        RefreshZoneUI(SelectedZoneData, SelectedZoneItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when the current zone has no entry in the active set. Any
        /// WakeSleepMode other than Wake or Sleep falls back to the wake set.
        /// </summary>
        public virtual LightingZoneData SelectedZoneData
        {
            get
            {
                switch (_wakeSleepMode)
                {
                    case WakeSleepMode.Wake:
                        return _lightingDataSet[_currentZone];
                    case WakeSleepMode.Sleep:
                        return _lightingDataSet_Sleep[_currentZone];
                }
                return _lightingDataSet[_currentZone];
            }
        }
        /// <summary>
        /// Same lookup as SelectedZoneData, but over the applied copies. Discard uses it to restore
        /// the mode.
        /// </summary>
        public virtual LightingZoneData AppliedZoneData
        {
            get
            {
                switch (_wakeSleepMode)
                {
                    case WakeSleepMode.Wake:
                        return _appliedLightingDataSet[_currentZone];
                    case WakeSleepMode.Sleep:
                        return _appliedLightingDataSet_Sleep[_currentZone];
                }
                return _appliedLightingDataSet[_currentZone];
            }
        }

        /// <summary>
        /// Null for zones without a drawn shape, such as the ARGB zones. Callers that touch the
        /// shape check for null first.
        /// </summary>
        public virtual LightingZoneItem SelectedZoneItem
        {
            get
            {
                if (_lightingZoneItems.ContainsKey(_currentZone))
                    return _lightingZoneItems[_currentZone];
                return null;
            }
        }

        public ObservableCollection<IMenuItem> ZoneButtonCollection
        {
            get => _zoneButtomCollection;
            set => SetProperty(ref _zoneButtomCollection, value);
        }

        public LightingBoardViewModel LightingBoardDataContext
        {
            get => _lightingBoardDataContext;
            set => SetProperty(ref _lightingBoardDataContext, value);
        }

        public LightingConnectionViewModel LightingConnectionDataContext
        {
            get => _lightingConnectionDataContext;
            set => SetProperty(ref _lightingConnectionDataContext, value);
        }

        public StaticColorPickerViewModel ColorPickerVM
        {
            get => _colorPickerVM;
            set => SetProperty(ref _colorPickerVM, value);
        }

        public ArticunoAnimationColorPickerViewModel AniColorPickerVM
        {
            get => _aniColorPickerVM;
            set => SetProperty(ref _aniColorPickerVM, value);
        }

        public bool ColorPickerBlockVisible
        {
            get => _colorPickerBlockVisible;
            set => SetProperty(ref _colorPickerBlockVisible, value);
        }

        /// <summary>
        /// Built on first read with CommonButtonClick as the handler. Reset is enabled at creation,
        /// while Apply and Discard are toggled by EnableApplyDiscardButton.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(this.CommonButtonClick, false);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                }

                return _commonButtonDataContext;
            }
        }

        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get => _topNavMenuCollection;
            set => SetProperty(ref _topNavMenuCollection, value);
        }

        /// <summary>
        /// Reloads both sets from the model on each visit and clones them into the applied sets.
        /// Working and applied data therefore start equal, and edits from an earlier visit are not
        /// carried over.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            _lightingDataSet = _model.GetLightingDataSet(_lightingType, WakeSleepMode.Wake);
            _appliedLightingDataSet = new Dictionary<LightingZone, LightingZoneData>();
            foreach (var data in _lightingDataSet)
                _appliedLightingDataSet.Add(data.Key, data.Value.Clone());

            _lightingDataSet_Sleep = _model.GetLightingDataSet(_lightingType, WakeSleepMode.Sleep);
            _appliedLightingDataSet_Sleep = new Dictionary<LightingZone, LightingZoneData>();
            foreach (var data in _lightingDataSet_Sleep)
                _appliedLightingDataSet_Sleep.Add(data.Key, data.Value.Clone());

            // Selecting a zone must follow the load, because it reads SelectedZoneData to set the
            // mode and publish the zone state.
            SelectZoneButton(0);

            // Reassigned so the mode setter redraws the selected zone and fills the matching
            // picker.
            CurrentMode = SelectedZoneData.Mode;
            // Starts the chassis previews and any system-vitals callback for the newly loaded
            // data.
            SetPreviewTask(true);
            UpdateLightingBoardConnectionState();

            // Accepts only Unknown-broadcast messages that are not UI-configuration requests. This
            // view publishes its own zone state with Broadcaster.Article2, so those messages do
            // not loop back into ReceiveLightingChangedData.
            EventSubscribeHelper.Subscribe<LightingChangedData>(
                EventAggregator.GetEvent<ArticunoLightingEvent<LightingChangedData>>(), ReceiveLightingChangedData,
                ThreadOption.PublisherThread, false,
                parameter => parameter.Broadcaster == Broadcaster.Unknown && !parameter.UpdateUIConfiguration);
            // Window minimize and restore pause and resume the previews while the page is shown.
            EventSubscribeHelper.Subscribe<WindowState>(
                EventAggregator.GetEvent<ArticunoLightingEvent<WindowState>>(), ReceiveWindowStateChange,
                ThreadOption.PublisherThread, false, null);
            // Only the chassis page pushes its wake/sleep tabs to the third-level menu.
            // OnNavigatedFrom clears that menu with null for every type.
            if (_lightingType == LightingType.Chassis)
                EventAggregator.Publish<ThirdMenuChange, ObservableCollection<IMenuItem>>(TopNavMenuCollection);
        }

        /// <summary>
        /// Always true, so navigation reuses this instance, and its command and picker instances
        /// persist across visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops the previews and drops the per-visit subscriptions. The UI-configuration
        /// subscription made in Initialize stays for the object's lifetime.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SetPreviewTask(false);

            EventSubscribeHelper.Unsubscribe<LightingChangedData>(
                EventAggregator.GetEvent<ArticunoLightingEvent<LightingChangedData>>(), ReceiveLightingChangedData);
            EventSubscribeHelper.Unsubscribe<WindowState>(
                EventAggregator.GetEvent<ArticunoLightingEvent<WindowState>>(), ReceiveWindowStateChange);
            EventAggregator.Publish<ThirdMenuChange, ObservableCollection<IMenuItem>>(null);
        }

        /// <summary>
        /// _lightingType must be set first: the picker keys, the connection panel and later type
        /// checks all read it. The pickers must exist before SetPreviewTask reads AniColorPickerVM.
        /// </summary>
        protected void Initialize()
        {
            _lightingType = GetLightingType();
            
            ZoneButtonCollection = GetZoneButtonCollection();
            TopNavMenuCollection = GetTopNavMenuCollection();
            ModeMenuCollection = GetModeMenuCollection();
            InitializeColorPicker();
            // Only these four zones get shapes, so SelectedZoneItem is null for any other zone.
            _lightingZoneItems.Add(LightingZone.Logo, new LightingZoneItem());
            _lightingZoneItems.Add(LightingZone.InternalBar, new LightingZoneItemBar());
            _lightingZoneItems.Add(LightingZone.CpuFan, new LightingZoneItemCpuFan());
            _lightingZoneItems.Add(LightingZone.FrontFan, new LightingZoneItem());

            // The connection panel receives SyncLightingZone and SyncConnectionState as callbacks,
            // so zone choice and installed toggles from it go through the same paths as the zone
            // buttons.
            LightingConnectionDataContext = new LightingConnectionViewModel(_lightingType, SyncLightingZone,
                SyncConnectionState);

            // Subscribed once per object, not per visit. The filter passes only Unknown-broadcast
            // UI-configuration requests for this same lighting type.
            EventSubscribeHelper.Subscribe<LightingChangedData>(OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance, UpdateUIConfiguration,
                ThreadOption.PublisherThread, false,
                parameter => parameter.UpdateUIConfiguration && parameter.LightingType == _lightingType && parameter.Broadcaster == Broadcaster.Unknown);
            // Called once with null at construction. The base does nothing, so overrides must
            // accept a null argument.
            UpdateUIConfiguration(null);
        }

        /// <summary>
        /// Devices where IsArticunoChassisLighting is true get an empty collection. With no tabs,
        /// nothing switches _wakeSleepMode away from Wake.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            ObservableCollection<IMenuItem> menuCollection = new ObservableCollection<IMenuItem>();

            if(DeviceModel.IsArticunoChassisLighting)
            {
                return menuCollection;
            }

            menuCollection.AddRange(new List<IMenuItem>()
            {
                new MenuItem
                {
                    // MenuData holds the enum name that TopNavMenuClick parses back. Wake starts
                    // checked to match the initial _wakeSleepMode.
                    MenuName = Properties.Resources.Text_Wake,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode@3x.png",
                    MenuImagePressed = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode_active@3x.png",
                    MenuGroupName = "chassisSleepGroup",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNavMenuClickCommand,
                    MenuData = WakeSleepMode.Wake.ToString(),
                    MenuChecked = true,
                    MenuAutomationId = "LightingActiveTab"
                },
                new MenuItem{MenuName = Properties.Resources.Text_Sleep,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode@3x.png",
                    MenuImagePressed = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode_Active@3x.png",
                    MenuGroupName = "chassisSleepGroup",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNavMenuClickCommand,
                    MenuData = WakeSleepMode.Sleep.ToString(),
                    MenuAutomationId = "LightingSleepTab"
                }
            });

            return menuCollection;
        }

        /// <summary>
        /// Scans LightingType values in declaration order and returns the first one, other than
        /// None, whose name appears in the runtime class name. For example, a class named
        /// ChassisLightingViewModel yields Chassis. When no name matches, the result is Chassis.
        /// </summary>
        private LightingType GetLightingType()
        {
            var type = this.GetType().Name;
            foreach (var lightingType in Enum.GetValues(typeof(LightingType)))
            {
                if ((LightingType)lightingType != LightingType.None && type.Contains(lightingType.ToString()))
                    return (LightingType)lightingType;
            }
            return LightingType.Chassis;
        }

        /// <summary>
        /// MenuData holds LightingMode names. ModeMenuClick parses them, and
        /// UpdateModeCheckedStatus compares them with CurrentMode. Static starts checked.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            var groupName = "LightingModeMenu";
            var collection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Static1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_static_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_static_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Static1,
                    MenuAutomationId = "LightingStaticButton"
                },
                new MenuItem
                {
                    MenuName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Animation1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_animation_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_animation_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Animation1,
                    MenuAutomationId = "LightingAnimationButton"
                },
                new MenuItem
                {
                    MenuName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Off2,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_off_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_off_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Off2,
                    MenuAutomationId = "LightingOffButton"
                }
            };
            return collection;
        }

        /// <summary>
        /// Does not edit zone data itself. It publishes the chosen mode with Broadcaster.Unknown
        /// for handlers on that channel, including this view's ReceiveLightingChangedData while it
        /// is navigated to, then republishes the zone state. Enum.Parse throws on text that is not
        /// a LightingMode name.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            var mode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);
            BrightnessChangeEnable = mode != LightingMode.Off;
            LightingChangedData data = new LightingChangedData()
            {
                LightingMode = mode,
                Broadcaster = Broadcaster.Unknown
            };
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(data);
            SendLightingChangeData();
        }

        /// <summary>
        /// Leaves checked exactly the items whose MenuData equals the CurrentMode name, and
        /// unchecks the rest.
        /// </summary>
        protected void UpdateModeCheckedStatus(ObservableCollection<IMenuItem> menuItems)
        {
            foreach (var item in menuItems)
            {
                if (item.MenuData == CurrentMode.ToString())
                {
                    item.MenuChecked = true;
                }
                else
                {
                    item.MenuChecked = false;
                }
            }
        }

        /// <summary>
        /// Mirrors installed flags onto the board picture. CustomRGB sets the two fan flags, and
        /// CustomARGB sets one flag per zone button in button order. Other types leave the board
        /// unchanged. The flags always come from the wake set, and a missing zone throws.
        /// </summary>
        protected void SetLightingBoardState(LightingType lightingType)
        {
            switch (_lightingType)
            {
                case LightingType.CustomRGB:
                    LightingBoardDataContext.SetRGBCPUFanState(_lightingDataSet[LightingZone.CpuFan].IsInstall);
                    LightingBoardDataContext.SetRGBFrontFanState(_lightingDataSet[LightingZone.FrontFan].IsInstall);
                    break;
                case LightingType.CustomARGB:
                    var isInstall = new List<bool>();
                    for (int i = 0; i < ZoneButtonCollection.Count; ++i)
                    {
                        LightingZone Zone =
                            (LightingZone)Enum.Parse(typeof(LightingZone), ZoneButtonCollection[i].MenuData);
                        isInstall.Add(_lightingDataSet[Zone].IsInstall);
                    }

                    LightingBoardDataContext.SetARGBState(isInstall);
                    break;
            }
        }

        /// <summary>
        /// Overridable so subclasses can build different pickers. The base builds the static
        /// picker, then the animation picker.
        /// </summary>
        protected virtual void InitializeColorPicker()
        {
            InitializeStaticColorPicker();
            InitializeAnimationColorPicker();
        }

        /// <summary>
        /// The picker key combines a fixed prefix with _lightingType. Color changes route to
        /// ColorPickerVM_ColorChangedEvent.
        /// </summary>
        private void InitializeStaticColorPicker()
        {
            ColorPickerVM = new StaticColorPickerViewModel("ArticunoStatic" + _lightingType.ToString(), Orientation.Horizontal);
            ColorPickerVM.BasicBorderHeight = 30;
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;
        }

        /// <summary>
        /// Runs at construction and again on every wake/sleep switch. The picker object is created
        /// once and reused, while its effect list is rebuilt each time. Each dictionary maps
        /// display text to an automation id.
        /// </summary>
        private void InitializeAnimationColorPicker()
        {
            Dictionary<string, string> sleepDict = new Dictionary<string, string>()
            {
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Breathing, "LightingAnimationDropdownlistBreathing" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_ColorCycle, "LightingAnimationDropdownlistColorCycle" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Blinking, "LightingAnimationDropdownlistBlinking" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_AudioPulse, "LightingAnimationDropdownlistAudioPulse" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_SystemVitals, "LightingAnimationDropdownlistSystemVitals" }
            };

            Dictionary<string, string> wakeDict = new Dictionary<string, string>()
            {
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Breathing, "LightingAnimationDropdownlistBreathing" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_ColorCycle, "LightingAnimationDropdownlistColorCycle" },
                { global::IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Blinking, "LightingAnimationDropdownlistBlinking" }
            };

            if (AniColorPickerVM == null)
            {
                AniColorPickerVM = new ArticunoAnimationColorPickerViewModel("ArticunoLightingAni" + _lightingType.ToString(), Orientation.Vertical);
            }
            AniColorPickerVM.ColorPickerBasicColorLabel = null;
            AniColorPickerVM.BorderHeight = 13;
            AniColorPickerVM.BasicBorderHeight = 10;
            AniColorPickerVM.CreateEffectComboBoxItems(_wakeSleepMode == WakeSleepMode.Wake ? sleepDict : wakeDict);
            AniColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        /// <summary>
        /// Default layout has two zones. MenuName "1" and "2" become indexes 0 and 1 in
        /// SendLightingChangeData. The first is checked at start.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            var groupName = "zoneButton";
            var collection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = "1",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.CpuFan.ToString(),
                    MenuStyle = Models.ArticunoLightingHelper.ResourceDictionary["CPUFanButtonStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuVisibility = true,
                    MenuAutomationId = "LightingRGBZones1"
                },
                new MenuItem
                {
                    MenuName = "2",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.FrontFan.ToString(),
                    MenuStyle = Models.ArticunoLightingHelper.ResourceDictionary["FrontFanButtonStyle"] as Style,
                    MenuGroupName = groupName,
                    MenuVisibility = true,
                    MenuAutomationId = "LightingRGBZones2"
                }
            };

            return collection;
        }

        /// <summary>
        /// Finds the button by zone name and forwards its display name. First() throws when no
        /// button carries that zone.
        /// </summary>
        protected void ZoneButtonClick(string obj)
        {
            var menu = ZoneButtonCollection.Where(item => item.MenuData == obj).First() as MenuItem;

            SyncLightingZone(menu.MenuName);
        }

        /// <summary>
        /// Single path for choosing a zone, reached by menu name from the zone buttons and the
        /// connection panel. For non-chassis types, the connection collection must line up by index
        /// with the zone buttons and be at least as long.
        /// </summary>
        protected void SyncLightingZone(string menuName)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; ++i)
            {
                ZoneButtonCollection[i].MenuChecked = false;
                if (_lightingType != LightingType.Chassis)
                    LightingConnectionDataContext.LightingConnectionCollection[i].MenuChecked = false;
            }

            var selectedMenu = ZoneButtonCollection.Where(i => i.MenuName == menuName).First();
            selectedMenu.MenuChecked = true;
            if (_lightingType != LightingType.Chassis)
                LightingConnectionDataContext.LightingConnectionCollection.Where(i => i.MenuName == menuName).First()
                    .MenuChecked = true;

            // The zone key comes from MenuData, not from the numeric display name.
            _currentZone = (LightingZone)Enum.Parse(typeof(LightingZone), selectedMenu.MenuData);
            // Reassigning the mode runs the CurrentMode setter, which redraws the new zone and
            // loads its settings into the pickers.
            CurrentMode = SelectedZoneData.Mode;
            // A zone marked not installed blocks the color controls.
            ColorPickerBlockVisible = !SelectedZoneData.IsInstall;
            SetLightingBoardState(_lightingType);
            SendLightingChangeData();
        }

        /// <summary>
        /// Writes the installed flag into the selected zone of the active set only. It then
        /// refreshes the board, republishes the zone state and rechecks Apply/Discard.
        /// </summary>
        protected void SyncConnectionState(bool connectionState)
        {
            SelectedZoneData.IsInstall = connectionState;
            ColorPickerBlockVisible = !connectionState;
            SetLightingBoardState(_lightingType);
            SendLightingChangeData();
            EnableApplyDiscardButton();
        }

        /// <summary>
        /// Out-of-range index throws. The cast throws for items that are not MenuItem. Invoking
        /// ZoneButtonClick finishes the selection through SyncLightingZone, which unchecks and
        /// rechecks the buttons again.
        /// </summary>
        protected void SelectZoneButton(int index)
        {
            foreach(var item in ZoneButtonCollection)
            {
                ((MenuItem)item).MenuChecked = false;
            }

            ZoneButtonCollection[index].MenuChecked = true;
            ZoneButtonClick(ZoneButtonCollection[index].MenuData);
        }

        /// <summary>
        /// Index is the checked button's MenuName minus one, e.g. "2" gives 1. Convert throws
        /// FormatException for a non-numeric name, and First() throws when no button is checked.
        /// Article2 keeps this view's own subscription from handling the message.
        /// </summary>
        protected virtual void SendLightingChangeData()
        {
            var zoneIndex = Convert.ToInt32(ZoneButtonCollection.Where(i => i.MenuChecked).First().MenuName) - 1;
            LightingChangedData data = new LightingChangedData
            {
                Index = zoneIndex,
                LightingMode = SelectedZoneData.Mode,
                BrightnessLevel = SelectedZoneData.Brightness,
                BlockSetting = !SelectedZoneData.IsInstall,
                Broadcaster = Broadcaster.Article2
            };
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(data);
            UpdateModeCheckedStatus(ModeMenuCollection);
        }

        /// <summary>
        /// Three message shapes: mode None with an index selects that zone button; index -1 with a
        /// mode sets the selected zone's mode; None with -1 writes the brightness straight to the
        /// model, bypassing Apply. Any other combination only rechecks Apply/Discard.
        /// </summary>
        protected virtual void ReceiveLightingChangedData(LightingChangedData obj)
        {
            if (obj.LightingMode == LightingMode.None && obj.Index != -1)
            {
                SelectZoneButton(obj.Index);
            }
            else if (obj.Index == -1 && obj.LightingMode != LightingMode.None)
            {
                SelectedZoneData.Mode = obj.LightingMode;
                CurrentMode = obj.LightingMode;
            }
            else if (obj.LightingMode == LightingMode.None && obj.Index == -1)
            {
                SelectedZoneData.Brightness = obj.BrightnessLevel;
                _model.SetLEDBrightness(SelectedZoneData, _wakeSleepMode);
            }
            EnableApplyDiscardButton();
        }

        /// <summary>
        /// Hook for subclasses. It receives null once at construction, then any filtered
        /// UI-configuration requests.
        /// </summary>
        protected virtual void UpdateUIConfiguration(LightingChangedData obj)
        {

        }

        /// <summary>
        /// Minimizing pauses the previews, and any other window state resumes them.
        /// </summary>
        protected void ReceiveWindowStateChange(WindowState state)
        {
            var runTask = state != WindowState.Minimized;
            SetPreviewTask(runTask);
        }

        /// <summary>
        /// Toggles the system-vitals callback when that mode is visible. On chassis, starting
        /// redraws every zone. Stopping halts each shape's animation and dismisses its
        /// performance-monitor callback, using the wake set's keys even in sleep mode.
        /// </summary>
        private void SetPreviewTask(bool runTask)
        {
            if (AniColorPickerVM.SystemVitalsModeVisible)
            {
                AniColorPickerVM.RegisterSystemVitalsCallback(runTask);
            }

            if (_lightingType == LightingType.Chassis)
            {
                if (runTask)
                {
                    RefreshZoneUI();
                }
                else
                {
                    foreach (var key in _lightingDataSet.Keys)
                    {
                        _lightingZoneItems[key].StopAnimation();
                        SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(_lightingZoneItems[key]);
                    }
                }
            }
        }

        /// <summary>
        /// Picking a color forces the selected zone to Static. On chassis the shape shows the color
        /// at once, before Apply.
        /// </summary>
        protected virtual void ColorPickerVM_ColorChangedEvent(SolidColorBrush obj)
        {
            SelectedZoneData.Mode = LightingMode.Static;
            SelectedZoneData.Color = obj;

            if (_lightingType == LightingType.Chassis && SelectedZoneItem != null)
            {
                SelectedZoneItem.MenuPolygonBrush = obj;
            }
            EnableApplyDiscardButton();
        }

        /// <summary>
        /// -1 means no effect is selected and is ignored. A missing effect is cloned from
        /// DefaultEffectList and stored under its own Effect value, so edits never touch the
        /// defaults.
        /// </summary>
        protected virtual void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            if (idx == -1) return;

            LightingAnimationData aniEffect = null;
            if (SelectedZoneData.EffectList.ContainsKey(idx))
            {
                aniEffect = SelectedZoneData.EffectList[idx];
            }
            else
            {
                aniEffect = SelectedZoneData.DefaultEffectList[idx].Clone();

                SelectedZoneData.EffectList.Add(aniEffect.Effect, aniEffect);
            }

            SelectedZoneData.Effect = idx;
            AniColorPickerVM.SetSelectedIndex(idx, aniEffect);
            // Chains to the data-changed handler so the Apply/Discard state and the shape preview
            // follow the new effect.
            ColorPickerVM_AniDataChangedEvent(aniEffect);
        }

        /// <summary>
        /// Rechecks Apply/Discard first, then restarts the chassis shape's animation with the
        /// edited data.
        /// </summary>
        protected virtual void ColorPickerVM_AniDataChangedEvent(LightingAnimationData obj)
        {
            EnableApplyDiscardButton();
            if (_lightingType == LightingType.Chassis && SelectedZoneItem != null)
            {
                SelectedZoneItem.StartAnimation(obj);
            }
        }

        /// <summary>
        /// If param does not parse, action keeps the enum's default value. Every action works on
        /// the set chosen by _wakeSleepMode only, so the other mode's edits are left alone.
        /// </summary>
        protected virtual async Task CommonButtonClick(Object param)
        {
            CommonButtonActions action;
            Enum.TryParse(param as string, out action);
            var appliedDataSet = _wakeSleepMode == WakeSleepMode.Wake? _appliedLightingDataSet : _appliedLightingDataSet_Sleep;
            var curDataSet = _wakeSleepMode == WakeSleepMode.Wake ? _lightingDataSet : _lightingDataSet_Sleep;
            switch (action)
            {
                case CommonButtonActions.Restore:
                    //恢复默认值
                    ResetToDefaultData(curDataSet);
                    //应用数据
                    SyncZoneData(curDataSet, appliedDataSet);
                    // Restore persists the defaults at once, and ResetToDefaultData plus
                    // SyncZoneData keep the applied copy equal to them.
                    _model.SetLightingZoneData(curDataSet.Values.ToList(), _wakeSleepMode);
                    CurrentMode = SelectedZoneData.Mode;
                    RefreshZoneUI();
                    UpdateLightingBoardConnectionState();
                    SendLightingChangeData();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                case CommonButtonActions.Discard:
                    //将新修改的数据回退
                    SyncZoneData(appliedDataSet, curDataSet);
                    // The mode comes from the applied copy, which SyncZoneData has just copied
                    // back into the working set.
                    CurrentMode = AppliedZoneData.Mode;
                    RefreshZoneUI();
                    UpdateLightingBoardConnectionState();
                    SendLightingChangeData();
                    break;
                case CommonButtonActions.Apply:
                    // Apply copies working into applied first, so the following
                    // EnableApplyDiscardButton finds no difference and disables both buttons.
                    SyncZoneData(curDataSet, appliedDataSet);
                    _model.SetLightingZoneData(curDataSet.Values.ToList(), _wakeSleepMode);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    break;
            }

            EnableApplyDiscardButton();
            // Keeps the async Task signature expected by CommonActionButtonViewModel. Every step
            // above runs synchronously.
            await Task.CompletedTask;
        }

        /// <summary>
        /// In wake mode every zone is reset. ARGB zones get Animation with effect 5. Other zones
        /// get Static, DefaultColor and effect 1. In sleep mode only Logo is reset, to Animation
        /// with effect 0. DefaultEffectList must contain the chosen index.
        /// </summary>
        protected virtual void ResetToDefaultData(Dictionary<LightingZone, LightingZoneData> lightingDataSet)
        {
            foreach (var data in lightingDataSet)
            {
                var isSleepMode = _wakeSleepMode == WakeSleepMode.Sleep;
                // In sleep mode every zone except Logo is skipped.
                var isWakeZone = isSleepMode && data.Key != LightingZone.Logo;
                if (isWakeZone)
                {
                    continue;
                }

                var isSpecialMode = data.Key == LightingZone.ARGB_1 ||
                    data.Key == LightingZone.ARGB_2 ||
                    data.Key == LightingZone.ARGB_3;

                data.Value.Mode = isSpecialMode || isSleepMode ? LightingMode.Animation : LightingMode.Static;
                data.Value.Color = data.Value.DefaultColor;

                var effect = isSleepMode ? 0 : 1;
                data.Value.Effect = isSpecialMode ? 5 : effect;

                // EffectList is replaced with a single clone of the default effect, e.g. wake
                // FrontFan ends with {1: clone of DefaultEffectList[1]}.
                data.Value.EffectList = new Dictionary<int, LightingAnimationData>();
                data.Value.EffectList.Add(data.Value.Effect, data.Value.DefaultEffectList[data.Value.Effect].Clone());
                // Installed flags come from device capability helpers. Zones not listed keep their
                // flag.
                switch (data.Value.Zone)
                {
                    case LightingZone.Logo:
                    case LightingZone.InternalBar:
                        data.Value.IsInstall = true;
                        break;
                    case LightingZone.FrontFan:
                        data.Value.IsInstall = global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsARGBDevice ? global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsRGB : OrisaLightingHelper.IsSupportFrontFan;
                        break;
                    case LightingZone.CpuFan:
                        data.Value.IsInstall = (OrisaLightingHelper.IsSupportCPUFan || OrisaLightingHelper.IsSupportLiquidCooler) && !global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsLcdCpuCap;
                        break;
                    case LightingZone.ARGB_1:
                    case LightingZone.ARGB_2:
                        data.Value.IsInstall = global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsTwoFansARGB || global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsThreeFansARGB;
                        break;
                    case LightingZone.ARGB_3:
                        data.Value.IsInstall = global::IXVEVO.Omen.Core.Model.Device.Models.ArticunoLightingHelper.IsThreeFansARGB;
                        break;
                }

                // On chassis-lighting devices every zone counts as installed, whatever the helpers
                // report.
                if (DeviceModel.IsArticunoChassisLighting)
                {
                    data.Value.IsInstall = true;
                }
            }
        }

        /// <summary>
        /// Both buttons start disabled and are enabled at the first difference found. The checks
        /// cover mode, installed flag, color text for Static, and effect index plus EqualData for
        /// Animation. Only keys in the applied set are visited, and a key missing from the working
        /// set throws.
        /// </summary>
        protected virtual void EnableApplyDiscardButton()
        {
            CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            CommonButtonDataContext.DiscardButton.MenuEnabled = false;
            var appliedDataset = _wakeSleepMode == WakeSleepMode.Wake ? _appliedLightingDataSet : _appliedLightingDataSet_Sleep;
            var dataset = _wakeSleepMode == WakeSleepMode.Wake ? _lightingDataSet : _lightingDataSet_Sleep;

            foreach (var data in appliedDataset)
            {
                if (dataset[data.Key].Mode != data.Value.Mode)
                {
                    CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                    return;
                }
                if (dataset[data.Key].IsInstall != data.Value.IsInstall)
                {
                    CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                    return;
                }
                // Colors compare by ToString text, e.g. "#FFFF0000". Off zones skip the color and
                // effect checks.
                if (dataset[data.Key].Mode == LightingMode.Static &&
                    dataset[data.Key].Color.ToString() != data.Value.Color.ToString())
                {
                    CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                    return;
                }
                if (dataset[data.Key].Mode == LightingMode.Animation)
                {
                    if(dataset[data.Key].Effect != data.Value.Effect)
                    {
                        CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                        CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                        return;
                    }
                    // An effect missing from EffectList is compared through its default entry,
                    // matching how SyncZoneData and RefreshZoneUI resolve it.
                    var appliedEffect = data.Value.EffectList.ContainsKey(data.Value.Effect) ? data.Value.EffectList[data.Value.Effect] : data.Value.DefaultEffectList[data.Value.Effect];
                    var effect = dataset[data.Key].EffectList.ContainsKey(dataset[data.Key].Effect)? dataset[data.Key].EffectList[dataset[data.Key].Effect]: dataset[data.Key].DefaultEffectList[dataset[data.Key].Effect];
                    if (!appliedEffect.EqualData(effect))
                    {
                        CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                        CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Copies mode and installed flag for every zone, then only the field the new mode uses:
        /// color for Static, or effect index plus a cloned effect for Animation. Cloning keeps the
        /// two sets from sharing effect objects. An exception is logged and stops the loop, so
        /// zones already copied stay copied.
        /// </summary>
        protected void SyncZoneData(Dictionary<LightingZone, LightingZoneData> from, Dictionary<LightingZone, LightingZoneData> to)
        {
            try
            {
                foreach (var data in from)
                {
                    to[data.Key].Mode = data.Value.Mode;
                    to[data.Key].IsInstall = data.Value.IsInstall;

                    switch (to[data.Key].Mode)
                    {
                        case LightingMode.Static:
                            to[data.Key].Color = data.Value.Color;
                            break;
                        case LightingMode.Animation:
                            to[data.Key].Effect = data.Value.Effect;
                            // Replaces or adds the target entry with a clone of the source's
                            // selected effect, taken from EffectList or else from the defaults.
                            if (to[data.Key].EffectList.ContainsKey(to[data.Key].Effect))
                            {
                                var effect = to[data.Key].Effect;
                                to[data.Key].EffectList[effect] = (data.Value.EffectList.ContainsKey(data.Value.Effect) ? data.Value.EffectList[data.Value.Effect] : data.Value.DefaultEffectList[data.Value.Effect])?.Clone();
                            }
                            else
                            {
                                to[data.Key].EffectList.Add(to[data.Key].Effect, (data.Value.EffectList.ContainsKey(data.Value.Effect) ? data.Value.EffectList[data.Value.Effect] : data.Value.DefaultEffectList[data.Value.Effect]).Clone());
                            }
                            break;
                        case LightingMode.Off:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingExtensions.LogError(this, "SyncZoneData exception : "+ex.Message, "SyncZoneData");
            }
        }

        /// <summary>
        /// Acts only on chassis with a shape. Static stops animation and fills the color. Animation
        /// plays the selected effect, falling back to its default. Off stops animation and shows
        /// gray.
        /// </summary>
        protected virtual void RefreshZoneUI(LightingZoneData data, LightingZoneItem item)
        {
            if (_lightingType == LightingType.Chassis && item != null)
            {
                switch (data.Mode)
                {
                    case LightingMode.Static:
                        item.StopAnimation();
                        item.MenuPolygonBrush = data.Color;
                        break;
                    case LightingMode.Animation:
                        LightingAnimationData effect = null;
                        if (data.EffectList.ContainsKey(data.Effect))
                        {
                            effect = data.EffectList[data.Effect];
                        }
                        else
                        {
                            effect = data.DefaultEffectList[data.Effect];
                        }

                        item.StartAnimation(effect);
                        break;
                    case LightingMode.Off:
                        item.StopAnimation();
                        item.MenuPolygonBrush = Brushes.Gray;
                        break;
                }
            }
        }

        /// <summary>
        /// Redraws every zone of the active set. Each key must exist in _lightingZoneItems.
        /// </summary>
        protected void RefreshZoneUI()
        {
            if (_lightingType == LightingType.Chassis)
            {
                foreach (var item in _wakeSleepMode == WakeSleepMode.Wake ? _lightingDataSet : _lightingDataSet_Sleep)
                {
                    RefreshZoneUI(item.Value, _lightingZoneItems[item.Key]);
                }
            }
        }

        /// <summary>
        /// Reads the wake set. Zones without a zone button are skipped, and for non-chassis types
        /// each matching button's installed flag is pushed to the connection panel by menu name.
        /// </summary>
        protected void UpdateLightingBoardConnectionState()
        {
            foreach(var dataSet in _lightingDataSet)
            {
                var data = ZoneButtonCollection.Where(i => i.MenuData == dataSet.Key.ToString()).FirstOrDefault();
                if (data != null)
                {
                    if(_lightingType != LightingType.Chassis)
                        LightingConnectionDataContext.SetConnectionState(data.MenuName, dataSet.Value.IsInstall);
                }
            }
        }

        /// <summary>
        /// The mode is set first because every following step reads it. The effect list is rebuilt,
        /// the first zone reselected, previews restarted and buttons rechecked. Then all zone
        /// buttons except Logo are hidden in sleep. The new mode is broadcast with Article2.
        /// </summary>
        private void TopNavMenuClick(string obj)
        {
            _wakeSleepMode = (WakeSleepMode)Enum.Parse(typeof(WakeSleepMode), obj);
            InitializeAnimationColorPicker();
            SelectZoneButton(0);
            SetPreviewTask(true);
            EnableApplyDiscardButton();
            foreach (var item in ZoneButtonCollection.Where(i => i.MenuData != LightingZone.Logo.ToString()).ToList())
            {
                item.MenuVisibility = _wakeSleepMode == WakeSleepMode.Wake;
            }
            var data = new LightingChangedData()
            {
                WakeSleepMode = _wakeSleepMode,
                Broadcaster = Broadcaster.Article2
            };
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(data);
        }
    }
}
