/*
 * Drives the chassis lighting page: it tracks the selected wake/sleep mode, zone and lighting
 * mode, and swaps the settings panel to match. The constructor asks the injected model whether two
 * zones are supported and loads its per-mode cache, then builds the menu and per-zone binding
 * collections for one or two zones. Picking wake/sleep restores that mode's zone, picking a zone
 * restores that zone's lighting mode, and each step writes into the cache, updates the bindings
 * and publishes a chassis lighting event. The real refresh waits until the page is first navigated
 * to. Leaving the page or minimizing stops animations; restoring the window replays the wake/sleep
 * path.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using IXVEVO.Omen.TracerLightingModule.Properties;
using IXVEVO.Omen.TracerLightingModule.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class TracerLightingControlViewModel : BindableBase, INavigationAware,IOmenWindowEventAware
    {
        /// <summary>
        /// Static, so every instance shares it. The constructor resets it to Wake, and
        /// CurrentWSData uses it as the cache key.
        /// </summary>
        public static WakeSleepMode SelectedWakeSleepMode { get; set; } = WakeSleepMode.Wake;
        /// <summary>
        /// Static and used as a key into BindingDataCollection. In the one-zone layout only
        /// Exterior is present there, so any other value makes those lookups throw.
        /// </summary>
        public static Zone SelectedZone { get; set; } = Zone.Exterior;

        #region UI element

        private ITracerLightingControlModel model;
        private UIElement _lightingSettingControl;

        /// <summary>
        /// Each panel is created once per view model and reused by ShowLightingControlUI, so
        /// switching modes reassigns an existing control instead of building a new one.
        /// </summary>
        private UIElement _modeStatic { get; set; } = new TracerLightingStaticModeControl();
        private UIElement _modeAnimation { get; set; } = new TracerLightingAnimationControl();
        private UIElement _modeOff { get; set; } = new TracerLightingControlOff();
        /// <summary>
        /// Set by ModeMenuChange and then pushed into the current zone's cache entry and binding.
        /// </summary>
        public MenuMode SelectMode { get; set; }


        #endregion

        #region Menu

        /// <summary>
        /// Keyed by zone. It holds Exterior and Interior when two zones are supported, and only
        /// Exterior otherwise, so lookups by Interior must be guarded by IsTwoZoneSupportFlag.
        /// </summary>
        private Dictionary<Zone, LightingZoneBindingValue> BindingDataCollection { get; set; }
        private ObservableCollection<MenuItem> _exteriorModeMenu;
        private ObservableCollection<MenuItem> _interiorModeMenu;
        /// <summary>
        /// The one-zone and two-zone exterior menus come from separate calls to the same factory,
        /// so each layout gets its own item instances and checked state.
        /// </summary>
        private ObservableCollection<MenuItem> _exteriorModeMenu_oneZone;
        private ObservableCollection<MenuItem> _exteriorModeMenu_twoZone;
        /// <summary>
        /// Filled by the binding builders; OneOrTwoZoneDetection puts one of these into the
        /// exterior binding entry depending on layout.
        /// </summary>
        public ObservableCollection<LightingZoneMenuItem> ImageMenuItem_OneZone { get; set; }
        public ObservableCollection<LightingZoneMenuItem> ImageMenuItem_TwoZone { get; set; }
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> _wakeSleepClickCommand;
        private DelegateCommand<object> _zoneClickCommand;

        private ObservableCollection<LightingMenuItem> _zoneBtnInterior;
        private ObservableCollection<LightingMenuItem> _zoneBtnExterior;
        private ObservableCollection<LightingZoneMenuItem> _imageInterior;
        private ObservableCollection<LightingZoneMenuItem> _imageExterior;
        private MenuItem _zoneInterior;
        private MenuItem _zoneExterior;
        private MenuItem _systemVitalExterior;
        private MenuItem _systemVitalInterior;
        #endregion

        public UIElement LightingSettingControl
        {
            get
            {
                return _lightingSettingControl;
            }

            set
            {
                SetProperty(ref _lightingSettingControl, value);
            }
        }
        /// <summary>
        /// Both flags start true. The constructor sets LayoutTwoZone from the support flag, and
        /// OneOrTwoZoneDetection later sets both together so exactly one layout is shown.
        /// </summary>
        private bool _layoutTwoZone = true;
        private bool _layoutOneZone = true;
        public bool LayoutTwoZone
        {
            get { return _layoutTwoZone; }
            set
            {
                SetProperty(ref _layoutTwoZone, value);
            }
        }
        public bool LayoutOneZone
        {
            get { return _layoutOneZone; }
            set
            {
                SetProperty(ref _layoutOneZone, value);
            }
        }
        #region Cache
        /// <summary>
        /// Replaced in the constructor by model.GetCacheData(). It needs an entry for every
        /// WakeSleepMode the top menu can select, or the lookups below throw.
        /// </summary>
        private Dictionary<WakeSleepMode, WakeSleepData> CacheDataCollection = new Dictionary<WakeSleepMode, WakeSleepData>();
        /// <summary>
        /// Computed on each access from the static selection, so it always follows the current
        /// wake/sleep choice.
        /// </summary>
        private WakeSleepData CurrentWSData => CacheDataCollection[SelectedWakeSleepMode];
        private ZoneDataCollection CurrentZoneDataCollection => CurrentWSData.ZoneDataCollection[SelectedZone];

        #endregion
        public bool IsTwoZoneSupportFlag= true;
        /// <summary>
        /// Stays true until OnNavigatedTo runs. While it is true, OnWakeSleepModeChange returns at
        /// once, so the constructor call and any window restore before the first navigation do
        /// nothing.
        /// </summary>
        private bool isInit = true;
        #region Defines
        /// <summary>
        /// Each command is created on first access and cached, so all menu items built from it
        /// share one instance.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuChange));
        private DelegateCommand<string> WakeSleepClickCommand => _wakeSleepClickCommand ?? (_wakeSleepClickCommand = new DelegateCommand<string>(OnWakeSleepModeChange));
        private DelegateCommand<object> ZoneClickCommand => _zoneClickCommand ?? (_zoneClickCommand = new DelegateCommand<object>(ZoneClickCommandExecute));
        #region Binding Properties
        /// <summary>
        /// This setter raises no change notification; the property is only assigned in the
        /// constructor, before the view binds.
        /// </summary>
        public ObservableCollection<LightingMenuItem> ZoneBtnInterior
        {
            get
            {
                return _zoneBtnInterior;
            }

            set
            {
                _zoneBtnInterior = value;
            }
        }
        public ObservableCollection<LightingMenuItem> ZoneBtnExterior
        {
            get
            {
                return _zoneBtnExterior;
            }

            set
            {
                _zoneBtnExterior = value;
            }
        }
        public ObservableCollection<LightingZoneMenuItem> ImageInterior
        {
            get
            {
                return _imageInterior;
            }

            set
            {
                SetProperty(ref _imageInterior, value);
            }
        }
        public ObservableCollection<LightingZoneMenuItem> ImageExterior
        {
            get
            {
                return _imageExterior;
            }

            set
            {
                SetProperty(ref _imageExterior, value);
            }
        }
        public MenuItem ZoneVisibilityInterior
        {
            get
            {
                return _zoneInterior;
            }

            set
            {
                SetProperty(ref _zoneInterior, value);
            }
        }
        public MenuItem ZoneVisibilityExterior
        {
            get
            {
                return _zoneExterior;
            }

            set
            {
                SetProperty(ref _zoneExterior, value);
            }
        }
        public MenuItem SystemVitalExterior
        {
            get
            {
                return _systemVitalExterior;
            }

            set
            {
                SetProperty(ref _systemVitalExterior, value);
            }
        }
        public MenuItem SystemVitalInterior
        {
            get
            {
                return _systemVitalInterior;
            }
            set
            {
                SetProperty(ref _systemVitalInterior, value);
            }
        }
        private bool _isSupportLightStudio=false;
        /// <summary>
        /// Set at the end of OnWakeSleepModeChange; it is true only while Wake is selected.
        /// </summary>
        public bool IsSupportLightStudio
        {
            set
            {
                SetProperty(ref _isSupportLightStudio, value);
            }
            get { return _isSupportLightStudio; }
        }
        /// <summary>
        /// Handed to the light studio data context as its callback. It queues the refresh on the UI
        /// dispatcher without waiting, and then replays the current wake/sleep mode to rebuild all
        /// bindings.
        /// </summary>
        private void BasicLightingCallback()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnWakeSleepModeChange(SelectedWakeSleepMode.ToString());

            }));
        }
        private OmenLightStudioDataContext _lightStudioDataContext;
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get
            {
                return _lightStudioDataContext;
            }

            set
            {
                SetProperty(ref _lightStudioDataContext, value);
            }
        }
        #endregion
        #endregion
        #region Constructor

        public TracerLightingControlViewModel(ITracerLightingControlModel tracerLightingControlModel)
        {
            this.model = tracerLightingControlModel;
            // Support is queried first because the binding collection, the layout flags and later
            // Interior lookups all depend on it.
            IsTwoZoneSupportFlag = model.IsTwoZoneSupported();
            LayoutTwoZone = IsTwoZoneSupportFlag;
            TopNavMenuCollection = GetTopMenuCollection();
            // Replaces the empty default dictionary; the selection code below reads from this
            // cache.
            CacheDataCollection = model.GetCacheData();


            #region IVW_74633
            // Three separate menus are built, so the one-zone exterior, two-zone exterior and
            // interior menus each keep their own checked state.
            ExteriorModeMenu_OneZone = GetModeMenuCollection(Zone.Exterior, ModeMenuClickCommand);
            ExteriorModeMenu_TwoZone = GetModeMenuCollection(Zone.Exterior, ModeMenuClickCommand);
            InteriorModeMenu = GetModeMenuCollection(Zone.Interior, ModeMenuClickCommand);
            if (IsTwoZoneSupportFlag)
            {
                BindingDataCollection = GetBindingDataCollection();
                ZoneBtnExterior = BindingDataCollection[Zone.Exterior].NumberMenuItem;
                ImageExterior = BindingDataCollection[Zone.Exterior].ImageMenuItem;
                ZoneVisibilityExterior = BindingDataCollection[Zone.Exterior].ZoneVisibility;
                SystemVitalExterior = BindingDataCollection[Zone.Exterior].SystemVitalInfo;

                ZoneBtnInterior = BindingDataCollection[Zone.Interior].NumberMenuItem;
                ImageInterior = BindingDataCollection[Zone.Interior].ImageMenuItem;
                ZoneVisibilityInterior = BindingDataCollection[Zone.Interior].ZoneVisibility;
                SystemVitalInterior = BindingDataCollection[Zone.Interior].SystemVitalInfo;
            }
            else
            {
                BindingDataCollection = GetBindingDataCollection_OneZone();

                ZoneBtnExterior = BindingDataCollection[Zone.Exterior].NumberMenuItem;
                ImageExterior = BindingDataCollection[Zone.Exterior].ImageMenuItem;
                ZoneVisibilityExterior = BindingDataCollection[Zone.Exterior].ZoneVisibility;
                SystemVitalExterior = BindingDataCollection[Zone.Exterior].SystemVitalInfo;
            }

            // Resets the shared mode to Wake and restores the zone stored in the Wake cache entry.
            SelectedWakeSleepMode = WakeSleepMode.Wake;
            SelectedZone = CacheDataCollection[SelectedWakeSleepMode].SelectZone;
            // isInit is still true at this point, so this call returns immediately. The full
            // refresh happens in OnNavigatedTo.
            OnWakeSleepModeChange(SelectedWakeSleepMode.ToString());
            // Lighting object changes published elsewhere are applied to the binding of whichever
            // zone is selected at the time.
            OmenPubSubEventBase<ChassisLightingEvents<ZoneData>, ZoneData>.Instance.Subscribe(LightingObjectChangeHandler);
            #endregion
            LightStudioDataContext = new OmenLightStudioDataContext("Tracer", BasicLightingCallback);
        }
        #endregion

        #region Theming

        #endregion
        #region Module infomation
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        /// <summary>
        /// A new MenuItem is built on every get, so bindings never share a header instance.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                return new MenuItem
                {
                    MenuName = Resources.Text_Lighting
                };
            }
        }
        public string BackgroundImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }
        #endregion
        #region ModeMenu_Zone
        public ObservableCollection<MenuItem> ExteriorModeMenu
        {
            get
            {
                return _exteriorModeMenu;
            }

            set
            {
                SetProperty(ref _exteriorModeMenu, value);
            }
        }
        public ObservableCollection<MenuItem> InteriorModeMenu
        {
            get
            {
                return _interiorModeMenu;
            }

            set
            {
                SetProperty(ref _interiorModeMenu, value);
            }
        }
        public ObservableCollection<MenuItem> ExteriorModeMenu_OneZone
        {
            get
            {
                return _exteriorModeMenu_oneZone;
            }

            set
            {
                SetProperty(ref _exteriorModeMenu_oneZone, value);
            }
        }
        public ObservableCollection<MenuItem> ExteriorModeMenu_TwoZone
        {
            get
            {
                return _exteriorModeMenu_twoZone;
            }

            set
            {
                SetProperty(ref _exteriorModeMenu_twoZone, value);
            }
        }
        #endregion
        #region Binding
        /// <summary>
        /// Builds the Wake and Sleep buttons with a shared group name, so only one can be checked,
        /// and Wake starts checked. MenuData holds the enum name, such as "Sleep", which
        /// OnWakeSleepModeChange parses. OnNavigatedTo calls this again to publish a fresh
        /// collection.
        /// </summary>
        private ObservableCollection<IMenuItem> GetTopMenuCollection()
        {
            string groupName = "TracerNavGroup";
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_ActiveMode,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode@3x.png",
                    MenuChecked = true,
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode_active@3x.png",
                    MenuData = WakeSleepMode.Wake.ToString(),
                    MenuGroupName = groupName,
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = WakeSleepClickCommand,

                },
                new MenuItem
                {
                    MenuName = Resources.Text_SleepMode,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode@3x.png",
                    MenuChecked = false,
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode_Active@3x.png",
                    MenuData = WakeSleepMode.Sleep.ToString(),
                    MenuGroupName = groupName,
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = WakeSleepClickCommand
                },
            };
        }
        /// <summary>
        /// Two-zone variant. It creates a binding entry per zone, each with a single number button,
        /// a single image item, a hidden zone-visibility item and an empty system-vital item. It
        /// also fills both layout image collections used by OneOrTwoZoneDetection.
        /// </summary>
        private Dictionary<Zone, LightingZoneBindingValue> GetBindingDataCollection()
        {
            Dictionary<Zone, LightingZoneBindingValue> zoneMenuCollection = new Dictionary<Zone, LightingZoneBindingValue>();
            // Both brushes are parsed from the same color string, so both zones start with the
            // same polygon color.
            SolidColorBrush _exteriorColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#FF0000");
            SolidColorBrush _InteriorColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#FF0000");
            LightingZoneBindingValue bindingding_exterior = new LightingZoneBindingValue(Zone.Exterior);
            bindingding_exterior.NumberMenuItem = GetNumberCollection(Zone.Exterior);
            bindingding_exterior.ImageMenuItem = GetImageCollection(Zone.Exterior, _InteriorColor, string.Empty);
            // The zone name goes into MenuName, there is no command, and it starts hidden;
            // ZoneClickCommandExecute later shows exactly one of these.
            bindingding_exterior.ZoneVisibility = GetMenuItem(Zone.Exterior.ToString(), null, string.Empty, null, string.Empty, false);
            bindingding_exterior.ThemeColorTable = ColorTableHelper.ThemeColorTable;
            bindingding_exterior.SystemVitalInfo = GetMenuItem(string.Empty, null, string.Empty, null, string.Empty, false);

            LightingZoneBindingValue bindingding_interior = new LightingZoneBindingValue(Zone.Interior);
            bindingding_interior.NumberMenuItem = GetNumberCollection(Zone.Interior);
            bindingding_interior.ImageMenuItem = GetImageCollection(Zone.Interior, _exteriorColor, string.Empty);
            bindingding_interior.ZoneVisibility = GetMenuItem(Zone.Interior.ToString(), null, string.Empty, null, string.Empty, false);
            bindingding_interior.ThemeColorTable = ColorTableHelper.ThemeColorTable;
            bindingding_interior.SystemVitalInfo = GetMenuItem(string.Empty, null, string.Empty, null, string.Empty, false);

         
            zoneMenuCollection.Add(Zone.Interior, bindingding_interior);
            zoneMenuCollection.Add(Zone.Exterior, bindingding_exterior);
            // These collections differ from the per-zone image items only by image path.
            // OneOrTwoZoneDetection assigns one of them to the exterior entry according to layout.
            ImageMenuItem_TwoZone = GetImageCollection(Zone.Exterior, _InteriorColor, "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco.png");
            ImageMenuItem_OneZone = GetImageCollection(Zone.Exterior, _InteriorColor, "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco_inverted.png");
            return zoneMenuCollection;
        }
        /// <summary>
        /// One-zone variant. Only Exterior is added, so Interior lookups on this dictionary throw
        /// KeyNotFoundException. Only ImageMenuItem_OneZone is filled here.
        /// </summary>
        private Dictionary<Zone, LightingZoneBindingValue> GetBindingDataCollection_OneZone()
        {
            Dictionary<Zone, LightingZoneBindingValue> zoneMenuCollection = new Dictionary<Zone, LightingZoneBindingValue>();
            SolidColorBrush _exteriorColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#FF0000");
            LightingZoneBindingValue bindingding_exterior = new LightingZoneBindingValue(Zone.Exterior);
            bindingding_exterior.NumberMenuItem = GetNumberCollection(Zone.Exterior);
            bindingding_exterior.ImageMenuItem = GetImageCollection(Zone.Exterior, _exteriorColor, "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco_inverted.png");
            bindingding_exterior.ZoneVisibility = GetMenuItem(Zone.Exterior.ToString(), null, string.Empty, null, string.Empty, false);
            bindingding_exterior.ThemeColorTable = ColorTableHelper.ThemeColorTable;
            bindingding_exterior.SystemVitalInfo = GetMenuItem(string.Empty, null, string.Empty, null, string.Empty, false);

            zoneMenuCollection.Add(Zone.Exterior, bindingding_exterior);
            ImageMenuItem_OneZone = GetImageCollection(Zone.Exterior, _exteriorColor, "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco_inverted.png");
            return zoneMenuCollection;
        }


        /// <summary>
        /// Builds Static, Animation and Off buttons. MenuData carries the MenuMode name that
        /// ModeMenuChange parses, and the zone name is used as the group, so each zone's buttons
        /// form their own selection group.
        /// </summary>
        private ObservableCollection<MenuItem> GetModeMenuCollection(Zone groupName, DelegateCommand<string> command)
        {
            Style style = ResourceHelper.ResourceDictionary["TracerModeMenuButtonStyle"] as Style;
            return new ObservableCollection<MenuItem>
            {
                GetMenuItem(Resources.Text_Static, command, MenuMode.Static.ToString(), style, groupName.ToString()),
                GetMenuItem(Resources.Text_Animation, command, MenuMode.Animation.ToString(), style, groupName.ToString()),
                GetMenuItem(Resources.Text_Off, command, MenuMode.Off.ToString(), style, groupName.ToString())
            };
        }
        /// <summary>
        /// Returns exactly one item. ZoneClickCommandExecute reads index 0, so this collection must
        /// never be empty. MenuName is the zone's numeric enum value as text, while MenuData is the
        /// zone name used for parsing.
        /// </summary>
        private ObservableCollection<LightingMenuItem> GetNumberCollection(Zone zone)
        {
            ObservableCollection<LightingMenuItem> numberMenuCollection = new ObservableCollection<LightingMenuItem>();
            numberMenuCollection.Add(new LightingMenuItem
            {
                MenuName = ((byte)zone).ToString(),
                MenuVisibility = true,
                MenuImage = "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco.png",
                MenuData = zone.ToString(),
                MenuLightingCommand = ZoneClickCommand
            });
            return numberMenuCollection;
        }
        /// <summary>
        /// Visibility defaults to true; the binding builders pass false so zone and system-vital
        /// items start hidden.
        /// </summary>
        private MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style, string group, bool visibility = true)
        {
            return new MenuItem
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
        /// Returns one image item per zone, wired to the zone click command. The zone name in
        /// MenuData is what ZoneClickCommandExecute parses when the image is clicked.
        /// </summary>
        private ObservableCollection<LightingZoneMenuItem> GetImageCollection(Zone zone, SolidColorBrush color, string imagePath)
        {
            ObservableCollection<LightingZoneMenuItem> imageCollection = new ObservableCollection<LightingZoneMenuItem>();
            imageCollection.Add(new LightingZoneMenuItem
            {
                MenuName = ((byte)zone).ToString(),
                MenuLightingCommand = ZoneClickCommand,
                MenuVisibility = true,
                MenuData = zone.ToString(),
                MenuPolygonBrush = color,
                MenuImage = imagePath
            });
            return imageCollection;
        }
        #endregion
        #region Command Execute

        /// <summary>
        /// 切换一区和2区
        /// </summary>
        private void OneOrTwoZoneDetection()
        {
            // Sleep always uses the one-zone layout whatever the hardware supports. Wake follows
            // IsTwoZoneSupportFlag.
            switch (SelectedWakeSleepMode)
            {
                case WakeSleepMode.Wake:
                    if (IsTwoZoneSupportFlag)
                    {
                        // The chained assignment stores the same collection in the binding entry
                        // and in the bound property, so both refer to one instance.
                        ImageExterior = BindingDataCollection[Zone.Exterior].ImageMenuItem = ImageMenuItem_TwoZone;
                        ExteriorModeMenu = BindingDataCollection[Zone.Exterior].ModeMenuCollection = ExteriorModeMenu_TwoZone;
                        InteriorModeMenu = BindingDataCollection[Zone.Interior].ModeMenuCollection = InteriorModeMenu;
                    }
                    else
                    {
                        ImageExterior = BindingDataCollection[Zone.Exterior].ImageMenuItem = ImageMenuItem_OneZone;
                        ExteriorModeMenu_OneZone = BindingDataCollection[Zone.Exterior].ModeMenuCollection = ExteriorModeMenu_OneZone;
                    }
                    LayoutOneZone = !IsTwoZoneSupportFlag;
                    LayoutTwoZone = IsTwoZoneSupportFlag;
                    break;
                case WakeSleepMode.Sleep:
                    LayoutOneZone = true;
                    LayoutTwoZone = false;
                    ImageExterior = BindingDataCollection[Zone.Exterior].ImageMenuItem = ImageMenuItem_OneZone;
                    ExteriorModeMenu_OneZone = BindingDataCollection[Zone.Exterior].ModeMenuCollection = ExteriorModeMenu_OneZone;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// obj is a WakeSleepMode name such as "Wake". Enum.Parse throws on an unknown name, and
        /// the callers that run this after start-up wrap it in try/catch.
        /// </summary>
        private void OnWakeSleepModeChange(string obj)
        {
            if (isInit) return;
            WakeSleepMode mode = (WakeSleepMode)System.Enum.Parse(typeof(WakeSleepMode), obj.ToString());
            SelectedWakeSleepMode = mode;
            WakeSleepData data = CacheDataCollection[mode];
            // Restores the zone remembered for this mode, so switching Wake and Sleep back and
            // forth keeps each mode's own zone.
            SelectedZone = data.SelectZone;
            // The layout is swapped before the loop, so the exterior entry already holds the right
            // image collection when the lighting object is pushed into it.
            OneOrTwoZoneDetection();
            // Every zone stored in this mode's cache is pushed into the binding with the same key.
            // A cached zone missing from BindingDataCollection, such as Interior in one-zone
            // setups, would throw here.
            foreach (var item in data.ZoneDataCollection.Values)
            {
                var _zone = item.LightingZone;

                var _objData = item.GetCurrentLightingObj();
                BindingDataCollection[_zone].UpdateImageBtnBinding(_objData);

                var mode_current = item.GetCurrentSelectMode();
                BindingDataCollection[SelectedZone].SetSelectMode(mode_current);
            }
            // Published only after the cache and bindings are updated, so subscribers see a
            // consistent selection.
            OmenPubSubEventBase<ChassisLightingEvents<WakeSleepMode>, WakeSleepMode>.Instance.Publish(SelectedWakeSleepMode);

            // Passes the Zone value boxed as object; ZoneClickCommandExecute parses
            // obj.ToString(), so both an enum value and a zone name string work.
            ZoneClickCommandExecute(SelectedZone);
            IsSupportLightStudio = SelectedWakeSleepMode == WakeSleepMode.Wake;
        }

        /// <summary>
        /// obj comes from MenuData as a zone name, or from OnWakeSleepModeChange as a Zone value.
        /// The choice is written back into the cache so this wake/sleep mode restores it later.
        /// </summary>
        private void ZoneClickCommandExecute(object obj)
        {
            SelectedZone = (Zone)System.Enum.Parse(typeof(Zone), obj.ToString());
            CurrentWSData.SelectZone = SelectedZone;
            // Clearing every entry first and then setting the selected one leaves exactly one zone
            // visible and checked.
            foreach (var item in BindingDataCollection.Values)
            {
                item.ZoneVisibility.MenuVisibility = false;
                item.NumberMenuItem[0].MenuChecked = false;
            }
            BindingDataCollection[SelectedZone].ZoneVisibility.MenuVisibility = true;
            BindingDataCollection[SelectedZone].NumberMenuItem[0].MenuChecked = true;
            OmenPubSubEventBase<ChassisLightingEvents<Zone>, Zone>.Instance.Publish(SelectedZone);
            // Re-applies the lighting mode saved for this zone through ModeMenuChange, which also
            // swaps the settings panel and publishes the mode.
            var mode = CurrentWSData.ZoneDataCollection[SelectedZone].GetCurrentSelectMode();
            ModeMenuChange(mode.ToString());
        }
        /// <summary>
        /// Reached from the mode buttons with names such as "Animation" and from
        /// ZoneClickCommandExecute. The chosen mode is stored in the zone data for the current
        /// wake/sleep mode and selected zone.
        /// </summary>
        private void ModeMenuChange(string obj)
        {
            var mode = (MenuMode)System.Enum.Parse(typeof(MenuMode), obj);
            SelectMode = mode;
            CurrentZoneDataCollection.SetCurrentSelectMode(SelectMode);
            BindingDataCollection[SelectedZone].SetSelectMode(SelectMode);
            ShowLightingControlUI(SelectMode);
            OmenPubSubEventBase<ChassisLightingEvents<MenuMode>, MenuMode>.Instance.Publish(SelectMode);
        }
        /// <summary>
        /// Any value other than the three listed leaves the current panel unchanged.
        /// </summary>
        private void ShowLightingControlUI(MenuMode mode)
        {
            switch (mode)
            {
                case MenuMode.Static:
                    LightingSettingControl = _modeStatic;
                    break;
                case MenuMode.Animation:
                    LightingSettingControl = _modeAnimation;
                    break;
                case MenuMode.Off:
                    LightingSettingControl = _modeOff;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Switching zone
        /// <summary>
        /// The incoming data is applied to the binding for SelectedZone.
        /// </summary>
        private void LightingObjectChangeHandler(ZoneData obj)
        {
            BindingDataCollection[SelectedZone].UpdateImageBtnBinding(obj);
        }
        #endregion

        #region INavigationAware
        /// <summary>
        /// Clears isInit first so the following OnWakeSleepModeChange does the full refresh. Any
        /// exception from this sequence is swallowed, leaving the page as it was.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                isInit = false;
                // Sends a newly built top menu to the shell's third-level menu; OnNavigatedFrom
                // clears it by publishing null.
                Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(GetTopMenuCollection());
                OnWakeSleepModeChange(SelectedWakeSleepMode.ToString());
                LightStudioDataContext.UpdateVisibility();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Always true, so navigation reuses this instance and its cached selection.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Interior animation is stopped only in the two-zone layout, because the one-zone
        /// dictionary has no Interior entry.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            try
            {
                Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
                BindingDataCollection[Zone.Exterior].StopAnimation();
                if (IsTwoZoneSupportFlag)
                {
                    BindingDataCollection[Zone.Interior].StopAnimation();
                }
            }
            catch
            {
            }
        }
        #endregion
        #region analytics

        #endregion
        #region IOmenWindowEventAware Members
       
        /// <summary>
        /// Never blocks closing the window.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Normal replays the wake/sleep refresh, which does nothing before the first navigation
        /// because isInit is still true. Minimized stops animations the same way OnNavigatedFrom
        /// does. Other states are ignored.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    try
                    {
                        OnWakeSleepModeChange(SelectedWakeSleepMode.ToString());
                    }
                    catch
                    {
                    }
                    break;
                case WindowState.Minimized:
                    try
                    {
                        BindingDataCollection[Zone.Exterior].StopAnimation();
                        if (IsTwoZoneSupportFlag)
                        {
                            BindingDataCollection[Zone.Interior].StopAnimation();
                        }
                    }
                    catch
                    {
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
