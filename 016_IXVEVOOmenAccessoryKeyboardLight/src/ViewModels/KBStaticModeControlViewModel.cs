/*
 * Drives the editor for the keyboard's static lighting mode. The user picks one of six templates
 * in a combo box, assigns keys to zones by clicking or by dragging a rectangle, and colours each
 * zone. Settings saved for the last applied template arrive as a KBStaticModeData event.
 * RefreshLastSetting stores them, and the CurrentMode setter loads them into KeysCollection and
 * the zone buttons. Each key's MenuTag holds its zone index. ZoneButtonCollection points at either
 * the fixed two-zone list or the editable multizone list. Edits are sent to the lighting model as
 * previews, and Apply writes them back into the saved data through SetColorToHW.
 * RefreshLastSetting must run before any template, mouse or apply handler, because they all read
 * staticModeData and KeysCollection.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Logger;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    /// <summary>
    /// Works on shared state: the current template, the current zone, and the key items whose
    /// MenuTag records zone membership. Handlers from the view, pub/sub events and the mouse all
    /// change it, and every change is pushed to the lighting model.
    /// </summary>
    public class KBStaticModeControlViewModel : KBLightingBaseViewModel
    {
        #region constants
        /// <summary>
        /// Distance in ListBox coordinates the pointer must move after mouse down before a
        /// rectangle drag starts. A move of (3,4) has length 5, which does not exceed it, so it
        /// stays a click.
        /// </summary>
        private static readonly double DragThreshold = 5;
        /// <summary>
        /// Positions in CommonButtonCollection as built by GetKBStaticModeCommonBtnCollection:
        /// Restore at 0, Discard at 1, Apply at 2. Reordering that list without changing these
        /// indexes makes ApplyButton and DiscardButton return the wrong buttons.
        /// </summary>
        private const int ApplyBtnIndex = 2;
        private const int DiscardBtnIndex = 1;

        #endregion

        #region view members
        private string _templateMenuLabel;
        public string TemplateMenuLabel
        {
            get => _templateMenuLabel;
            set => SetProperty(ref _templateMenuLabel, value);
        }

        private IMenuItem _templateComboBox;
        public IMenuItem TemplateComboBox
        {
            get => _templateComboBox;
            set => SetProperty(ref _templateComboBox, value);
        }

        private string _descriptionMenuLabel;
        public string DescriptionMenuLabel
        {
            get => _descriptionMenuLabel;
            set => SetProperty(ref _descriptionMenuLabel, value);
        }

        /// <summary>
        /// Not a list of its own. It points at NormalZoneButtonCollection or
        /// MultiZoneButtonCollection, as chosen by the CurrentMode setter, so adding or removing
        /// through it changes the list it points at.
        /// </summary>
        private ObservableCollection<KBLightingInfoValue> _zoneButtonCollection;

        private ObservableCollection<KBLightingInfoValue> _normalZoneButtonCollection;

        /// <summary>
        /// Created eagerly, unlike the other collections. RefreshMultiZoneButtonCollection clears
        /// it and GetMultiZoneItem iterates it, even before any multizone data exists.
        /// </summary>
        private ObservableCollection<KBLightingInfoValue> _multiZoneButtonCollection = new ObservableCollection<KBLightingInfoValue>();

        /// <summary>
        /// Holds one entry per layout row. Rows that share a key name share one AllKeysKeyMenuItem,
        /// so the same item can appear at several positions. The position i, not the item, is the
        /// key id stored in saved keyCollection dictionaries.
        /// </summary>
        private ObservableCollection<KBLightingInfoValue> _keysCollection;
        public ObservableCollection<KBLightingInfoValue> KeysCollection
        {
            get => _keysCollection;
            set => SetProperty(ref _keysCollection, value);
        }

        private IMenuItem _dragSelectionMenuItem;
        public IMenuItem DragSelectionMenuItem
        {
            get => _dragSelectionMenuItem;
            set => SetProperty(ref _dragSelectionMenuItem, value);
        }

        public ObservableCollection<KBLightingInfoValue> NormalZoneButtonCollection
        {
            get => _normalZoneButtonCollection;
            set => SetProperty(ref _normalZoneButtonCollection, value);
        }

        public ObservableCollection<KBLightingInfoValue> MultiZoneButtonCollection
        {
            get => _multiZoneButtonCollection;
            set => SetProperty(ref _multiZoneButtonCollection, value);
        }

        /// <summary>
        /// Toggled by the CurrentMode setter: 272 for the multizone list and 104 for the two fixed
        /// zone buttons.
        /// </summary>
        private int _zonePanelHeight;
        public int ZonePanelHeight
        {
            get => _zonePanelHeight;
            set => SetProperty(ref _zonePanelHeight, value);
        }

        private IMenuItem _addZoneMenuItem;
        public IMenuItem AddZoneMenuItem
        {
            get => _addZoneMenuItem;
            set => SetProperty(ref _addZoneMenuItem, value);
        }

        private IMenuItem _deleteAllZonesMenuItem;
        public IMenuItem DeleteAllZonesMenuItem
        {
            get => _deleteAllZonesMenuItem;
            set => SetProperty(ref _deleteAllZonesMenuItem, value);
        }

        private IMenuItem _tutorialMenuItem;
        public IMenuItem TutorialMenuItem
        {
            get => _tutorialMenuItem;
            set => SetProperty(ref _tutorialMenuItem, value);
        }

        private IMenuItem _tutorialFinishTip;
        public IMenuItem TutorialFinishTip
        {
            get => _tutorialFinishTip;
            set => SetProperty(ref _tutorialFinishTip, value);
        }

        #endregion

        #region view command members
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            // Every command is created lazily on first read. The constructor's factory methods
            // read these properties while building menu items, so the command exists before the
            // view binds to it.
            get { return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(TemplateChange)); }
        }

        private DelegateCommand<string> _on_Restore_Discard_ApplyCommand;
        public DelegateCommand<string> On_Restore_Discard_ApplyCommand
        {
            get { return _on_Restore_Discard_ApplyCommand ?? (_on_Restore_Discard_ApplyCommand = new DelegateCommand<string>(On_Restore_Discard_Apply)); }
        }

        private DelegateCommand<object> _zone_ClickedCommand;
        public DelegateCommand<object> Zone_ClickedCommand
        {
            get { return _zone_ClickedCommand ?? (_zone_ClickedCommand = new DelegateCommand<object>(OnZoneButtonClick)); }
        }

        private DelegateCommand<string> _colorPickerClickCommand;
        public DelegateCommand<string> ColorPickerClickCommand
        {
            get { return _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerSelChanged)); }
        }

        private DelegateCommand<string> _kBColorButtonClickCommand;
        public DelegateCommand<string> KBColorButtonClickCommand
        {
            get { return _kBColorButtonClickCommand ?? (_kBColorButtonClickCommand = new DelegateCommand<string>(KBColorButtonClick)); }
        }

        private DelegateCommand<string> _addZoneButtonClickCommand;
        public DelegateCommand<string> AddZoneButtonClickCommand
        {
            get { return _addZoneButtonClickCommand ?? (_addZoneButtonClickCommand = new DelegateCommand<string>(AddZoneButtonClick)); }
        }

        private DelegateCommand<MenuItem> _deleteZoneButtonClickCommand;
        public DelegateCommand<MenuItem> DeleteZoneButtonClickCommand
        {
            get { return _deleteZoneButtonClickCommand ?? (_deleteZoneButtonClickCommand = new DelegateCommand<MenuItem>(DeleteZoneButtonClick)); }
        }

        private DelegateCommand<string> _deleteAllZoneButtonClickCommand;
        public DelegateCommand<string> DeleteAllZoneButtonClickCommand
        {
            get { return _deleteAllZoneButtonClickCommand ?? (_deleteAllZoneButtonClickCommand = new DelegateCommand<string>(DeleteAllZonesButtonClick)); }
        }

        private DelegateCommand<string> _tutorialTipClickCommand;
        public DelegateCommand<string> TutorialTipClickCommand
        {
            get { return _tutorialTipClickCommand ?? (_tutorialTipClickCommand = new DelegateCommand<string>(TutorialTipClick)); }
        }

        #endregion

        #region constructor & member functions

        #region constants
        private const string ShowNameFormat = "{0} {1}";
        private const string LightingModeValue = "Static";
        private const string ACCESSORY_KEYBOARD_LIGHTING_MODULE_NAME_VIEW = "/Keyboard/Lighting";

        #endregion

        #region static members
        /// <summary>
        /// Maps each StaticMode value to a fixed label string, separate from the localized names
        /// shown in the template combo box.
        /// </summary>
        private Dictionary<AccessoryKeyboardLightingConsts.StaticMode, string> StaticModeDic = new Dictionary<AccessoryKeyboardLightingConsts.StaticMode, string>()
        {
            { AccessoryKeyboardLightingConsts.StaticMode.Multizone, "Multizone"},
            { AccessoryKeyboardLightingConsts.StaticMode.WASD, "WASD"},
            { AccessoryKeyboardLightingConsts.StaticMode.FPS, "FPS"},
            { AccessoryKeyboardLightingConsts.StaticMode.MOBA, "MOBA"},
            { AccessoryKeyboardLightingConsts.StaticMode.MMO, "MMO"},
            { AccessoryKeyboardLightingConsts.StaticMode.P1P5, "P1-P5"},
        };

        /// <summary>
        /// Holds one integer per StaticMode template. The constant values are kept exactly as
        /// given.
        /// </summary>
        private Dictionary<AccessoryKeyboardLightingConsts.StaticMode, int> KeyMatchDic = new Dictionary<AccessoryKeyboardLightingConsts.StaticMode, int>()
        {
            { AccessoryKeyboardLightingConsts.StaticMode.Multizone, 4},
            { AccessoryKeyboardLightingConsts.StaticMode.WASD, 4},
            { AccessoryKeyboardLightingConsts.StaticMode.FPS, 6},
            { AccessoryKeyboardLightingConsts.StaticMode.MOBA, 10},
            { AccessoryKeyboardLightingConsts.StaticMode.MMO, 12},
            { AccessoryKeyboardLightingConsts.StaticMode.P1P5, 5},
        };

        #endregion

        #region gas
        /// <summary>
        /// Category passed to every analytics TrackEvent call and logger event in the analytics
        /// region below.
        /// </summary>
        private string subModuleName = GaConstants.CategoryKeyboard;
        #endregion

        private IAccessoryKeyboardLightingControlModel _lightingModel;

        private AccessoryKeyboardLightingConsts.KeyboardMode myKBMode;

        /// <summary>
        /// Last saved static-mode settings, holding per-template records and default templates.
        /// Only RefreshLastSetting assigns it. SetColorToHW writes the applied state back into it,
        /// and the CurrentMode setter reads it to rebuild keys.
        /// </summary>
        private KBStaticModeData staticModeData;

        /// <summary>
        /// Set on mouse down and cleared on mouse up. It lets DragMouseMove tell a press-and-move
        /// apart from a plain hover.
        /// </summary>
        private bool isLeftMouseButtonDownOnWindow;

        /// <summary>
        /// True only after the pointer has moved beyond DragThreshold while the button is held.
        /// DragMouseUp then applies the rectangle built so far.
        /// </summary>
        private bool isDraggingSelectionRect;

        /// <summary>
        /// Anchor corner of the selection rectangle, in the coordinates of the ListBox that
        /// received the mouse down.
        /// </summary>
        private Point origMouseDownPoint;

        /// <summary>
        /// Builds the menu items first and then subscribes to events. CommonButtonCollection must
        /// exist before anything reads ApplyButton or DiscardButton. KeysCollection and
        /// staticModeData stay null until the first KBStaticModeData event reaches
        /// RefreshLastSetting.
        /// </summary>
        public KBStaticModeControlViewModel(IAnalyticsService containerProvider, IAccessoryKeyboardLightingControlModel lightingModel)
            : base(containerProvider, Orientation.Vertical)
        {
            _lightingModel = lightingModel;
            myKBMode = AccessoryKeyboardLightingConsts.KeyboardMode.Static;
            LightingBackgroundImageCollection = GetBackgroundImageCollection();
            TemplateMenuLabel = Resources.Text_Template;
            TemplateComboBox = GetTemplateComboBox();
            DescriptionMenuLabel = Resources.Text_StaticUIDescription;
            CommonButtonCollection = GetKBStaticModeCommonBtnCollection();
            NormalZoneButtonCollection = GetNormalZoneButtonCollection();
            ZonePanelHeight = 104;
            DragSelectionMenuItem = GetDragSelectionMenuItem();
            AddZoneMenuItem = GetAddZoneMenuItem();
            DeleteAllZonesMenuItem = GetDeleteAllZonesMenuItem();
            TutorialMenuItem = GetTutorialMenuItem();
            TutorialFinishTip = GetTutorialFinishTip();
            ColorPickerBasicBtn = GetColorPickerBasicBtn("AccessoryKbBasicAdv");
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn("AccessoryKbBasicAdv");
            ColorPickerBasicColorLabel = Resources.Text_Color;
            ColorButtonCollection = GetColorButtonCollection("AccessoryStaticKBColorBtn");
            BorderHeight = 21;
            BorderWidth = 48;
            HueSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            LabelHue = Resources.Text_Hue;
            LabelBright = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Intensity;
            // Needs a main window to exist when the view model is constructed. The handler reverts
            // unapplied edits on the hardware when the window closes.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            //Subscribe for notification from KB lightinbg
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<AccessoryKeyboardLightingConsts.KeyboardMode>, AccessoryKeyboardLightingConsts.KeyboardMode>.Instance.Subscribe(ModeChange);
            // Each subscription routes one event type to one handler. The Apply request this class
            // publishes itself also comes back to ApplyButtonClick through the KbApplyClickObject
            // subscription.
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<AccessoryKeyboardLightingConsts.TutorialStatus>, AccessoryKeyboardLightingConsts.TutorialStatus>.Instance.Subscribe(TutorialStatusChange);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Subscribe(ApplyButtonClick);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbMouseEventObject>, KbMouseEventObject>.Instance.Subscribe(KeyboardMouseEvent);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbKeyEventObject>, KbKeyEventObject>.Instance.Subscribe(KeyboardKeyEvent);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KBStaticModeData>, KBStaticModeData>.Instance.Subscribe(RefreshLastSetting);
        }

        /// <summary>
        /// Loads saved settings: it rebuilds the key layout for the saved language and then selects
        /// the saved template. When the combo box already shows that index, TemplateChange is
        /// called directly. Otherwise it relies on assigning MenuSelectedIndex to raise
        /// ComboBoxSelectedChangeCommand. _previoudMode is updated only afterwards, so the Apply
        /// and Discard states computed inside TemplateChange compare against the earlier value.
        /// </summary>
        private void RefreshLastSetting(KBStaticModeData obj)
        {
            staticModeData = obj;
            KeysCollection = GetAllKeysCollection(staticModeData.Language);
            if ((TemplateComboBox as ComboBoxMenuItem).MenuSelectedIndex == staticModeData.Mode)
            {
                TemplateChange(TemplateComboBox as ComboBoxMenuItem);
            }
            else
            {
                (TemplateComboBox as ComboBoxMenuItem).MenuSelectedIndex = staticModeData.Mode;
            }
            _previoudMode = (AccessoryKeyboardLightingConsts.StaticMode)staticModeData.Mode;
        }

        /// <summary>
        /// Switches the editor to the chosen template. It resets the picker to the basic tab and
        /// sets CurrentMode, which reloads keys and zone colours from the saved data. It previews
        /// the keys on the hardware without forcing lighting on and selects zone 0. Apply and
        /// Discard are enabled only when the template differs from the last applied one: if WASD
        /// was applied and FPS is picked, both light up.
        /// </summary>
        private void TemplateChange(ComboBoxMenuItem obj)
        {
            ColorPickerBasicBtn.MenuChecked = true;
            ColorPickerAdvancedBtn.MenuChecked = false;
            VisibilityBasic = Visibility.Visible;
            TutorialFinishTip.MenuVisibility = false;
            // The combo box index is cast straight to StaticMode. The item order in
            // GetTemplateComboBox must therefore match the enum's numeric values.
            CurrentMode = (AccessoryKeyboardLightingConsts.StaticMode)obj.MenuSelectedIndex;
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
            // Multizone can have zero zones after Delete All. In that case no zone is selected and
            // selectedZoneItem keeps its previous value.
            if (ZoneButtonCollection.Count > 0)
            {
                CurrentZone = 0;
                selectedZoneItem = ZoneButtonCollection[CurrentZone].curcolor;
                selectedZoneItem.MenuChecked = true;
            }
            UpdateColorPickerValue();
            ApplyButton.MenuEnabled = _previoudMode == CurrentMode ? false : true;
            DiscardButton.MenuEnabled = _previoudMode == CurrentMode ? false : true;
        }

        /// <summary>
        /// MenuData on each common button holds the action name, which is parsed back into the enum
        /// here. Enum.Parse throws for a string that is not a member. Apply does not write
        /// directly: it publishes a Static-mode apply request that this instance also receives in
        /// ApplyButtonClick. Restore falls into the default branch and does nothing here.
        /// </summary>
        private void On_Restore_Discard_Apply(string obj)
        {
            var type = (KeyboardLightingConsts.CommonButtonActions)Enum.Parse(typeof(KeyboardLightingConsts.CommonButtonActions), obj);
            switch (type)
            {
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    {
                        OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Publish(new KbApplyClickObject() { Mode = AccessoryKeyboardLightingConsts.KeyboardMode.Static });
                    }
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    DiscardButtonClick();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Response to taskbar KB Lighting button
        /// </summary>
        /// <param name="obj"></param>
        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            // Every lighting mode's editor receives the same apply request. Only a Static request
            // saves here. A request for another mode makes the static settings inactive, so Apply
            // is enabled again so they can be reapplied.
            if (obj.Mode == myKBMode)
            {
                _previoudMode = CurrentMode;
                ApplyButton.MenuEnabled = false;
                DiscardButton.MenuEnabled = false;
                // The mode is switched on the model before the colours are written, so the key
                // data in SetColorToHW is sent while Static is the active mode.
                _lightingModel.SetMode(myKBMode);
                SetColorToHW();
                HPA_ApplyClicked();
                OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            else
            {
                ApplyButton.MenuEnabled = true;
            }
        }

        /// <summary>
        /// Copies the editor state into staticModeData's record for the current template, creating
        /// the record on first apply, then hands the record and KeysCollection to the model.
        /// Multizone keeps a zone list, each with a KeyList of key positions. Other templates keep
        /// two zone brushes plus the positions of zone-0 keys, and zone 1 holds every other key.
        /// </summary>
        private void SetColorToHW()
        {
            staticModeData.Mode = (int)CurrentMode;
            KBStaticModeColorData currentData = null;
            for (int i = 0; i < staticModeData.ModeDataList.Count; i++)
            {
                KBStaticModeColorData data = staticModeData.ModeDataList[i];
                if (data.Mode == (int)CurrentMode)
                {
                    currentData = data;
                    break;
                }
            }
            if (currentData == null)
            {
                currentData = new KBStaticModeColorData();
                currentData.Mode = (int)CurrentMode;
                currentData.keyCollection = new Dictionary<int, SolidColorBrush>();
                if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone)
                {
                    currentData.MultiZones = new List<MultiZoneData>();
                }
                staticModeData.ModeDataList.Add(currentData);
            }
            // A Multizone record created above already has a MultiZones list. A record loaded from
            // saved data is assumed to carry one as well.
            if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone)
            {
                // MultiZones is rebuilt in button order, so a key's MenuTag is used directly as a
                // position in this list. DeleteZoneButtonClick renumbers tags to keep tag and
                // position equal.
                currentData.MultiZones.Clear();
                for (int i = 0; i < MultiZoneButtonCollection.Count; i++)
                {
                    SelectedZoneMenuItem sKeyItem = MultiZoneButtonCollection[i].curcolor;
                    MultiZoneData data = new MultiZoneData();
                    data.Index = (int)sKeyItem.MenuTag;
                    data.Name = sKeyItem.MenuName;
                    data.Color = sKeyItem.MenuBackgroundBrush;
                    data.KeyList = new List<int>();
                    currentData.MultiZones.Add(data);
                }

                // keyCollection is keyed by key position and Dictionary.Add throws on a duplicate
                // key, so it must be emptied before being refilled.
                currentData.keyCollection.Clear();
                for (int i = 0; i < KeysCollection.Count; i++)
                {
                    AllKeysKeyMenuItem keyItem = KeysCollection[i].curKeyItem;
                    // A key with no tag counts as zone 0. Keys tagged -1 belong to no zone and are
                    // left out of both KeyList and keyCollection. For example, position 12 tagged
                    // 1 is added to MultiZones[1].KeyList and to keyCollection[12].
                    int index = keyItem.MenuTag == null ? 0 : (int)keyItem.MenuTag;
                    // color of key must not be NoColorHWBrush
                    if (index >= 0)
                    {
                        currentData.MultiZones[index].KeyList.Add(i);
                        currentData.keyCollection.Add(i, keyItem.MenuBackgroundBrush);
                    }
                }
            }
            else
            {
                // The two-zone templates always use ZoneButtonCollection entries 0 and 1 from
                // NormalZoneButtonCollection.
                currentData.BrushZone0 = ZoneButtonCollection[0].curcolor.MenuBackgroundBrush;
                currentData.BrushZone1 = ZoneButtonCollection[1].curcolor.MenuBackgroundBrush;
                currentData.keyCollection.Clear();
                for (int i = 0; i < KeysCollection.Count; i++)
                {
                    KBLightingInfoValue keyItem = KeysCollection[i];
                    // Only zone-0 keys are stored. When this record is loaded again, the
                    // CurrentMode setter puts every key missing from keyCollection into zone 1
                    // with BrushZone1.
                    if ((int)keyItem.curKeyItem.MenuTag == 0) // Zone 0
                    {
                        currentData.keyCollection.Add(i, keyItem.curKeyItem.MenuBackgroundBrush);
                    }
                }
            }
            _lightingModel.SetKeyColor(currentData, KeysCollection, false);
        }

        /// <summary>
        /// Response to KB form Discard button
        /// </summary>
        private void DiscardButtonClick()
        {
            // Restores the last applied template. RefreshLastSetting then rebuilds KeysCollection
            // from the saved data and reselects the template, and the reloaded keys are previewed
            // on the hardware with zone 0 selected. Both buttons are disabled because the editor
            // now matches what was applied.
            CurrentMode = _previoudMode;
            RefreshLastSetting(staticModeData);
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
            if (ZoneButtonCollection.Count > 0)
            {
                CurrentZone = 0;
                selectedZoneItem = ZoneButtonCollection[CurrentZone].curcolor;
                selectedZoneItem.MenuChecked = true;
            }
            UpdateColorPickerValue();

            ApplyButton.MenuEnabled = false;
            DiscardButton.MenuEnabled = false;
            HPA_DiscardButtonClick();
        }

        /// <summary>
        /// Response to KB form click on button Zone 1 or 2
        /// Show Zone 1 or 2 color on ColorPicker
        /// </summary>
        /// <param name="obj"></param>
        private void OnZoneButtonClick(object obj)
        {
            // The zone button passes itself as the command parameter. Its MenuTag gives the zone
            // index, and only keys tagged with that index are shown as checked. The colour picker
            // then shows that zone's colour.
            selectedZoneItem = (SelectedZoneMenuItem)obj;
            CurrentZone = Convert.ToInt16(selectedZoneItem.MenuTag);
            foreach (var item in KeysCollection)
            {
                if ((int)item.curKeyItem.MenuTag == CurrentZone)
                {
                    item.curKeyItem.MenuChecked = true;
                }
                else
                {
                    item.curKeyItem.MenuChecked = false;
                }
            }
            UpdateColorPickerValue();
        }

        /// <summary>
        /// Receipt KB lighting profile switching event and update
        /// </summary>
        /// <param Name="obj">obj</param>
        private void ModeChange(AccessoryKeyboardLightingConsts.KeyboardMode obj)
        {
            // Runs when any keyboard lighting mode is chosen. For Static, the first activation
            // recorded by the shared HasDefultSetting flag writes the full saved record through
            // SetColorToHW. Later activations only resend the current keys with lighting on. The
            // applied mode is re-read for every mode, so MainWindow_Closing sees the right one.
            if (obj == myKBMode)
            {
                if (!KBLightingHelper.HasDefultSetting)
                {
                    _lightingModel.SetMode(myKBMode);
                    SetColorToHW();
                    KBLightingHelper.HasDefultSetting = true;
                }
                else
                {
                    _lightingModel.SetKeyColor(KeysCollection, true, true);
                }
            }
            KBLightingHelper.CurrentKbApplyMode = KBLightingHSAHelper.InitializeMode();
        }

        /// <summary>
        /// KB form close with unapply settings
        /// </summary>
        /// <param Name="sender"></param>
        /// <param Name="e"></param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only acts when Static is the applied mode. Resetting CurrentMode from the saved
            // record discards unapplied key and zone edits in KeysCollection, and those saved
            // colours are then sent to the hardware, so the keyboard is left with the applied
            // state.
            if (KBLightingHelper.CurrentKbApplyMode == myKBMode)
            {
                CurrentMode = (AccessoryKeyboardLightingConsts.StaticMode)staticModeData.Mode;
                _lightingModel.SetKeyColor(KeysCollection, true, true);
            }
        }

        private void KeyboardKeyEvent(KbKeyEventObject obj)
        {
            // Return in a text box moves focus to the previous element, so the box loses focus.
            // The sender is cast with "as", so the event is expected to come from a TextBox.
            if (obj.EventArgs.Key == Key.Return)
            {
                (obj.Sender as TextBox).MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        /// <summary>
        /// View event response function
        /// </summary>
        /// <param Name="obj"></param>
        private void KeyboardMouseEvent(KbMouseEventObject obj)
        {
            // With zero zones, which only Multizone can have, the mouse event is marked handled
            // and dropped, so no key can be selected or dragged.
            if (ZoneButtonCollection.Count == 0)
            {
                obj.EventArgs.Handled = true;
                return;
            }

            if (obj.Sender is ListBox || obj.Sender is ListBoxItem)
            {
                // Events can come from an item or from the list itself. An item is resolved to its
                // owning ListBox so that positions, capture and SelectedItems all refer to the
                // same list.
                var sender = obj.Sender is ListBoxItem ? FindAncestor<ListBox>((ListBoxItem)(obj.Sender)) : (ListBox)(obj.Sender);
                switch (obj.Type)
                {
                    case AccessoryKeyboardLightingConsts.MouseEventType.Unknown:
                        return;
                    case AccessoryKeyboardLightingConsts.MouseEventType.MouseDown:
                        sender.Focus();
                        DragMouseDown(sender, obj.EventArgs);
                        break;
                    case AccessoryKeyboardLightingConsts.MouseEventType.MouseUp:
                        DragMouseUp(sender, obj.EventArgs);
                        break;
                    case AccessoryKeyboardLightingConsts.MouseEventType.MouseMove:
                        DragMouseMove(sender, obj.EventArgs);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree, testing the starting object itself first. It returns the first
        /// object of type T, or null when the root is passed without a match.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject from) where T : class
        {
            if (from == null)
                return null;

            if (from is T candidate)
                return candidate;

            return FindAncestor<T>(VisualTreeHelper.GetParent(from));
        }


        /// <summary>
        /// Response to mouse down event
        /// </summary>
        /// <param Name="sender"></param>
        /// <param Name="e"></param>
        private void DragMouseDown(ListBox sender, MouseEventArgs e)
        {
            // Only records that Ctrl was used, for analytics. The Ctrl checks below are what
            // change behaviour.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                HPA_CtrlUsed = true;
            }

            isLeftMouseButtonDownOnWindow = true;
            origMouseDownPoint = e.GetPosition(sender);

            // Capturing the mouse makes the move and up events keep reaching this ListBox when the
            // pointer leaves it during a drag. DragMouseUp releases the capture.
            sender.CaptureMouse();
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // A plain press with at least one key checked previews the current key colours and
                // enables Apply and Discard, even before the selection changes.
                if (IsKeySelected)
                {
                    _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
                    ApplyButton.MenuEnabled = true;
                    DiscardButton.MenuEnabled = true;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Response to mouse up event
        /// </summary>
        /// <param Name="sender"></param>
        /// <param Name="e"></param>
        private void DragMouseUp(ListBox sender, MouseEventArgs e)
        {
            // A finished drag toggles every key the rectangle touches. Without Ctrl, the block
            // below then clears the selection and applies the same rectangle again, so the final
            // selection is exactly the keys inside it.
            if (isDraggingSelectionRect)
            {
                isDraggingSelectionRect = false;
                ApplyDragSelectionRect(sender);
                e.Handled = true;
            }

            if (isLeftMouseButtonDownOnWindow)
            {
                isLeftMouseButtonDownOnWindow = false;
                // Ctrl with no movement becomes a zero-size rectangle at the click point, which
                // toggles only the key under the pointer. Ctrl after a drag adds nothing here,
                // since the drag was already applied.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    Point pt2 = e.GetPosition(sender);
                    if (origMouseDownPoint == pt2)
                    {
                        UpdateDragSelectionRect(origMouseDownPoint, pt2);
                        ApplyDragSelectionRect(sender);
                    }
                }
                else
                {
                    // Clears the selection one item at a time. The loop ends only when each
                    // unselect also removes the item from SelectedItems. Outside Multizone, an
                    // unselected key moves into the other zone.
                    while (sender.SelectedItems.Count > 0)
                    {
                        SetKeySelectValue(false, (KBLightingInfoValue)sender.SelectedItems[0], isSetKeyColor: false);
                    }
                    // Without Ctrl, a simple click gives a point rectangle, so the clicked key
                    // becomes the only selected one. After a drag, the full rectangle from the
                    // anchor is selected.
                    Point pt2 = e.GetPosition(sender);
                    UpdateDragSelectionRect(origMouseDownPoint, pt2);
                    ApplyDragSelectionRect(sender);
                }

                sender.ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Response to mouse move event
        /// </summary>
        /// <param Name="sender"></param>
        /// <param Name="e"></param>
        private void DragMouseMove(ListBox sender, MouseEventArgs e)
        {
            if (isDraggingSelectionRect)
            {
                Point pt2 = e.GetPosition(sender);
                UpdateDragSelectionRect(origMouseDownPoint, pt2);
                e.Handled = true;
            }
            else if (isLeftMouseButtonDownOnWindow)
            {
                Point pt2 = e.GetPosition(sender);
                // The drag starts only after the pointer moves more than DragThreshold from the
                // anchor. Until then the press is treated as a click, and the rectangle stays
                // hidden.
                if (Math.Abs((pt2 - origMouseDownPoint).Length) > DragThreshold)
                {
                    isDraggingSelectionRect = true;
                    InitDragSelectionRect(origMouseDownPoint, pt2);
                    HPA_DragUsed = true;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Update KBView drag CTRL net
        /// </summary>
        /// <param Name="pt1"></param>
        /// <param Name="pt2"></param>
        private void InitDragSelectionRect(Point pt1, Point pt2)
        {
            // Sizes the rectangle before showing it, so it never appears with stale bounds from an
            // earlier drag.
            UpdateDragSelectionRect(pt1, pt2);
            DragSelectionMenuItem.MenuVisibility = true;
        }

        /// <summary>
        /// Normalizes two corner points into a left, top, width and height, whichever way the drag
        /// went. For example, pt1 (50,40) and pt2 (20,70) give left 20, width 30, top 40 and height
        /// 30.
        /// </summary>
        private void UpdateDragSelectionRect(Point pt1, Point pt2)
        {
            double x, y, width, height;

            if (pt2.X < pt1.X)
            {
                x = pt2.X;
                width = pt1.X - pt2.X;
            }
            else
            {
                x = pt1.X;
                width = pt2.X - pt1.X;
            }

            if (pt2.Y < pt1.Y)
            {
                y = pt2.Y;
                height = pt1.Y - pt2.Y;
            }
            else
            {
                y = pt1.Y;
                height = pt2.Y - pt1.Y;
            }
            KBLightingMenuItem item = (KBLightingMenuItem)(DragSelectionMenuItem);
            item.MenuLeft = x;
            item.MenuTop = y;
            item.MenuWidth = width;
            item.MenuHeight = height;
        }

        /// <summary>
        /// Response to drag select change view
        /// </summary>
        /// <param Name="sender"></param>
        private void ApplyDragSelectionRect(ListBox sender)
        {
            // Hides the rectangle and tests it against every key's bounds. Each touched key is
            // toggled against its current membership in the ListBox's SelectedItems. Hardware is
            // written once at the end rather than per key, because each SetKeySelectValue call
            // passes isSetKeyColor false.
            KBLightingMenuItem dragSelection = (KBLightingMenuItem)(DragSelectionMenuItem);
            dragSelection.MenuVisibility = false;
            double x = dragSelection.MenuLeft;
            double y = dragSelection.MenuTop;
            double width = dragSelection.MenuWidth;
            double height = dragSelection.MenuHeight;
            Rect dragRect = new Rect(x, y, width, height);
            List<AllKeysKeyMenuItem> checkSame = new List<AllKeysKeyMenuItem>();
            for (int i = 0; i < KeysCollection.Count; i++)
            {
                KBLightingInfoValue item = KeysCollection[i];
                // Several positions can share one key item, for example a key laid out over two
                // rows. checkSame makes sure each shared item is toggled only once, at its first
                // position, because a second toggle would undo the first.
                if (checkSame.Contains(item.curKeyItem))
                {
                    continue;
                }
                else
                {
                    for (int j = 0; j < KeysCollection.Count; j++) // KeyItems with the same Clip is only applied once
                    {
                        KBLightingInfoValue check = KeysCollection[j];
                        if (check.curKeyItem == item.curKeyItem)
                        {
                            checkSame.Add(check.curKeyItem);
                            break;
                        }
                    }
                    x = item.curKeyItem.MenuLeft;
                    y = item.curKeyItem.MenuTop;
                    width = item.curKeyItem.MenuWidth;
                    height = item.curKeyItem.MenuHeight;
                    Rect targetRect = new Rect(x, y, width, height);
                    if (dragRect.IntersectsWith(targetRect))
                    {
                        if (sender.SelectedItems.Contains(item))
                        {
                            SetKeySelectValue(false, item, false);
                        }
                        else
                        {
                            SetKeySelectValue(true, item, false);
                        }
                    }
                }
            }
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
        }

        /// <summary>
        /// Change in response to KB form key lighting on / off and Zone Index unabled
        /// </summary>
        /// <param Name="item"></param>
        private void UnselectedKey(KBLightingInfoValue item)
        {
            // In Multizone, unselecting takes the key out of every zone: it gets tag -1 and the
            // hardware no-colour brush. With two zones there is no empty state, so the key moves
            // to the other zone and takes its colour. For example, CurrentZone 0 gives (0+1)%2 =
            // 1.
            if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone)
            {
                UpdateSingleKeyColor(item, AccessoryKeyboardLightingConsts.NoColorHWBrush);
                item.curKeyItem.MenuTag = -1;
            }
            else
            {
                int index = (CurrentZone + 1) % 2;
                UpdateSingleKeyColor(item, ZoneButtonCollection[index].curcolor.MenuBackgroundBrush);
                item.curKeyItem.MenuTag = index;
            }
            item.curKeyItem.MenuChecked = false;
        }

        /// <summary>
        /// Change in response to KB form key lighting on / off, don't modify corresponding Zone Index
        /// </summary>
        /// <param Name="item"></param>
        private void SelectedKey(KBLightingInfoValue item)
        {
            // In Multizone, a key that already has a zone tag is left where it is and only
            // unchecked. A key must be freed, by unselecting it or by deleting its zone, before it
            // can join a zone.
            if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone &&
                (int)item.curKeyItem.MenuTag != -1)
            {
                item.curKeyItem.MenuChecked = false;
                return;
            }
            UpdateSingleKeyColor(item, ZoneButtonCollection[CurrentZone].curcolor.MenuBackgroundBrush);
            item.curKeyItem.MenuTag = CurrentZone;
            item.curKeyItem.MenuChecked = true;
        }

        /// <summary>
        /// Response to KB form traversals budget key lighting on / off
        /// </summary>
        /// <param Name="isSelected">Whether the indication to save key lighting selected</param>
        /// <param Name="item">KBLightingInfoValue</param>
        private void SetKeySelectValue(bool isSelected, KBLightingInfoValue item, bool isSetKeyColor)
        {
            // Callers that toggle many keys pass isSetKeyColor false and write the hardware once
            // themselves. Any toggle marks the editor as changed by enabling Apply and Discard.
            if (isSelected)
            {
                SelectedKey(item);
            }
            else
            {
                UnselectedKey(item);
            }
            if (isSetKeyColor)
            {
                _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
            }
            if (!ApplyButton.MenuEnabled)
            {
                ApplyButton.MenuEnabled = true;
                DiscardButton.MenuEnabled = true;
            }
        }

        /// <summary>
        ///k Response to KB form change BorderZone Color
        /// </summary>
        /// <param Name="obj"></param>
        private void KBColorButtonClick(string obj)
        {
            // The swatch's colour string, stored as MenuData, is converted back into a brush.
            // Swatch clicks send with lighting forced on, while the slider handlers below pass
            // false.
            SolidColorBrush brush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateColors(brush, true);
        }

        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The base handler runs first because it recomputes HueThumbColor from the new slider
            // value. The brightness handler below relies on the same order for BrightThumbColor.
            base.OnHueValueChanged(obj);
            UpdateColors(HueThumbColor, false);
        }
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            UpdateColors(BrightThumbColor, false);
        }

        /// <summary>
        /// Hue value or Bright value changed, update colors
        /// </summary>
        /// <param Name="brush">Brush type brush</param>
        /// <param Name="isSetLightingOn">Whether to send down command to set lighting enable immediately</param>
        private new void UpdateColors(SolidColorBrush brush, bool isSetLightingOn)
        {
            // Hides the base UpdateColors with "new", so calls from this class reach this version.
            // It recolours the selected zone button and every key tagged with CurrentZone, then
            // sends all keys. selectedZoneItem must already be set by a zone click or a template
            // change.
            selectedZoneItem.MenuBackgroundBrush = brush;
            foreach (var item in KeysCollection)
            {
                if ((int)item.curKeyItem.MenuTag == CurrentZone)
                {
                    UpdateSingleKeyColor(item, brush);
                }
            }
            ApplyButton.MenuEnabled = true;
            DiscardButton.MenuEnabled = true;
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn, true);
        }
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
        }

        private void UpdateSingleKeyColor(KBLightingInfoValue item, SolidColorBrush brush)
        {
            SolidColorBrush viewBrush = brush;
            // Brushes are compared by their string form because different instances can carry the
            // same colour. The hardware no-colour value is shown on screen as
            // NoColorBackgroundBrush.
            if (brush.ToString().Equals(AccessoryKeyboardLightingConsts.NoColorHWBrush.ToString()))
            {
                viewBrush = AccessoryKeyboardLightingConsts.NoColorBackgroundBrush;
            }
            item.curKeyItem.MenuBackgroundBrush = viewBrush;
        }

        private void AddZoneButtonClick(string obj)
        {
            // A new zone gets its index from the current count, so indices stay 0 to n-1. It
            // starts with no colour and a default name that GetMultiZoneItem makes unique, and it
            // is selected at once so its keys can be picked.
            KBLightingInfoValue item = GetMultiZoneItem(MultiZoneButtonCollection.Count, string.Empty, AccessoryKeyboardLightingConsts.NoColorHWBrush);
            MultiZoneButtonCollection.Add(item);
            item.curcolor.MenuChecked = true;
            OnZoneButtonClick(item.curcolor);
            ApplyButton.MenuEnabled = true;
            DiscardButton.MenuEnabled = true;
        }

        /// <summary>
        /// Finds the list entry that owns the clicked zone button. The item's MenuTag gives the
        /// index whose keys are released.
        /// </summary>
        private void DeleteZoneButtonClick(MenuItem obj)
        {
            KBLightingInfoValue item = null;
            for (int i = 0; i < MultiZoneButtonCollection.Count; i++)
            {
                KBLightingInfoValue multiZoneButton = MultiZoneButtonCollection[i];
                if (multiZoneButton.curcolor == obj)
                {
                    item = multiZoneButton;
                    break;
                }
            }
            if (item != null)
            {
                MultiZoneButtonCollection.Remove(item);
            }
            // Reset key lighting of corresponding zone
            int removeIndex = (int)item.curcolor.MenuTag;
            // Releasing in Multizone sets each key in the removed zone to tag -1 and no colour.
            foreach (var key in KeysCollection)
            {
                if ((int)key.curKeyItem.MenuTag == removeIndex)
                {
                    SetKeySelectValue(false, key, false);
                }
            }

            // Renumbers the remaining zones so that tag equals list position, as SetColorToHW
            // requires. For example, if zones 0, 1 and 2 exist and 1 is deleted, the zone tagged 2
            // moves to position 1, and its keys and button are retagged 1.
            for (int i = 0; i < MultiZoneButtonCollection.Count; i++)
            {
                KBLightingInfoValue zoneButton = MultiZoneButtonCollection[i];
                foreach (var key in KeysCollection)
                {
                    if ((int)key.curKeyItem.MenuTag == (int)zoneButton.curcolor.MenuTag)
                    {
                        key.curKeyItem.MenuTag = i;
                    }
                }
                zoneButton.curcolor.MenuTag = i;
            }

            // The first remaining zone becomes the selected one. If none is left, mouse input is
            // blocked by KeyboardMouseEvent.
            if (MultiZoneButtonCollection.Count > 0)
            {
                MultiZoneButtonCollection[0].curcolor.MenuChecked = true;
                OnZoneButtonClick(MultiZoneButtonCollection[0].curcolor);
            }
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
            ApplyButton.MenuEnabled = true;
            DiscardButton.MenuEnabled = true;
        }

        private void DeleteAllZonesButtonClick(string obj)
        {
            // Clears every zone. Each key is released to tag -1 and no colour (in Multizone), and
            // the result is previewed once.
            MultiZoneButtonCollection.Clear();
            foreach (var item in KeysCollection)
            {
                SetKeySelectValue(false, item, false);
            }
            _lightingModel.SetKeyColor(KeysCollection, isSetLightingOn: false, doWriteHardware: true);
            ApplyButton.MenuEnabled = true;
            DiscardButton.MenuEnabled = true;
        }
        private void TutorialStatusChange(AccessoryKeyboardLightingConsts.TutorialStatus obj)
        {
            switch (obj)
            {
                case AccessoryKeyboardLightingConsts.TutorialStatus.ShowUI:
                    // ShowUI runs the tutorial item's own command with its MenuData, which
                    // navigates full screen to "KBTutorialControl". ShowTip only reveals the
                    // finish tip.
                    TutorialMenuItem.MenuCommand.Execute(TutorialMenuItem.MenuData);
                    break;
                case AccessoryKeyboardLightingConsts.TutorialStatus.ShowTip:
                    TutorialFinishTip.MenuVisibility = true;
                    break;
                default:
                    break;
            }
        }

        private void TutorialTipClick(string obj)
        {
            TutorialFinishTip.MenuVisibility = false;
        }

        private AccessoryKeyboardLightingConsts.StaticMode _previoudMode;
        private AccessoryKeyboardLightingConsts.StaticMode _currentMode;
        /// <summary>
        /// Setting the template switches ZoneButtonCollection and the panel height, then rebuilds
        /// every key's zone tag, checked state and colour. It uses the saved record for that
        /// template when one exists, and otherwise falls back to DefaultModeDataList indexed by the
        /// mode's value. staticModeData and KeysCollection must be set before any assignment.
        /// </summary>
        private AccessoryKeyboardLightingConsts.StaticMode CurrentMode
        {
            get { return _currentMode; }
            set
            {
                _currentMode = value;
                if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone)
                {
                    ZonePanelHeight = 272;
                    ZoneButtonCollection = MultiZoneButtonCollection;
                }
                else
                {
                    ZonePanelHeight = 104;
                    ZoneButtonCollection = NormalZoneButtonCollection;
                }
                bool isFound = false;
                foreach (KBStaticModeColorData data in staticModeData.ModeDataList)
                {
                    if (data.Mode == (int)CurrentMode)
                    {
                        isFound = true;
                        if (data.Mode == (int)AccessoryKeyboardLightingConsts.StaticMode.Multizone)
                        {
                            // Multizone: zone buttons come from the saved zones. A key listed in
                            // keyCollection takes the index and colour of the zone whose KeyList
                            // contains its position. Only zone-0 keys start checked, matching the
                            // zone 0 selection that follows. Every other key gets tag -1 and no
                            // colour.
                            RefreshMultiZoneButtonCollection();
                            for (int i = 0; i < KeysCollection.Count; i++)
                            {
                                if (data.keyCollection.ContainsKey(i))
                                {
                                    MultiZoneData zone = default;
                                    foreach (MultiZoneData item in data.MultiZones)
                                    {
                                        if (item.KeyList.Contains(i))
                                        {
                                            zone = item;
                                            break;
                                        }
                                    }
                                    KeysCollection[i].curKeyItem.MenuTag = zone.Index;
                                    KeysCollection[i].curKeyItem.MenuChecked = zone.Index == 0 ? true : false;
                                    UpdateSingleKeyColor(KeysCollection[i], zone.Color);
                                }
                                else
                                {
                                    KeysCollection[i].curKeyItem.MenuTag = -1;
                                    KeysCollection[i].curKeyItem.MenuChecked = false;
                                    UpdateSingleKeyColor(KeysCollection[i], AccessoryKeyboardLightingConsts.NoColorHWBrush);
                                }
                            }
                        }
                        else
                        {
                            // Two-zone templates: positions in keyCollection become zone 0 with
                            // BrushZone0, and all other positions become zone 1 with BrushZone1.
                            // Both zone buttons are recoloured to match.
                            for (int i = 0; i < KeysCollection.Count; i++)
                            {
                                if (data.keyCollection.ContainsKey(i))
                                {
                                    KeysCollection[i].curKeyItem.MenuTag = 0;
                                    KeysCollection[i].curKeyItem.MenuChecked = true;
                                    UpdateSingleKeyColor(KeysCollection[i], data.BrushZone0);
                                }
                                else
                                {
                                    KeysCollection[i].curKeyItem.MenuTag = 1;
                                    KeysCollection[i].curKeyItem.MenuChecked = false;
                                    UpdateSingleKeyColor(KeysCollection[i], data.BrushZone1);
                                }
                            }
                            KBLightingInfoValue item0 = ZoneButtonCollection[0];
                            KBLightingInfoValue item1 = ZoneButtonCollection[1];
                            item0.curcolor.MenuBackgroundBrush = data.BrushZone0;
                            item1.curcolor.MenuBackgroundBrush = data.BrushZone1;
                        }
                        break;
                    }
                }
                if (isFound == false)
                {
                    // No saved record for this template. Defaults list zone-0 keys by name rather
                    // than position, so every position of a key that appears in several rows gets
                    // the same result.
                    KBStaticModeDefaultColorData data = staticModeData.DefaultModeDataList[(int)CurrentMode];
                    if (CurrentMode == AccessoryKeyboardLightingConsts.StaticMode.Multizone)
                    {
                        // With no saved Multizone record, RefreshMultiZoneButtonCollection creates
                        // one zone coloured from the first default entry. Named default keys join
                        // it, and the rest get no colour.
                        RefreshMultiZoneButtonCollection();
                        foreach (var key in KeysCollection)
                        {
                            if (data.Zone0KeyCollection.Contains(key.curKeyItem.MenuName))
                            {
                                key.curKeyItem.MenuTag = 0;
                                key.curKeyItem.MenuChecked = true;
                                UpdateSingleKeyColor(key, data.BrushZone0);
                            }
                            else
                            {
                                key.curKeyItem.MenuTag = -1;
                                key.curKeyItem.MenuChecked = false;
                                UpdateSingleKeyColor(key, AccessoryKeyboardLightingConsts.NoColorHWBrush);
                            }
                        }
                    }
                    else
                    {
                        KBLightingInfoValue item0 = ZoneButtonCollection[0];
                        KBLightingInfoValue item1 = ZoneButtonCollection[1];
                        item0.curcolor.MenuBackgroundBrush = data.BrushZone0;
                        item1.curcolor.MenuBackgroundBrush = data.BrushZone1;
                        foreach (var key in KeysCollection)
                        {
                            if (data.Zone0KeyCollection.Contains(key.curKeyItem.MenuName))
                            {
                                key.curKeyItem.MenuTag = 0;
                                key.curKeyItem.MenuChecked = true;
                                UpdateSingleKeyColor(key, data.BrushZone0);
                            }
                            else // reset Color
                            {
                                key.curKeyItem.MenuTag = 1;
                                key.curKeyItem.MenuChecked = false;
                                UpdateSingleKeyColor(key, data.BrushZone1);
                            }
                        }
                    }
                }
            }
        }

        private int _currentZone;
        private int CurrentZone
        {
            get { return _currentZone; }
            set { _currentZone = value; }
        }

        /// <summary>
        /// Falls back to a fresh unattached item when the common buttons are missing, so callers
        /// can set MenuEnabled without a null check. Such writes reach no bound button.
        /// </summary>
        private KBLightingMenuItem ApplyButton
        {
            get
            {
                if (CommonButtonCollection != null && CommonButtonCollection.Count > 0)
                {
                    return CommonButtonCollection[ApplyBtnIndex] as KBLightingMenuItem;
                }
                return new KBLightingMenuItem();
            }
        }

        private KBLightingMenuItem DiscardButton
        {
            get
            {
                if (CommonButtonCollection != null && CommonButtonCollection.Count > 0)
                {
                    return CommonButtonCollection[DiscardBtnIndex] as KBLightingMenuItem;
                }
                return new KBLightingMenuItem();
            }
        }

        private ObservableCollection<KBLightingInfoValue> ZoneButtonCollection
        {
            get { return _zoneButtonCollection; }
            set { _zoneButtonCollection = value; }
        }
        /// <summary>
        /// True when at least one key is shown as checked, which DragMouseDown uses to decide
        /// whether to preview colours.
        /// </summary>
        private bool IsKeySelected
        {
            get
            {
                foreach (var item in KeysCollection)
                {
                    if (item.curKeyItem.MenuChecked)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #region template json file codes

        #region ui images
        private ObservableCollection<IMenuItem> GetBackgroundImageCollection()
        {
            // A single keyboard picture placed at the blank image position, behind the key
            // overlays.
            return new ObservableCollection<IMenuItem>() {   new KBLightingMenuItem()
                                                                {
                                                                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Preview/keyboard-preview.png",
                                                                    MenuLeft = AccessoryKeyboardLightingConsts.KBLightingBlankImgPosition.X,
                                                                    MenuTop = AccessoryKeyboardLightingConsts.KBLightingBlankImgPosition.Y,
                                                                    MenuStyle = Application.Current.Resources["AccessoryBgImgStyle"] as Style,
                                                                } };
        }
        #endregion
        #region templete setting
        public IMenuItem GetTemplateComboBox()
        {
            // Item order defines the StaticMode values used by TemplateChange. Selecting an item
            // runs ComboBoxSelectedChangeCommand.
            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem(){MenuName = Resources.Text_Multizone},
                    new MenuItem(){MenuName = Resources.Text_WASD},
                    new MenuItem(){MenuName = Resources.Text_FPS},
                    new MenuItem(){MenuName = Resources.Text_MOBA},
                    new MenuItem(){MenuName = Resources.Text_MMORPG},
                    new MenuItem(){MenuName = Resources.Text_P1P5},
                }
            };
        }
        #endregion

        #region common buttons
        public ObservableCollection<IMenuItem> GetKBStaticModeCommonBtnCollection()
        {
            // Restore is hidden and disabled, Discard starts disabled and Apply starts enabled.
            // Each button passes its action name to the same command.
            return new ObservableCollection<IMenuItem>()
                        {
                            new KBLightingMenuItem()
                            {
                                MenuName = Resources.Text_Restore,
                                MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                                MenuCommand = On_Restore_Discard_ApplyCommand,
                                MenuData = KeyboardLightingConsts.CommonButtonActions.Restore.ToString(),
                                MenuVisibility = false,
                                MenuEnabled = false
                            },
                            new KBLightingMenuItem()
                            {
                                MenuName=Resources.Text_Discard,
                                MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                                MenuCommand = On_Restore_Discard_ApplyCommand,
                                MenuData = KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                                MenuVisibility = true,
                                MenuEnabled = false
                            },
                            new KBLightingMenuItem()
                            {
                                MenuName=Resources.Text_Apply,
                                MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                                MenuCommand = On_Restore_Discard_ApplyCommand,
                                MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                                MenuVisibility = true,
                                MenuEnabled = true
                            }
                        };
        }

        #endregion

        #region Zone buttons
        private ObservableCollection<KBLightingInfoValue> GetNormalZoneButtonCollection()
        {
            // The two fixed zones carry tags 0 and 1, matching the zone indices stored on keys in
            // two-zone templates. Zone 1 starts checked.
            return new ObservableCollection<KBLightingInfoValue>()
            {
                new KBLightingInfoValue
                {
                    curcolor = new AccKBSelectedZoneMenuItem
                    {
                        MenuLightingCommand = Zone_ClickedCommand,
                        MenuTag = 0,
                        MenuStyle = Application.Current.Resources["AccessoryZoneButtonStyle"] as Style,
                        MenuName = string.Format(ShowNameFormat, Resources.Text_Zone, Resources.Text_1),
                        MenuGroupName = "AccessroyZoneButton",
                        MenuChecked = true
                    }
                },
                new KBLightingInfoValue
                {
                    curcolor = new AccKBSelectedZoneMenuItem
                    {
                        MenuLightingCommand = Zone_ClickedCommand,
                        MenuTag = 1,
                        MenuStyle = Application.Current.Resources["AccessoryZoneButtonStyle"] as Style,
                        MenuName = string.Format(ShowNameFormat, Resources.Text_Zone, Resources.Text_2),
                        MenuGroupName = "AccessroyZoneButton",
                        MenuChecked = false
                    }
                },
            };
        }

        /// <summary>
        /// Rebuilds the multizone buttons from the saved Multizone record, keeping each zone's
        /// saved index, name and colour. Without such a record it adds one unnamed zone at index 0
        /// coloured with DefaultModeDataList[0].BrushZone0.
        /// </summary>
        private void RefreshMultiZoneButtonCollection()
        {
            MultiZoneButtonCollection.Clear();
            foreach (var item in staticModeData.ModeDataList)
            {
                if (item.Mode == (int)AccessoryKeyboardLightingConsts.StaticMode.Multizone)
                {
                    foreach (MultiZoneData data in item.MultiZones)
                    {
                        MultiZoneButtonCollection.Add(GetMultiZoneItem(data.Index, data.Name, data.Color));
                    }
                    return;
                }
            }
            if (MultiZoneButtonCollection.Count == 0)
            {
                KBStaticModeDefaultColorData defaultData = staticModeData.DefaultModeDataList[0];
                MultiZoneButtonCollection.Add(GetMultiZoneItem(0, string.Empty, defaultData.BrushZone0));
            }
        }

        private KBLightingInfoValue GetMultiZoneItem(int zoneIndex, string name, SolidColorBrush brush)
        {
            // Makes the name unique among the existing zone buttons. On each clash it moves to the
            // next numbered default name and rescans the whole list. For example, with "<zone> 1"
            // and "<zone> 2" present, an empty name ends as "<zone> 3". A clashing custom name is
            // replaced by a numbered default as well.
            string zoneName = string.IsNullOrEmpty(name) ? string.Format(ShowNameFormat, Resources.Text_Zone, "1") : name;
            bool duplicate = true;
            int index = 1;
            while (duplicate)
            {
                duplicate = false;
                foreach (var item in MultiZoneButtonCollection)
                {
                    if (item.curcolor.MenuName == zoneName)
                    {
                        index++;
                        duplicate = true;
                        zoneName = string.Format(ShowNameFormat, Resources.Text_Zone, index);
                        break;
                    }
                }
            }

            return new KBLightingInfoValue
            {
                curcolor = new AccKBSelectedZoneMenuItem
                {
                    MenuLightingCommand = Zone_ClickedCommand,
                    MenuItemCommand = DeleteZoneButtonClickCommand,
                    MenuTag = zoneIndex,
                    MenuStyle = Application.Current.Resources["AccessoryMultiZoneButtonStyle"] as Style,
                    MenuName = zoneName,
                    MenuGroupName = "AccessroyMultiZoneButton",
                    MenuChecked = false,
                    MenuBackgroundBrush = brush,
                }
            };
        }

        #endregion

        #region KBColorPanel

        private IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };
        }
        private IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }
        private ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            ObservableCollection<IMenuItem> colorButtonCollection = new ObservableCollection<IMenuItem>();
            // One swatch per colour string in ColorPickerConsts.ColorList. The string is kept as
            // MenuData so KBColorButtonClick can convert it back.
            foreach (string color in ColorPickerConsts.ColorList)
            {
                colorButtonCollection.Add(
                    new ColorPickerMenuItem()
                    {
                        MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color),
                        MenuCommand = KBColorButtonClickCommand,
                        MenuData = color,
                        MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                        MenuGroupName = groupName
                    });
            }
            return colorButtonCollection;
        }

        #endregion

        #region KBView Fill KBLightingInfoValues

        public ObservableCollection<KBLightingInfoValue> GetAllKeysCollection(AccessoryKeyboardLightingConsts.KeyboardLang keyboardLang)
        {
            ObservableCollection<KBLightingInfoValue> keys = new ObservableCollection<KBLightingInfoValue>();
            // Each layout row is a string array. Fields 0 to 3 are left, top, width and height
            // parsed with Numberformat, 4 is the name, 5 the data, 6 the font size, 7 and 8
            // alignments, and 9 the image. A failed alignment parse leaves the enum default. A row
            // whose name was already seen reuses that key item, so one key can sit at several
            // positions. The blue starting brush is replaced when CurrentMode is set.
            foreach (var key in _lightingModel.GetKeyLayout(keyboardLang))
            {
                AllKeysKeyMenuItem item = GetSameNameKeyItem(keys, key[4]);
                if (item == null)
                {
                    Enum.TryParse(key[7], true, out HorizontalAlignment align1);
                    Enum.TryParse(key[8], true, out VerticalAlignment align2);
                    item = new AllKeysKeyMenuItem()
                    {
                        MenuEnabled = true,
                        MenuLeft = Convert.ToDouble(key[0], KeyboardLightingConsts.Numberformat),
                        MenuTop = Convert.ToDouble(key[1], KeyboardLightingConsts.Numberformat),
                        MenuWidth = Convert.ToDouble(key[2], KeyboardLightingConsts.Numberformat),
                        MenuHeight = Convert.ToDouble(key[3], KeyboardLightingConsts.Numberformat),
                        MenuName = key[4],
                        MenuData = key[5],
                        MenuFontSize = Convert.ToInt32(key[6]),
                        MenuHorizontalAlignment = align1,
                        MenuVerticalAlignment = align2,
                        MenuImage = key[9],
                        MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Blue"),
                    };
                }
                keys.Add(new KBLightingInfoValue() { curKeyItem = item });
            }
            return keys;
        }
        /// <summary>
        /// Linear search for the first key with the same name, so building the layout is quadratic
        /// in the number of rows.
        /// </summary>
        private AllKeysKeyMenuItem GetSameNameKeyItem(ObservableCollection<KBLightingInfoValue> itemList, string name)
        {
            foreach (KBLightingInfoValue key in itemList)
            {
                if (key.curKeyItem.MenuName == name)
                {
                    return key.curKeyItem;
                }
            }
            return null;
        }
        #endregion

        #region others
        private IMenuItem GetDragSelectionMenuItem()
        {
            // The selection rectangle starts hidden. InitDragSelectionRect shows it and
            // ApplyDragSelectionRect hides it again.
            IMenuItem keyboardDragSelectionMenuItem = new KBLightingMenuItem()
            {
                MenuVisibility = false,
            };
            return keyboardDragSelectionMenuItem;
        }
        private IMenuItem GetAddZoneMenuItem()
        {
            IMenuItem addZoneMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_AddZone,
                MenuCommand = AddZoneButtonClickCommand,
            };
            return addZoneMenuItem;
        }
        private IMenuItem GetDeleteAllZonesMenuItem()
        {
            IMenuItem deleteAllZonesMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_DeleteAllZone,
                MenuCommand = DeleteAllZoneButtonClickCommand,
            };
            return deleteAllZonesMenuItem;
        }
        private IMenuItem GetTutorialMenuItem()
        {
            IMenuItem tutorialMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_Tutorial,
                MenuCommand = CommonUIHelpers.Instance.NavigateToFullScreenCommand,
                MenuData = "KBTutorialControl",
            };
            return tutorialMenuItem;
        }

        private IMenuItem GetTutorialFinishTip()
        {
            IMenuItem tutorialFinishTip = new MenuItem()
            {
                MenuName = Resources.Text_FinishedTutorial,
                MenuCommand = TutorialTipClickCommand,
                MenuVisibility = false,
                MenuData = Resources.Text_GotIt,
            };
            return tutorialFinishTip;
        }
        #endregion
        #endregion
        #endregion

        #region HPA action for KBView

        /// <summary>
        /// Flags set by the mouse handlers to record whether dragging or Ctrl was used during
        /// editing.
        /// </summary>
        private bool HPA_DragUsed { get; set; }
        private bool HPA_CtrlUsed { get; set; }

        /// <summary>
        /// Tags an analytics event with the module, sub-module and lighting mode dimensions, keyed
        /// by the caller's track id.
        /// </summary>
        private void HPA_SetBasicStaticModeDimension(string inTrackID)
        {
            Category = GaConstants.AccessoryKeyboardLightingModuleName;
            AnalyticsService.SetCustomDimension(inTrackID, GaConstants.Cd19_ModuleName, Category);
            AnalyticsService.SetCustomDimension(inTrackID, Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.CustomDimensionNameSubModuleName, subModuleName);
            AnalyticsService.SetCustomDimension(inTrackID, GaConstants.Cd75_LightingMode, LightingModeValue);
        }
        private void HPA_ClickOnStaticButton()
        {
            string action = "StaticModeClicked";
            // Each analytics call creates a new GUID track id. Custom dimensions are set under
            // that id before TrackEvent, and the same id goes into the logger event so both
            // records can be matched.
            string trackID = Guid.NewGuid().ToString();
            HPA_SetBasicStaticModeDimension(trackID);
            AnalyticsService.TrackEvent(trackID, subModuleName, action, ACCESSORY_KEYBOARD_LIGHTING_MODULE_NAME_VIEW, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action={action}");
        }
        private void HPA_DiscardButtonClick()
        {
            string noKBActionLabel = "N/A";
            string trackID = Guid.NewGuid().ToString();
            AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.AccessoryKeyboardLightingModuleName);
            AnalyticsService.TrackEvent(trackID, subModuleName, GaConstants.ActionDiscardClicked, noKBActionLabel, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action={GaConstants.ActionDiscardClicked}");
        }
        private void HPA_ApplyClicked()
        {
            string action = GaConstants.ActionApplyClicked;
            string label = "N/A";
            string trackID = Guid.NewGuid().ToString();
            AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.AccessoryKeyboardLightingModuleName);
            AnalyticsService.TrackEvent(trackID, subModuleName, action, label, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action={action}");
        }
        private void HPA_AddAZone(object obj)
        {
            // The label is the zero-based zone index plus one, so zone index 0 is reported as "1".
            string label = ((int)obj + 1).ToString();
            string trackID = Guid.NewGuid().ToString();
            HPA_SetBasicStaticModeDimension(trackID);
            AnalyticsService.TrackEvent(trackID, subModuleName, "AddZone", label, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action=AddZone");
        }
        private void HPA_DeleteAZone(object obj)
        {
            string label = ((int)obj + 1).ToString();
            string trackID = Guid.NewGuid().ToString();
            HPA_SetBasicStaticModeDimension(trackID);
            AnalyticsService.TrackEvent(trackID, subModuleName, "DeleteZone", label, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action=DeleteZone");
        }
        private void HPA_DeleteAllZone()
        {
            string label = "NA";
            string trackID = Guid.NewGuid().ToString();
            HPA_SetBasicStaticModeDimension(trackID);
            AnalyticsService.TrackEvent(trackID, subModuleName, "DeleteAllZones", label, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action=DeleteAllZones");
        }
        private void HPA_RenameAZone(object obj)
        {
            // The zone number comes from the button's MenuTag plus one, the same one-based
            // numbering used by the add and delete events.
            string label = ((int)((AccKBSelectedZoneMenuItem)obj).MenuTag + 1).ToString();
            string trackID = Guid.NewGuid().ToString();
            HPA_SetBasicStaticModeDimension(trackID);
            AnalyticsService.TrackEvent(trackID, subModuleName, "RenameZone", label, 1);
            VSAppCenterLogger.Instance.SendEvent(
                "UIActivityEvent",
                $"TrackID={trackID}, Category={subModuleName}, Action=RenameZone");
        }
        #endregion
    }
}
