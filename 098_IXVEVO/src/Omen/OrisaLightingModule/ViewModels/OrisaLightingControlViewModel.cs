/*
 * Backs the lighting control screen, which edits each lighting zone's mode, static color,
 * animation effect and brightness and sends the edits to the device through the injected model.
 * The zone combo box, the zone items and the two zone-data lists are parallel lists that share one
 * position per zone, and the combo box's selected index picks the active entry in all of them.
 * OnNavigatedTo loads the data from the model and keeps two copies: an editable working copy and a
 * copy of what has been applied. Mode, color and effect edits change only the working copy until
 * Apply or Restore copies them across and sends them to the device. Brightness changes skip that
 * step and go to the device at once.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.OrisaLightingModule.Models;
using Prism;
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
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.OrisaLightingModule.ViewModels
{
    public class OrisaLightingControlViewModel : BindableBase, IViewModelBase, INavigationAware, IActiveAware
    {
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        /// <summary>
        /// The getter builds a new header item on every read, and the empty setter ignores
        /// assignments.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                return new MenuItem()
                {
                    MenuName = Resources.Text_Lighting
                };
            }
            set { }
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";


        //Mode menu section
        public string ModeMenuLabel
        {
            get { return Resources.Text_Mode; }
            set { }
        }

        protected ObservableCollection<IMenuItem> _modeMenuCollection;
        /// <summary>
        /// Built on first read. Each item's MenuData string must match a LightingMode member name,
        /// because LightingModeMenuClick parses it with Enum.Parse and the CurrentMode setter finds
        /// the item to check by comparing it with the mode's ToString.
        /// </summary>
        public virtual ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                if (_modeMenuCollection == null)
                {
                    _modeMenuCollection = new ObservableCollection<IMenuItem>()
                    {
                        //Static mode
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Static1,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = "Static",
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "OrisaLightingMode",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-active.png",
                            MenuEnabled = true,
                            MenuVisibility = true
                        },
                        //Animation mode
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Animation1,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = "Animation",
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "OrisaLightingMode",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-active.png",
                            MenuEnabled = true,
                            MenuVisibility = true
                        },
                        //Off mode
                        new MenuItem()
                        {
                            MenuName = Resources.Text_Off2,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = "Off",
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "OrisaLightingMode",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-active.png",
                            MenuEnabled = true,
                            MenuVisibility = true
                        },
                    };
                }

                return _modeMenuCollection;
            }
            set { }
        }

        private DelegateCommand<string> _modeMenuClickCommand;
        /// <summary>
        /// Created on first use. Building ModeMenuCollection is what first reads it, so every mode
        /// item shares this one instance.
        /// </summary>
        protected DelegateCommand<string> ModeMenuClickCommand
        {
            get
            {
                return _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(LightingModeMenuClick));
            }
        }
        //EndOf Mode menu section


        //Zone selection section
        protected ComboBoxMenuItem _lightingZoneComboBox;
        /// <summary>
        /// Built on first read, which the constructor triggers, with five entries in a fixed order.
        /// Unsupported zones stay in the list but are hidden, so each zone keeps the same position
        /// as its entry in lightingZones and the zone-data lists.
        /// </summary>
        public virtual ComboBoxMenuItem LightingZoneComboBox
        {
            get
            {
                if (_lightingZoneComboBox == null)
                {
                    _lightingZoneComboBox = new ComboBoxMenuItem()
                    {
                        MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemWithVisibilityStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(LightingZoneChange)
                        ,
                        MenuEnabled = true,
                        MenuItemsSource = new ObservableCollection<IMenuItem>()
                    };
                    _lightingZoneComboBox.MenuItemsSource.Add(new MenuItem()
                    {
                        MenuData = "Logo",
                        MenuVisibility = true
                    });
                    _lightingZoneComboBox.MenuItemsSource.Add(new MenuItem()
                    {
                        MenuData = "InternalBar",
                        MenuVisibility = OrisaLightingHelper.IsSupportInternalLightBar
                    });
                    _lightingZoneComboBox.MenuItemsSource.Add(new MenuItem()
                    {
                        MenuData = "FrontFan",
                        MenuVisibility = OrisaLightingHelper.IsSupportFrontFan
                    });
                    _lightingZoneComboBox.MenuItemsSource.Add(new MenuItem()
                    {
                        MenuData = "CpuFan",
                        MenuVisibility = OrisaLightingHelper.IsSupportCPUFan
                    });
                    _lightingZoneComboBox.MenuItemsSource.Add(new MenuItem()
                    {
                        MenuData = "LiquidCooler",
                        MenuVisibility = OrisaLightingHelper.IsSupportLiquidCooler
                    });

                    // Only visible entries get a label, numbered from 1 in list order. If only the
                    // internal bar and CPU fan are unsupported, Logo becomes "1", FrontFan "2" and
                    // LiquidCooler "3", and the hidden entries get no label.
                    int idx = 1;
                    foreach (IMenuItem item in _lightingZoneComboBox.MenuItemsSource)
                    {
                        if (item.MenuVisibility)
                        {
                            item.MenuName = idx.ToString();
                            ++idx;
                        }
                    }
                }
                return _lightingZoneComboBox;
            }
        }
        //EndOf Zone selection section


        //Brightness Section
        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.Medium;
        public LEDBrightnessLevel BrightnessLevel
        {
            get { return _brightnessLevel; }
            // The setter always raises the change notification. It writes to the device only when
            // the value comes from the user, not from RefreshBrightnessUI.
            set
            {
                SetProperty(ref _brightnessLevel, value);
                if (!isOnNavigationUpdating)
                {
                    // Brightness is written into the applied copy and sent at once, so it takes no
                    // part in Apply, Discard or the button-enable check.
                    SelectedZoneDataApply.Brightness = BrightnessLevel;

                    _model.SetLEDBrightness(SelectedZoneDataApply);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                }
            }
        }

        private bool _brightnessChangeEnable = false;
        public bool BrightnessChangeEnable
        {
            get { return _brightnessChangeEnable; }
            set { SetProperty(ref _brightnessChangeEnable, value); }
        }
        //EndOf Brightness Section


        //Bottom Button Section
        private CommonActionButtonViewModel _commonButtonDataContext;
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    // The button view model calls back into CommonButtonClick for every action.
                    _commonButtonDataContext = new CommonActionButtonViewModel(this.CommonButtonClick, false);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                }
                return _commonButtonDataContext;
            }
        }
        //EndOf Bottom Button Section


        //Static Color Section
        private StaticColorPickerViewModel _colorPickerVM;
        public StaticColorPickerViewModel ColorPickerVM
        {
            get { return _colorPickerVM; }
            set { SetProperty(ref _colorPickerVM, value); }
        }
        //EndOf Static Color Section


        //Animation Section
        private AnimationColorPickerViewModel _aniColorPickerVM;
        public AnimationColorPickerViewModel AniColorPickerVM
        {
            get { return _aniColorPickerVM; }
            set { SetProperty(ref _aniColorPickerVM, value); }
        }
        //EndOf Animation Section


        private LightingMode _currentMode;
        public LightingMode CurrentMode
        {
            get
            {
                return this._currentMode;
            }
            // Everything after SetProperty runs even when the mode has not changed. OnNavigatedTo,
            // zone changes, Restore and Discard rely on this to redraw the mode menu, the buttons
            // and the pickers for the selected zone.
            set
            {
                SetProperty(ref _currentMode, value);
                // Checks the mode menu item whose MenuData matches the new mode name, so the menu
                // follows modes set from code as well as from clicks.
                ModeMenuCollection.Where(item => item.MenuData == this.CurrentMode.ToString()).FirstOrDefault().MenuChecked = true;
                EnableApplyDiscardButton();

                switch (this.CurrentMode)
                {
                    case LightingMode.Animation:
                        this.BrightnessChangeEnable = true;
                        this.CommonButtonDataContext.ResetButton.MenuVisibility = true;
                        RefreshZoneUI(this.SelectedZoneData, SelectedZoneItem);

                        //Initial the UI components for current mode

                        this.ColorPickerVM_AniSelectedEffectChangedEvent(this.SelectedZoneData.Effect);
                        break;

                    case LightingMode.Static:
                        this.BrightnessChangeEnable = true;
                        this.CommonButtonDataContext.ResetButton.MenuVisibility = true;
                        RefreshZoneUI(this.SelectedZoneData, SelectedZoneItem);

                        //Initial the UI components for current mode
                        ColorPickerVM.UpdateColorPickerValue(SelectedZoneItem.MenuPolygonBrush);

                        break;

                    case LightingMode.Off:
                        // In Off mode brightness cannot be changed and Reset is hidden. Restore
                        // has no Off case, so it would change no data.
                        this.BrightnessChangeEnable = false;
                        this.CommonButtonDataContext.ResetButton.MenuVisibility = false;
                        RefreshZoneUI(this.SelectedZoneData, SelectedZoneItem);

                        break;
                }
            }
        }

        private Visibility _zoneSelectedVisibility = Visibility.Visible;
        public Visibility ZoneSelectedVisibility
        {
            get { return _zoneSelectedVisibility; }
            set { SetProperty(ref _zoneSelectedVisibility, value); }
        }

        /// <summary>
        /// The negative left margin applies while the zone selector is shown. Initialize sets it to
        /// zero in the logo-only layout, where the selector is collapsed.
        /// </summary>
        private Thickness _chassisModeMargin = new Thickness(-100, 0, 0, 0);
        public Thickness ChassisModeMargin
        {
            get { return _chassisModeMargin; }
            set { SetProperty(ref _chassisModeMargin, value); }
        }

        #region For LightStudio
        /// <summary>
        /// These zone items are indexed by casting the LightingZone value, so they assume the
        /// enum's values match the combo box order Logo, InternalBar, FrontFan, CpuFan,
        /// LiquidCooler.
        /// </summary>
        public LightingZoneItem LogoZoneItem { get { return lightingZones[(int)LightingZone.Logo]; } }
        public LightingZoneItem LightBarZoneItem { get { return lightingZones[(int)LightingZone.InternalBar]; } }
        public LightingZoneItem FrontFanZoneItem { get { return lightingZones[(int)LightingZone.FrontFan]; } }
        public LightingZoneItem CpuFanZoneItem { get { return lightingZones[(int)LightingZone.CpuFan]; } }
        public LightingZoneItem LiquidCoolerZoneItem { get { return lightingZones[(int)LightingZone.LiquidCooler]; } }
        #endregion

        /// <summary>
        /// These three read from parallel lists using the combo box's selected index. They need
        /// OnNavigatedTo to have loaded the data and set the index to zero or more first.
        /// </summary>
        public LightingZoneItem SelectedZoneItem { get { return lightingZones[LightingZoneComboBox.MenuSelectedIndex]; } }
        public LightingZoneData SelectedZoneData { get { return zonesData[LightingZoneComboBox.MenuSelectedIndex]; } }
        public LightingZoneData SelectedZoneDataApply { get { return zonesDataUserApply[LightingZoneComboBox.MenuSelectedIndex]; } }

        private DelegateCommand<object> _zoneClickCommand;
        private DelegateCommand<object> ZoneClickCommand
        {
            get
            {
                return _zoneClickCommand ?? (_zoneClickCommand = new DelegateCommand<object>(LightingZoneClick));
            }
        }


        private OmenLightStudioDataContext _lightStudioDataContext;
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get { return _lightStudioDataContext; }
            set { SetProperty(ref _lightStudioDataContext, value); }
        }

        private IOrisaLightingModel _model;
        protected IRegionManager _regionManager;
        private List<LightingZoneItem> lightingZones;
        private List<LightingZoneData> zonesData;
        private List<LightingZoneData> zonesDataUserApply;
        /// <summary>
        /// The picker event hookups and the zone items are set up once here. Zone data arrives
        /// later, in OnNavigatedTo.
        /// </summary>
        public OrisaLightingControlViewModel(IOrisaLightingModel model, IRegionManager regionManager)
        {
            this._model = model;
            this._regionManager = regionManager;

            ColorPickerVM = new StaticColorPickerViewModel("OrisaLightingStatic", Orientation.Horizontal);
            ColorPickerVM.BasicBorderHeight = 30;
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;

            AniColorPickerVM = new AnimationColorPickerViewModel("OrisaLightingAni", Orientation.Vertical);
            AniColorPickerVM.ColorPickerBasicColorLabel = null;
            AniColorPickerVM.BorderHeight = 13;
            AniColorPickerVM.BasicBorderHeight = 10;

            // The order of these effect names gives the effect indices that the animation picker
            // reports to ColorPickerVM_AniSelectedEffectChangedEvent.
            AniColorPickerVM.CreateEffectComboBoxItems(
                new List<string>() {
                    Resources.Text_Breathing,
                    Resources.Text_ColorCycle,
                    Resources.Text_Blinking,
                    Resources.Text_AudioPulse,
                    Resources.Text_SystemVitals
                    });
            AniColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;

            lightingZones = new List<LightingZoneItem>();
            // Reading LightingZoneComboBox here builds the combo box, so there is one zone item
            // for each of its five entries, hidden ones included.
            for (int i = 0; i < LightingZoneComboBox.MenuItemsSource.Count; i++)
            {
                LightingZoneItem item = new LightingZoneItem();
                // The internal bar and CPU fan entries get their own item subclasses. Every other
                // zone uses the base LightingZoneItem.
                if (LightingZoneComboBox.MenuItemsSource[i].MenuData == LightingZone.InternalBar.ToString())
                {
                    item = new LightingZoneItemBar();
                }
                else if (LightingZoneComboBox.MenuItemsSource[i].MenuData == LightingZone.CpuFan.ToString())
                {
                    item = new LightingZoneItemCpuFan();
                }

                // The item stores its list position as text. LightingZoneClick parses that text
                // back to select the matching combo box entry.
                item.MenuData = i.ToString();
                item.MenuObjCommand = this.ZoneClickCommand;
                // Red is only a placeholder until OnNavigatedTo calls RefreshZoneUI for each zone.
                item.MenuPolygonBrush = System.Windows.Media.Brushes.Red;
                this.lightingZones.Add(item);
            }

            // Profile-change subscriptions follow the active state, through OnActiveChanged.
            this.IsActiveChanged += OnActiveChanged;

            // LightStudioDataContext
            LightStudioDataContext = new OmenLightStudioDataContext("Orisa", BasicLightingCallback);
        }

        /// <summary>
        /// Queues a full reload on the UI dispatcher without waiting for it, as if the view had
        /// been navigated to again.
        /// </summary>
        private void BasicLightingCallback()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                this.OnNavigatedTo(null);
            }));
        }

        /// <summary>
        /// Reloads everything from the model. Any working edits that have not been applied are
        /// lost.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // zonesData becomes the working copy that the mode, color and effect handlers edit.
            this.zonesData = this._model.GetLightingZoneData();
            zonesDataUserApply = new List<LightingZoneData>();
            foreach (LightingZoneData data in zonesData)
            {
                // The clones keep the applied copy separate, so edits to the working copy do not
                // show up in it. EnableApplyDiscardButton compares the two copies.
                zonesDataUserApply.Add(data.Clone());
            }

            if (this.LightingZoneComboBox.MenuSelectedIndex < 0)
            {
                // The first load starts on the first zone, Logo. Later reloads keep the zone that
                // was already selected.
                this.LightingZoneComboBox.MenuSelectedIndex = 0;
            }

            foreach (LightingZoneData data in this.zonesData)
            {
                // Each zone item is found by casting data.Zone, so the model's Zone values must
                // match positions in lightingZones.
                LightingZoneItem item = this.lightingZones[(int)data.Zone];
                RefreshZoneUI(data, item);
            }

            // The mode is set after the zone items are redrawn, so the mode setter's picker and
            // button updates see the fresh data.
            this.CurrentMode = this.SelectedZoneData.Mode;
            this.RefreshBrightnessUI(this.SelectedZoneDataApply);

            LightStudioDataContext.UpdateVisibility();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        /// <summary>
        /// Redraws one zone item from its data. An animation plays the zone's own effect settings
        /// if they exist and otherwise the defaults for that effect. Static shows the zone color,
        /// Off shows gray, and any other mode leaves the item unchanged.
        /// </summary>
        private void RefreshZoneUI(LightingZoneData data, LightingZoneItem item)
        {
            switch (data.Mode)
            {
                case LightingMode.Animation:
                    LightingAnimationData ani = null;
                    if (data.EffectList.ContainsKey(data.Effect))
                    {
                        ani = data.EffectList[data.Effect];
                    }
                    else
                    {
                        ani = data.DefaultEffectList[data.Effect];
                    }
                    item.StartAnimation(ani);
                    break;

                case LightingMode.Static:
                    item.StopAnimation();
                    item.MenuPolygonBrush = data.Color;
                    break;

                case LightingMode.Off:
                    item.StopAnimation();
                    item.MenuPolygonBrush = System.Windows.Media.Brushes.Gray;
                    break;

                default:
                    break;
            }
        }

        //Used to record that, we are refreshing the ui for navigation, 
        //and it should NOT call brightness change.
        private bool isOnNavigationUpdating = false;
        /// <summary>
        /// Raising the flag around the assignment lets the BrightnessLevel setter update the
        /// binding without writing to the device or publishing a save.
        /// </summary>
        private void RefreshBrightnessUI(LightingZoneData data)
        {
            isOnNavigationUpdating = true;
            this.BrightnessLevel = data.Brightness;
            isOnNavigationUpdating = false;
        }

        /// <summary>
        /// Picks a chassis view from the supported zones, checking them in a fixed order. A front
        /// fan outranks the internal bar, and a liquid cooler outranks a CPU fan. For example,
        /// front fan plus CPU fan gives "LogoBarFrontFanCpuFan" whether or not the bar is present.
        /// </summary>
        public virtual void Initialize()
        {
            if (OrisaLightingHelper.IsSupportFrontFan && OrisaLightingHelper.IsSupportLiquidCooler)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBarFrontFanCooler");
            }
            else if (OrisaLightingHelper.IsSupportFrontFan && OrisaLightingHelper.IsSupportCPUFan)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBarFrontFanCpuFan");
            }
            else if (OrisaLightingHelper.IsSupportFrontFan)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBarFrontFan");
            }
            else if (OrisaLightingHelper.IsSupportInternalLightBar && OrisaLightingHelper.IsSupportLiquidCooler)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBarCooler");
            }
            else if (OrisaLightingHelper.IsSupportInternalLightBar && OrisaLightingHelper.IsSupportCPUFan)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBarCpuFan");
            }
            else if (OrisaLightingHelper.IsSupportInternalLightBar)
            {
                _regionManager.RequestNavigate("OrisaLightingModule", "LogoBar");
            }
            else //Logo zone only
            {
                // With only the logo zone, the zone selector is hidden and the chassis margin is
                // cleared.
                ZoneSelectedVisibility = Visibility.Collapsed;
                ChassisModeMargin = new Thickness(0);
                _regionManager.RequestNavigate("OrisaLightingModule", "Logo"); 
            }

            this.LogInfo($"IsSupportInternalLightBar: {OrisaLightingHelper.IsSupportInternalLightBar}, IsSupportFrontFan: {OrisaLightingHelper.IsSupportFrontFan}, IsSupportLiquidCooler: {OrisaLightingHelper.IsSupportLiquidCooler}, IsSupportCPUFan: {OrisaLightingHelper.IsSupportCPUFan}");
        }

        /// <summary>
        /// obj is expected to be the zone item's MenuData text. Any other object, or text that is
        /// not a number, leaves the selection unchanged.
        /// </summary>
        private void LightingZoneClick(object obj)
        {
            int index = 0;
            if (int.TryParse(obj as string, out index))
            {
                this.LightingZoneComboBox.MenuSelectedIndex = index;
            }
        }

        /// <summary>
        /// Switching zones shows that zone's mode from the working copy and its brightness from the
        /// applied copy. Assigning CurrentMode also redraws the pickers and buttons.
        /// </summary>
        protected void LightingZoneChange(ComboBoxMenuItem obj)
        {
            this.SelectedZoneItem.MenuChecked = true;
            this.CurrentMode = this.SelectedZoneData.Mode;
            this.RefreshBrightnessUI(this.SelectedZoneDataApply);
        }

        /// <summary>
        /// Changes only the working copy. Nothing reaches the device until Apply or Restore.
        /// </summary>
        private void LightingModeMenuClick(string obj)
        {
            LightingMode mode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);
            this.SelectedZoneData.Mode = mode;
            this.CurrentMode = mode;
        }

        /// <summary>
        /// Handles the bottom buttons. Restore and Apply copy the working data into the applied
        /// copy and send it to the device, while Discard rebuilds the working data from the applied
        /// copy.
        /// </summary>
        private async Task CommonButtonClick(object param)
        {
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions buttonAction);
            switch (buttonAction)
            {
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                    //Reset
                    //Restore the default data, store it and apply it on the device
                    switch (this.SelectedZoneData.Mode)
                    {
                        case LightingMode.Static:
                            // Only the settings of the zone's current mode go back to their
                            // defaults. In Off mode nothing is reset, but the mode is still synced
                            // and sent.
                            SelectedZoneData.Color = SelectedZoneData.DefaultColor;                            
                            break;

                        case LightingMode.Animation:
                            // A clone of the default is stored, so later edits in the picker do
                            // not change the default effect data.
                            SelectedZoneData.EffectList[SelectedZoneData.Effect] = SelectedZoneDataApply.DefaultEffectList[SelectedZoneData.Effect].Clone();
                            break;
                    }

                    this.SyncZoneData(this.SelectedZoneData, this.SelectedZoneDataApply);
                    this._model.SetSingleLightingZoneData(SelectedZoneDataApply);

                    this.CurrentMode = SelectedZoneData.Mode;
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;

                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    //Discard
                    //Revert the data from data collect
                    zonesData[(int)this.SelectedZoneDataApply.Zone] = this.SelectedZoneDataApply.Clone();
                    this.CurrentMode = this.SelectedZoneDataApply.Mode;
                    break;

                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    //Apply
                    //Store the data and apply it on the device
                    this.SyncZoneData(this.SelectedZoneData, this.SelectedZoneDataApply);
                    this._model.SetSingleLightingZoneData(SelectedZoneDataApply);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    //Feedback
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    break;

                default:
                    break;
            }

            // Runs after every action. Once the working and applied data match again, both buttons
            // are disabled.
            EnableApplyDiscardButton();
            // The method awaits nothing real. This line only completes the async signature that
            // the button view model calls.
            await Task.CompletedTask;
        }

        //Copy data from "from" to "to"
        private void SyncZoneData(LightingZoneData from, LightingZoneData to)
        {
            // Copies the mode, then only the settings that mode uses. Off copies nothing else, so
            // the target keeps its old color and effects.
            to.Mode = from.Mode;
            switch (to.Mode)
            {
                case LightingMode.Static:
                    to.Color = from.Color;
                    break;

                case LightingMode.Animation:
                    to.Effect = from.Effect;
                    if (to.EffectList.ContainsKey(to.Effect))
                    {
                        // Effect data is cloned so the applied copy does not share an object with
                        // the working copy. An effect index missing from the target is added, and
                        // an existing one is overwritten.
                        to.EffectList[to.Effect] = from.EffectList[from.Effect].Clone();
                    }
                    else
                    {
                        to.EffectList.Add(to.Effect, from.EffectList[from.Effect].Clone());
                    }
                    break;
            }
        }

        //Change the color
        //Update the UI
        //Enable button
        private void ColorPickerVM_ColorChangedEvent(SolidColorBrush brush)
        {
            // The zone preview and the working color change together. The applied copy and the
            // device stay untouched until Apply.
            this.SelectedZoneItem.MenuPolygonBrush = brush;

            this.SelectedZoneData.Color = brush;
            this.EnableApplyDiscardButton();
        }

        //Changed selected effect.
        //And update UI
        private void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            LightingAnimationData ani = null;
            if (this.SelectedZoneData.EffectList.ContainsKey(idx))
            {
                ani = this.SelectedZoneData.EffectList[idx];
            }
            else
            {
                ani = this.SelectedZoneData.DefaultEffectList[idx].Clone();
                this.SelectedZoneData.EffectList.Add(ani.Effect, ani);
            }

            this.SelectedZoneData.Effect = idx;
            this.AniColorPickerVM.SetSelectedIndex(idx, ani);

            // Passing the chosen effect data on restarts the zone animation and rechecks the
            // buttons without a separate picker event.
            this.ColorPickerVM_AniDataChangedEvent(ani);
        }

        //Animation data changed
        //Update the UI
        //Enable button
        private void ColorPickerVM_AniDataChangedEvent(LightingAnimationData obj)
        {
            this.EnableApplyDiscardButton();

            this.SelectedZoneItem.StartAnimation(obj);
        }

        /// <summary>
        /// The enable/disable judgement rules:
        /// 1. Changed the parameters: enabled
        /// 2. The Parameters that changed are back to original state: disabled
        /// 3. Changed to another mode: enabled
        /// </summary>
        private void EnableApplyDiscardButton()
        {
            // Both buttons start disabled, and each check below turns both on together and then
            // stops, so the two buttons are always enabled or disabled as a pair.
            this.CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            this.CommonButtonDataContext.DiscardButton.MenuEnabled = false;

            //Mode Changed, Turn on Apply button
            if (this.SelectedZoneData.Mode != SelectedZoneDataApply.Mode)
            {
                this.CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                this.CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                return;
            }

            //Static mode: Color parameter change
            if (SelectedZoneData.Mode == LightingMode.Static)
            {
                // Brushes are compared by their color text, such as "#FFFF0000", so two separate
                // brush objects with the same color count as unchanged.
                if (this.SelectedZoneData.Color.ToString() != SelectedZoneDataApply.Color.ToString())
                {
                    this.CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                    this.CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                    return;
                }
            }

            //Animation mode: parameter change
            if (SelectedZoneData.Mode == LightingMode.Animation)
            {
                LightingAnimationData lastAni = null;
                // The baseline is the applied effect's stored settings, or its defaults if it was
                // never customized. This is compared with the picker's current data, which
                // reflects the working effect.
                if (SelectedZoneDataApply.EffectList.ContainsKey(SelectedZoneDataApply.Effect))
                {
                    lastAni = SelectedZoneDataApply.EffectList[SelectedZoneDataApply.Effect];
                }
                else
                {
                    lastAni = SelectedZoneDataApply.DefaultEffectList[SelectedZoneDataApply.Effect];
                }

                //Apply Button is valid
                LightingAnimationData newAni = this.AniColorPickerVM.CurrentAniData;
                if (!lastAni.EqualData(newAni))
                {
                    this.CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                    this.CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                }
            }
        }

        public event EventHandler IsActiveChanged;
        private bool _isActive;
        /// <summary>
        /// Raises IsActiveChanged only when the value actually changes, so setting the same state
        /// again does not subscribe a second time.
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
        /// Profile-change notifications are received only while this view is active.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            else
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
        }

        /// <summary>
        /// A profile change queues a full reload on the UI dispatcher, which drops any working
        /// edits that have not been applied.
        /// </summary>
        private void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.OnNavigatedTo(null); }));
        }
    }
}
