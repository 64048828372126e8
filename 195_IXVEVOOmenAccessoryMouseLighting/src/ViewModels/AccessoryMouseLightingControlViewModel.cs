/*
 * Drives a two-zone mouse lighting page: each zone, wheel and logo, has a mode menu, a zone button
 * and a colour swatch, plus one shared settings control for the selected mode. The constructor
 * loads cached per-zone data from the model, builds a LightingZoneBindingValue per zone, creates
 * the four mode controls and subscribes to lighting-object and device-change events. A zone click
 * publishes that zone's data and then runs the mode click, which swaps the settings control,
 * replaces the cache entry with a clone carrying the new mode and refreshes the binding. Edits
 * from the mode controls come back through LightingObjectChangeHandler into the cache. Apply and
 * Discard go through the model, log analytics, and then re-evaluate the button states.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.AccessoryMouseLightingModule.Views;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using Prism.Regions;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;
using System.Windows.Interop;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class AccessoryMouseLightingControlViewModel : BindableBase, IOmenWindowEventAware, INavigationAware
    {
        /// <summary>
        /// Remembers that an attach was already handled, so repeated device-change notifications
        /// while the mouse stays attached do nothing; cleared on detach.
        /// </summary>
        private bool isMousePlugin = false;
        /// <summary>
        /// Chosen by HPA_ApplyOrDiscardClickedFactory just before each use; stays null when no
        /// analytics handler matches the action and mode.
        /// </summary>
        private HPA_ApplyOrDiscardCmd applyOrDiscardcmd;
        #region Backgound
        private string _backgroundImage;
        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { SetProperty(ref _backgroundImage, value); }
        }

        private string _mouseImage;
        public string MouseImage
        {
            get { return _mouseImage; }
            set { SetProperty(ref _mouseImage, value); }
        }

        #endregion

        #region LightCom
        /// <summary>
        /// The four mode controls are created once in the constructor and reused;
        /// LightingSettingControl always points at one of them or at nothing before the first mode
        /// click.
        /// </summary>
        private UIElement _modeStatic;
        private UIElement _modeAnimation;
        private UIElement _modeDPI;
        private UIElement _modeOff;
        private UIElement _lightingSettingControl;
        public UIElement LightingSettingControl
        {
            get => _lightingSettingControl;
            set
            {
                SetProperty(ref _lightingSettingControl, value);
            }
        }
        #endregion


        #region ->

        /// <summary>
        /// Used as the analytics event category in every tracking call below.
        /// </summary>
        private const string category = "Mouse";

        private const int HpaHitDefault = 1;

        /// <summary>
        /// True until the first OnNavigatedTo finishes; while true, SyncAnimationOfTwoZone returns
        /// at once, so the initial zone clicks do not restart animations.
        /// </summary>
        private bool isInit = true;

        /// <summary>
        /// Raised while this view model itself pushes zone data out, so LightingObjectChangeHandler
        /// still updates the cache but skips the swatch and button refresh for those echoes.
        /// </summary>
        private bool ZoneDataApplying;


        /// <summary>
        /// The setter raises no change notification, so the collection is meant to be assigned
        /// once, in the constructor, before the view binds.
        /// </summary>
        private ObservableCollection<LightingMenuItem> _zoneBtnWheel;
        public ObservableCollection<LightingMenuItem> ZoneBtnWheel
        {
            get { return _zoneBtnWheel; }
            set { _zoneBtnWheel = value; }
        }


        private ObservableCollection<LightingMenuItem> _zoneBtnLogo;
        public ObservableCollection<LightingMenuItem> ZoneBtnLogo
        {
            get { return _zoneBtnLogo; }
            set { _zoneBtnLogo = value; }
        }





        #endregion

        #region <-
        /// <summary>
        /// Like the zone-button collections, this property does not notify on set; only the items
        /// inside it change later.
        /// </summary>
        private ObservableCollection<LightingZoneMenuItem> _imageLogo;
        public ObservableCollection<LightingZoneMenuItem> ImageLogo
        {
            get { return _imageLogo; }
            set { _imageLogo = value; }
        }

        private ObservableCollection<LightingZoneMenuItem> _imageWheel;
        public ObservableCollection<LightingZoneMenuItem> ImageWheel
        {
            get { return _imageWheel; }
            set { _imageWheel = value; }
        }
        #endregion


        #region 这边是右下角的区域
        /// <summary>
        /// Index 0 is Discard and index 1 is Apply, as built by GetCommonButtonCollection;
        /// ShowApplyBtn and ShowDiscardBtn depend on that order.
        /// </summary>
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set
            {
                SetProperty(ref _commonButtonCollection, value);
            }
        }
        #endregion

        #region 两个Menu的按钮显示Hidden
        /// <summary>
        /// Per-zone hidden menu items taken from the binding values; created with visibility false.
        /// </summary>
        private MenuItem _zoneWheel;
        public MenuItem ZoneVisibilityWheel
        {
            get => _zoneWheel;
            set
            {
                SetProperty(ref _zoneWheel, value);
            }
        }

        private MenuItem _zoneLogo;
        public MenuItem ZoneVisibilityLogo
        {
            get => _zoneLogo;
            set
            {
                SetProperty(ref _zoneLogo, value);
            }
        }
        #endregion


        #region 顶部模组名称
        public IMenuItem ModuleHeader { get; set; }

        
        private IMenuItem GetModuleHeader()
        {
            return new MenuItem() { MenuName = Properties.Resources.Text_Title };
        }
        #endregion


        #region 顶部菜单Static , Animation ....
        


        private ObservableCollection<IMenuItem> _modeMenuCollection_wheel;
        public ObservableCollection<IMenuItem> ModeMenuCollection_Wheel
        {
            get { return _modeMenuCollection_wheel; }
            set
            {
                SetProperty(ref _modeMenuCollection_wheel, value);
            }
        }


        private ObservableCollection<IMenuItem> _modeMenuCollection_logo;
        public ObservableCollection<IMenuItem> ModeMenuCollection_Logo
        {
            get { return _modeMenuCollection_logo; }
            set
            {
                SetProperty(ref _modeMenuCollection_logo, value);
            }
        }


        /// <summary>
        /// The commands are created lazily on first access, which happens while the constructor
        /// builds the menus, so every menu item shares one instance per command.
        /// </summary>
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        private DelegateCommand<object> _zoneMenuClickCommand;
        private DelegateCommand<object> ZoneMenuClickCommand => _zoneMenuClickCommand ?? (_zoneMenuClickCommand = new DelegateCommand<object>(ZoneButtonClick));

        private DelegateCommand<string> _discard_applyCommand;
        private DelegateCommand<string> DiscardApplyMenuClickCommand => _discard_applyCommand ?? (_discard_applyCommand = new DelegateCommand<string>(DiscardApplyMenuClick));

        IAccessoryMouseLightingControlModel _accessoryMouseModel;
        /// <summary>
        /// Gets or sets the widget and LED data.
        /// </summary>
        private Dictionary<Zone, LightingZoneBindingValue> BindingDataCollection { get; set; }
        /// <summary>
        /// Working per-zone data keyed by zone, each holding a data set per mode plus the selected
        /// mode; edits land here before Apply.
        /// </summary>
        private Dictionary<Zone, ZoneData> CacheDataCollection;

        private readonly Dictionary<MouseMode, string> cd31Value = new Dictionary<MouseMode, string> { { MouseMode.Animation, "Animation" }, { MouseMode.Static, "Static" }, { MouseMode.Off, "OFF" }, { MouseMode.DPI, "DPI" }, { MouseMode.None, string.Empty } };
        /// <summary>
        /// None until the first ZoneButtonClick; lighting changes for any other zone are cached but
        /// do not touch the UI.
        /// </summary>
        private Zone CurrentSelectZone = Zone.None;
        private MouseMode CurrentSelectMode = MouseMode.None;

        private string moduleName = Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMouseModuleName;
        #endregion
        
        /// <summary>
        /// Order matters: the model must initialise before its cache is read, and the cache must be
        /// set before GetBindingDataCollection, which reads the selected mode and colour of both
        /// Wheel and Logo from it.
        /// </summary>
        public AccessoryMouseLightingControlViewModel(IAccessoryMouseLightingControlModel accessoryMouseModel)
        {
            _accessoryMouseModel = accessoryMouseModel;
            _accessoryMouseModel.InitializeMouseData();
            /* Init BackGround */
            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            MouseImage = "/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/mouse_blank_v2.png";
            /* Init Header */
            ModuleHeader = GetModuleHeader();
            /* Init Common */
            CommonButtonCollection = GetCommonButtonCollection();


            // The binding step below indexes Zone.Wheel and Zone.Logo directly, so this collection
            // must hold both keys.
            CacheDataCollection = _accessoryMouseModel.GetCacheDataCollection();
            BindingDataCollection = GetBindingDataCollection();
            /* Init Wheel Part*/
            ModeMenuCollection_Wheel = BindingDataCollection[Zone.Wheel].ModeMenuCollection;
            ZoneBtnWheel = BindingDataCollection[Zone.Wheel].NumberMenuItem;
            ImageWheel = BindingDataCollection[Zone.Wheel].ImageMenuItem;
            ZoneVisibilityWheel = BindingDataCollection[Zone.Wheel].ZoneVisibility;


            /* Init Logo Part*/
            ModeMenuCollection_Logo = BindingDataCollection[Zone.Logo].ModeMenuCollection;
            ZoneBtnLogo = BindingDataCollection[Zone.Logo].NumberMenuItem;
            ImageLogo = BindingDataCollection[Zone.Logo].ImageMenuItem;
            ZoneVisibilityLogo = BindingDataCollection[Zone.Logo].ZoneVisibility;

            /* Lighting Control */
            _modeStatic = new MouseStaticModeControl();
            _modeAnimation = new MouseAnimationModeControl();
            _modeDPI = new MouseDPIModeControl();
            _modeOff = new MouseOffModeControl();
            // Edits made in the mode controls arrive here as lighting objects; see
            // LightingObjectChangeHandler.
            OmenPubSubEventBase<AccessoryMouseLightingEvents<BaseLightingObject>, BaseLightingObject>.Instance.Subscribe(LightingObjectChangeHandler);
            Core.Common.OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// 防止触发多余的事件
        /// </summary>
        private void DeviceChangeEventHandler(Core.Common.DeviceChangeEventObject obj)
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the thread that raises the device
            // event, so the body runs later on that same thread.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                var accType = Core.Model.Device.Models.AccessoryEnums.AccessoryType.Mouse;
                if (Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(accType))
                {
                    // Only the first attach notification in a row goes further; the flag is
                    // cleared again in the detach branch.
                    if (isMousePlugin)
                    {
                        return;
                    }
                    isMousePlugin = true;
                    // If either zone holds changes that differ from the origin data, the reset is
                    // skipped so those edits survive the re-plug; otherwise the model resets both
                    // zone effects.
                    if (_accessoryMouseModel.IsDifferentWithOriginData(Zone.Wheel) || 
                        _accessoryMouseModel.IsDifferentWithOriginData(Zone.Logo))
                    {
                        return;
                    }
                    _accessoryMouseModel.ResetTwoZoneEffect();
                }
                else
                {
                    isMousePlugin = false;
                }
                    
            }));
        }

        /// <summary>
        /// Every event writes the object into the cache under its zone and mode, whatever zone is
        /// selected; only for the selected zone, and only when not inside this view model's own
        /// publish, are the swatch, animations and buttons refreshed.
        /// </summary>
        private void LightingObjectChangeHandler(BaseLightingObject obj)
        {


            Zone zone = obj.LightingZone;
            CacheDataCollection[zone].LightingPartDataSets[obj.Mode] = obj;

            if (zone != CurrentSelectZone) { return; }


            if (ZoneDataApplying) { return; }
            BindingDataCollection[zone].UpdateImageBtnBinding(obj.Data);

            SyncAnimationOfTwoZone();
            ShowApplyBtn();
            ShowDiscardBtn();
        }





        #region OMEN

        /// <summary>
        /// HPA_ZoneButtonClick
        /// </summary>
        private void ZoneButtonClick(object obj)
        {
            // Parsing obj.ToString() accepts both a Zone value, as passed from OnNavigatedTo, and
            // the zone name string carried in a menu item's MenuData, such as "Wheel"; an unknown
            // name makes Enum.Parse throw.
            Zone zone = (Zone)Enum.Parse(typeof(Zone), obj.ToString());
            CurrentSelectZone = zone;

            // Handler events raised while the zone data is being published skip the UI refresh;
            // the mode click below performs it once instead.
            ZoneDataApplying = true;
            // Every zone button is unchecked first, then only the selected one is checked, so
            // exactly one shows as selected.
            foreach (LightingZoneBindingValue temp in BindingDataCollection.Values)
            {
                temp.SetNumberBtnChecked(false);
            }
            ZoneData g_lightingModeByZone = CacheDataCollection[CurrentSelectZone];

            LightingZoneBindingValue visualBindValue = BindingDataCollection[CurrentSelectZone];
            visualBindValue.SetNumberBtnChecked(true);
            // Publishing the selected zone's data lets the mode controls load that zone's
            // settings.
            OmenPubSubEventBase<AccessoryMouseLightingEvents<ZoneData>, ZoneData>.Instance.Publish(g_lightingModeByZone);
            ZoneDataApplying = false;

            // Re-runs the mode click with the zone's remembered mode, which swaps in the right
            // settings control and refreshes the swatch and buttons.
            ModeMenuClick(visualBindValue.CurrentSelectMode.ToString());
        }


        /// <summary>
        /// HPA_ModeMenuClick
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            // Mode menu items carry MouseMode names as MenuData, so the parse succeeds for them;
            // any other string throws.
            MouseMode mode = (MouseMode)Enum.Parse(typeof(MouseMode), obj);
            CurrentSelectMode = mode;

            ShowLightingControlUI(CurrentSelectMode);
            #region refresh cache
            #region  Update Cache
            // The mode's data is read before the cache entry is replaced, for the swatch update
            // below.
            object data = CacheDataCollection[CurrentSelectZone].LightingPartDataSets[CurrentSelectMode].Data;
            // The entry is replaced by a clone with the new selected mode rather than changed in
            // place. Example: Wheel on Static, user clicks Animation; the cache gets a Wheel clone
            // whose SelectedMode is Animation, and the swatch is coloured from the Animation data.
            ZoneData zoneDataSet = CacheDataCollection[CurrentSelectZone].Clone() as ZoneData;
            zoneDataSet.SelectedMode = mode;

            CacheDataCollection[CurrentSelectZone] = zoneDataSet;
            #endregion
            #endregion

            #region Binding
            BindingDataCollection[CurrentSelectZone].SetSelectMode(CurrentSelectMode);
            BindingDataCollection[CurrentSelectZone].UpdateImageBtnBinding(data);
            #endregion

            SyncAnimationOfTwoZone();
            ShowApplyBtn();
            ShowDiscardBtn();
        }
        /// <summary>
        /// 初始化阶段判断是两个区域同时开启动画
        /// </summary>
        private void SyncAnimationOfTwoZone()
        {
            // Skipped during initialisation; afterwards every zone's animation is rerun so both
            // zones start in step.
            if (isInit) { return; }
            foreach (LightingZoneBindingValue zone in BindingDataCollection.Values)
            {
                zone.ReRunAnimation();
            }
        }



        private void DiscardApplyMenuClick(string obj)
        {
            // The parameter is the MenuData of a common button, either "Discard" or "Apply".
            CommonButtonActions commonButtonActions = (CommonButtonActions)Enum.Parse(typeof(CommonButtonActions), obj);

            switch (commonButtonActions)
            {
                case CommonButtonActions.Apply:
                    // Apply restarts both animations and sends only the selected zone to the
                    // model, then raises the app-rating condition for hardware.
                    SyncAnimationOfTwoZone();
                    _accessoryMouseModel.SetEffect(CurrentSelectZone);
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    break;
                case CommonButtonActions.Discard:
                    // Discard restores only the current mode's part of the selected zone from the
                    // origin data; edits to the zone's other modes stay in the cache.
                    var originAppliedData = _accessoryMouseModel.GetOriginDataCollection()[CurrentSelectZone];
                    // The clone with the restored part is published so the mode controls show the
                    // origin values, while the cache entry itself is patched in place on the next
                    // lines.
                    var data = CacheDataCollection[CurrentSelectZone].Clone() as ZoneData;
                    data.LightingPartDataSets[CurrentSelectMode] = originAppliedData.LightingPartDataSets[CurrentSelectMode];
                    ZoneDataApplying = true;
                    CacheDataCollection[CurrentSelectZone].LightingPartDataSets[CurrentSelectMode] = originAppliedData.LightingPartDataSets[CurrentSelectMode];
                    OmenPubSubEventBase<AccessoryMouseLightingEvents<ZoneData>, ZoneData>.Instance.Publish(data);
                    BindingDataCollection[CurrentSelectZone].UpdateImageBtnBinding(data.LightingPartDataSets[CurrentSelectMode].Data);
                    ZoneDataApplying = false;
                    break;
                default:
                    break;
            }

            #region key
            // The analytics handler is picked from the origin data's selected mode, and that data
            // is passed to it.
            ZoneData value = _accessoryMouseModel.GetOriginDataCollection()[CurrentSelectZone];
            HPA_ApplyOrDiscardClickedFactory(commonButtonActions, value);
            // The factory leaves the delegate null for Discard in DPI or Off mode and for an
            // unmatched mode, so no event is logged then.
            applyOrDiscardcmd?.Invoke(value);
            #endregion
            ShowApplyBtn();
            ShowDiscardBtn();
        }


        /// <summary>
        /// 显示按钮
        /// </summary>
        private void ShowApplyBtn()
        {

            // Apply is enabled whenever the model reports that the selected zone differs from its
            // origin data in any respect.
            bool isEnable = _accessoryMouseModel.IsDifferentWithOriginData(CurrentSelectZone);
            CommonButtonCollection[1].MenuEnabled = isEnable;

        }


        private void ShowDiscardBtn()
        {
            // Discard is shown only for Animation and Static, and enabled only when that mode's
            // data differs from the origin; in DPI and Off it is hidden.
            if (CurrentSelectMode == MouseMode.Animation || CurrentSelectMode == MouseMode.Static)
            {
                CommonButtonCollection[0].MenuVisibility = true;
                bool isEnable = _accessoryMouseModel.IsDifferentWithOriginData(CurrentSelectZone, CurrentSelectMode);
                CommonButtonCollection[0].MenuEnabled = isEnable;
            }
            else
            {
                CommonButtonCollection[0].MenuVisibility = false;
            }
        }

        /// <summary>
        /// MouseMode.None matches no case and leaves the current settings control in place.
        /// </summary>
        private void ShowLightingControlUI(MouseMode mode)
        {
            switch (mode)
            {
                case MouseMode.Animation:
                    LightingSettingControl = _modeAnimation;
                    break;
                case MouseMode.Static:
                    LightingSettingControl = _modeStatic;
                    break;
                case MouseMode.DPI:
                    LightingSettingControl = _modeDPI;
                    break;
                case MouseMode.Off:
                    LightingSettingControl = _modeOff;
                    break;
            }
        }
        #endregion

        #region Method



        #region Image
        /// <summary>
        /// Builds a one-item collection for the zone's swatch; clicking it runs
        /// ZoneMenuClickCommand with the zone name, the same as the zone button. The style comes
        /// from application resources and is null if the key is missing.
        /// </summary>
        private ObservableCollection<LightingZoneMenuItem> GetImageCollection(Zone lightingPart, string style, SolidColorBrush color)
        {
            return new ObservableCollection<LightingZoneMenuItem>()
            {
                new LightingZoneMenuItem(){
                    MenuName = ((int)lightingPart).ToString(),
                    MenuLightingCommand =ZoneMenuClickCommand,
                    MenuVisibility = true,
                    MenuData = lightingPart.ToString(),
                    MenuPolygonBrush = color,
                    MenuImage = @"/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/OmenIco.png",
                    MenuStyle=Application.Current.Resources[style] as Style,
                },
            };

        }
        #endregion

        #region Get rgba color
        /// <summary>
        /// Returns the brush shown on a zone's swatch for the given mode, or null for None.
        /// </summary>
        private SolidColorBrush GetCurrentSelectingColor(Zone zone, MouseMode mode)
        {
            if (mode == MouseMode.None)
            {
                return null;
            }

            if (mode == MouseMode.Animation)
            {
                var data = CacheDataCollection[zone].LightingPartDataSets[mode].Data as MouseAnimationModeData;
                // The effect list is indexed by the current effect value, and the item's scheme
                // decides where the colour comes from.
                var item = data.EffectList[data.Effect];
                if (KbColorScheme.Themes == item.Scheme) // theme
                {
                    var table = AccessoryColorTableHelper.ThemeColorTable;
                    // For a theme scheme, the swatch uses the first colour of that theme's entry
                    // in the shared theme table.
                    return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(table[item.Themes][0]);
                }
                else if (KbColorScheme.Custom == item.Scheme) // color
                {
                    return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(item.ColorArray[0]);
                }
                // An animation scheme that is neither theme nor custom has no swatch colour.
                return null;
            }
            // For other modes the mode data's string form is parsed as a colour.
            return (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CacheDataCollection[zone].LightingPartDataSets[mode].Data.ToString());

        }
        #endregion

        #region Top Button
        /// <summary>
        /// Builds the one-item zone button for a zone: its name is the zone's integer value and its
        /// data the zone name parsed back in ZoneButtonClick.
        /// </summary>
        private ObservableCollection<LightingMenuItem> GetNumberCollection(Zone lightingPart)
        {
            var style = Application.Current.Resources["MouseZoneButtonStyleV2"] as Style;

            return new ObservableCollection<LightingMenuItem>()
            {
                new LightingMenuItem(){
                    MenuName = ((int)lightingPart).ToString(),
                    MenuVisibility = true,
                    MenuImage=@"/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/OmenIco.png",
                    MenuData=lightingPart.ToString(),
                    MenuLightingCommand=ZoneMenuClickCommand,
                    MenuStyle=style
                },
            };
        }
        #endregion

        #region  Binding Data


        /// <summary>
        /// Builds the binding values for both zones from the cache's selected modes, with swatch
        /// brushes from GetCurrentSelectingColor.
        /// </summary>
        private Dictionary<Zone, LightingZoneBindingValue> GetBindingDataCollection()
        {
            Dictionary<Zone, LightingZoneBindingValue> dic = new Dictionary<Zone, LightingZoneBindingValue>();
            // With no cache, an empty dictionary comes back and no zone is built.
            if (CacheDataCollection == null) { return dic; }
            MouseMode currentWheelMode = CacheDataCollection[Zone.Wheel].SelectedMode;
            MouseMode currentLogoMode = CacheDataCollection[Zone.Logo].SelectedMode;
            SolidColorBrush selectedWheelColor = GetCurrentSelectingColor(Zone.Wheel, currentWheelMode);
            SolidColorBrush selectedLogoColor = GetCurrentSelectingColor(Zone.Logo, currentLogoMode);
            LightingZoneBindingValue lightingZone_Wheel = new LightingZoneBindingValue(Zone.Wheel);
            lightingZone_Wheel.CurrentSelectMode = currentWheelMode;
            lightingZone_Wheel.ModeMenuCollection = GetModeMenuCollection(Zone.Wheel);
            lightingZone_Wheel.NumberMenuItem = GetNumberCollection(Zone.Wheel);
            lightingZone_Wheel.ImageMenuItem = GetImageCollection(Zone.Wheel, "MouseZoneLightingWheelStyle", selectedWheelColor);
            // The visibility item has no command, no data or group, and starts hidden.
            lightingZone_Wheel.ZoneVisibility = GetMenuItem(Zone.Wheel.ToString(), null, string.Empty, null, string.Empty, false);
            lightingZone_Wheel.ThemeColorTable = AccessoryColorTableHelper.ThemeColorTable;
            lightingZone_Wheel.DPIColorTable = AccessoryColorTableHelper.DPIColorTable;

            LightingZoneBindingValue lightingZone_Logo = new LightingZoneBindingValue(Zone.Logo);
            lightingZone_Logo.CurrentSelectMode = currentLogoMode;
            lightingZone_Logo.ModeMenuCollection = GetModeMenuCollection(Zone.Logo);
            lightingZone_Logo.NumberMenuItem = GetNumberCollection(Zone.Logo);
            lightingZone_Logo.ImageMenuItem = GetImageCollection(Zone.Logo, "MouseZoneLightingLogoStyleUIRefresh", selectedLogoColor);
            lightingZone_Logo.ZoneVisibility = GetMenuItem(Zone.Logo.ToString(), null, string.Empty, null, string.Empty, false);
            lightingZone_Logo.ThemeColorTable = AccessoryColorTableHelper.ThemeColorTable;
            lightingZone_Logo.DPIColorTable = AccessoryColorTableHelper.DPIColorTable;


            dic.Add(Zone.Wheel, lightingZone_Wheel);
            dic.Add(Zone.Logo, lightingZone_Logo);
            return dic;
        }



        #endregion

        #region ModeMenus
        /// <summary>
        /// Builds the four mode items in the order Static, Animation, DPI, Off; each carries its
        /// MouseMode name as data for ModeMenuClick and the zone name as its group.
        /// </summary>
        private ObservableCollection<IMenuItem> GetModeMenuCollection(Zone groupName)
        {
            Style menu_btn = Application.Current.Resources["MouseModeMenuButtonStyle"] as Style;

            return new ObservableCollection<IMenuItem>()
            {
                GetMenuItem(Properties.Resources.Text_Static, ModeMenuClickCommand,MouseMode.Static.ToString(),menu_btn,groupName.ToString()),
                GetMenuItem(Properties.Resources.Text_Animation, ModeMenuClickCommand,MouseMode.Animation.ToString(),menu_btn,groupName.ToString()),
                GetMenuItem(Properties.Resources.Text_DPI, ModeMenuClickCommand,MouseMode.DPI.ToString(),menu_btn,groupName.ToString()),
                GetMenuItem(Properties.Resources.Text_Off, ModeMenuClickCommand,MouseMode.Off.ToString(),menu_btn,groupName.ToString()),
            };

        }
        #endregion

        #region common buttons

        /// <summary>
        /// Discard is added first and Apply second; the Show methods address them by these indexes.
        /// </summary>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            ObservableCollection<IMenuItem> commonButtonCollection = new ObservableCollection<IMenuItem>();
            Style discardbtn = Application.Current.Resources["StyleIntelOCButtonV2"] as Style;
            commonButtonCollection.Add(
                GetMenuItem(Properties.Resources.Text_Discard, DiscardApplyMenuClickCommand, CommonButtonActions.Discard.ToString(), discardbtn, string.Empty)
                );
            commonButtonCollection.Add(
                GetMenuItem(Properties.Resources.Text_Apply, DiscardApplyMenuClickCommand, CommonButtonActions.Apply.ToString(), discardbtn, string.Empty)
                );

            return commonButtonCollection;

        }




        /// <summary>
        /// All menu items are built here; visibility defaults to true unless a caller passes false.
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
                MenuVisibility = visibility,
            };
        }

        #endregion
        #region Block


        /// <summary>
        /// HPA_SelectAMode
        /// </summary>
        private void HPA_SelectAMode(string obj)
        {

            Dictionary<MouseMode, string> eventActions = new Dictionary<MouseMode, string>();
            eventActions.Add(MouseMode.Animation, "AnimationModeClicked");
            eventActions.Add(MouseMode.Static, "StaticModeClicked");
            eventActions.Add(MouseMode.Off, "OFF");
            eventActions.Add(MouseMode.DPI, "DPIModeClicked");
            eventActions.Add(MouseMode.None, string.Empty);
            MouseMode mode = (MouseMode)Enum.Parse(typeof(MouseMode), obj);
            string eventAction = eventActions[mode];

            // A new GUID per call ties the custom dimension and the tracked event together.
            string trackID = Guid.NewGuid().ToString();
            Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, moduleName);
            string label_Default = "N/A";
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, eventAction, label_Default);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Mouse, Action={eventAction}");

        }

        private delegate void HPA_ApplyOrDiscardCmd(ZoneData obj);
        /// <summary>
        /// The delegate is cleared first so a handler from an earlier click is never reused. Apply
        /// maps Animation, DPI or Off, and Static to a handler; Discard maps only Animation and
        /// Static.
        /// </summary>
        private void HPA_ApplyOrDiscardClickedFactory(CommonButtonActions buttonActions, ZoneData HPAZoneData)
        {
            applyOrDiscardcmd = null;
            switch (buttonActions)
            {
                case CommonButtonActions.Apply:
                    switch (HPAZoneData.SelectedMode)
                    {
                        case MouseMode.Animation:
                            applyOrDiscardcmd = HPA_ApplyClickedAnimationMode;    //动画模式
                            break;
                        case MouseMode.DPI:
                        case MouseMode.Off:
                            applyOrDiscardcmd = HPA_ApplyClickedDpiAndOffMode;
                            break;
                        case MouseMode.Static:
                            applyOrDiscardcmd = HPA_ApplyClickedStaticMode;       //静态模式
                            break;
                    }
                    break;
                case CommonButtonActions.Discard:
                    switch (HPAZoneData.SelectedMode)
                    {
                        case MouseMode.Animation:
                            applyOrDiscardcmd = HPA_DiscardChangesClickedAnimationMode;    //动画模式
                            break;
                        case MouseMode.DPI:
                            applyOrDiscardcmd = null;
                            break;
                        case MouseMode.Off:
                            applyOrDiscardcmd = null;
                            break;
                        case MouseMode.Static:
                            applyOrDiscardcmd = HPA_DiscardChangesClickedStaticMode;       //静态模式
                            break;
                    }
                    break;

            }
        }

        /// <summary>
        /// DPI and Off share one Apply handler; it logs an "ApplyClicked" event with the default
        /// label.
        /// </summary>
        public void HPA_ApplyClickedDpiAndOffMode(ZoneData obj)
        {
            string trackID = Guid.NewGuid().ToString();
            Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, moduleName);
            string label_Default = "N/A";
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, "ApplyClicked", label_Default);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Mouse, Action=ApplyClicked");

        }

        public void HPA_DiscardChangesClickedStaticMode(ZoneData obj)
        {
            SetDimensionAndEventForStaticMode(obj, "DiscardClicked", "N/A");
        }
        public void HPA_ApplyClickedStaticMode(ZoneData obj)
        {
            SetDimensionAndEventForStaticMode(obj, "ApplyClicked", "N/A");
        }

        /// <summary>
        /// Shared by the two Static handlers: a fresh track ID, the custom dimension with the
        /// module name, the tracked event and a matching activity log entry.
        /// </summary>
        private void SetDimensionAndEventForStaticMode(ZoneData obj, string hpa_action, string label)
        {
            string trackID = Guid.NewGuid().ToString();
            Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, moduleName);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, hpa_action, label);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Mouse, Action={hpa_action}");
        }

        /// <summary>
        /// Logs an "ApplyClicked" event for Animation mode with the default label.
        /// </summary>
        public void HPA_ApplyClickedAnimationMode(ZoneData obj)
        {

            string trackID = Guid.NewGuid().ToString();
            Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, moduleName);
            string label_Default = "N/A";
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, "ApplyClicked", label_Default);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Mouse, Action=ApplyClicked");


        }
        /// <summary>
        /// Logs a "DiscardClicked" event for Animation mode with the default label.
        /// </summary>
        public void HPA_DiscardChangesClickedAnimationMode(ZoneData obj)
        {

            string trackID = Guid.NewGuid().ToString();
            Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, moduleName);
            string label_Default = "N/A";
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, "DiscardClicked", label_Default);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Mouse, Action=DiscardClicked");
        }
        #endregion

        #endregion

        #region INavigationAware

        #region ItemBinding

        /// <summary>
        /// Label tables keyed by nullable enum values; Neon and None share the label "NA".
        /// </summary>
        private readonly Dictionary<IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes?, string> HPA_ThemeOption = new Dictionary<IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes?, string> { { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Volcano, "OMEN Volcano" }, { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Jungle, "OMEN Jungle" }, { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Ocean, "OMEN Ocean" }, { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW, "OMEN Rainbow" }, { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Neon, "NA" }, { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.None, "NA" } };
        private readonly Dictionary<LedRunSpeed?, string> HPA_SpeedOption = new Dictionary<LedRunSpeed?, string> { { LedRunSpeed.Slow, "Slow" }, { LedRunSpeed.Medium, "Medium" }, { LedRunSpeed.Fast, "Fast" } };
        private readonly Dictionary<MouseLightingEffect?, string> HPA_effectOption = new Dictionary<MouseLightingEffect?, string> { { MouseLightingEffect.Blinking, "Blinking" }, { MouseLightingEffect.Breathing, "Breathing" }, { MouseLightingEffect.ColorLoop, "Color Cycle" } };

        #endregion
        /// <summary>
        /// On the first visit both zones are clicked in turn so each publishes its data and sets
        /// its mode, then the zone last applied according to the model is clicked so it ends up
        /// selected; DPI change subscriptions are made once here.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (isInit == true)
            {
                ZoneButtonClick(Zone.Wheel);
                ZoneButtonClick(Zone.Logo);
                Zone t = _accessoryMouseModel.GetUserLastApplyZone();
                ZoneButtonClick(t);
                foreach (var zone in BindingDataCollection)
                {
                    zone.Value.SubscribeDPIChangeEvent();
                }
                isInit = false;
            }

            SyncAnimationOfTwoZone();
            // The null-conditional skips view tracking when no tracker is available.
            Core.Analytics.AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?
                .SetCurrentViewAndTrackView(Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMouseModuleName,
                                            Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMouseLightingModuleNameView);


        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops every zone's animation; the context argument is not read, so WindowStateChange can
        /// pass null.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            foreach (LightingZoneBindingValue zone in BindingDataCollection.Values)
            {
                zone.StopAnimation();
            }
        }

        #endregion

        /// <summary>
        /// Always returns false, so this view never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(Core.Common.Structs.OmenWindowCloseArgs args)
        {
            return false;
        }
        /// <summary>
        /// Minimising is treated as leaving the page, which stops animations; any other state is
        /// treated as returning, which reruns them once initialisation is done.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            if (state == WindowState.Minimized)
            {
                OnNavigatedFrom(null);
            }
            else
            {
                OnNavigatedTo(null);
            }
        }
    }
}
