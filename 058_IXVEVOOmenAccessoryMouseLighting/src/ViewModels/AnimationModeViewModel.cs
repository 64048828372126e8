/*
 * Backs the view for a mouse's animation lighting: an effect combo box (color cycle, breathing,
 * blinking), a Themes-or-Custom scheme choice, four theme buttons, up to four editable color slots
 * and a speed setting. SetAnimationData loads the result of cloning a MouseAnimationModeData, and
 * the effect index it carries picks the EffectList entry that every later edit writes into through
 * CurrentEffect. Each user action (button command, slider change, RGB text input or speed change)
 * updates that entry and then calls SubmitCurrentSetting, which builds a new data object and
 * passes it to the callback given to the constructor. The Basic/Advanced picker state is
 * remembered per zone index in a table that RestoreToDefault clears.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Orientation = System.Windows.Controls.Orientation;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.ViewModels
{
    /// <summary>
    /// viewmodel for Animation light setting
    /// </summary>
    public class AnimationModeViewModel : KBLightingBaseViewModel
    {
        /// <summary>
        /// Holds the ComboBoxMenuItem built by GetEffectComboBox; SetAnimationData casts it back to
        /// that type to set the selected index, so any other MenuItem assigned here would make that
        /// cast yield null.
        /// </summary>
        private MenuItem _effectComboBox;
        private string _effectDescription;
        private ImageSource _previewImgSource;
        /// <summary>
        /// Index into CurrentEffectDataSet.EffectList of the effect being edited; it is -1 until
        /// SetAnimationData or EffectChange assigns it, and CurrentEffect cannot be read while it
        /// stays -1.
        /// </summary>
        private int _currentEffectIndex = -1;
        /// <summary>
        /// Holds the object returned by data.Clone() in SetAnimationData; every edit goes into its
        /// EffectList, and SubmitCurrentSetting builds the object sent to the callback from it.
        /// </summary>
        private MouseAnimationModeData CurrentEffectDataSet;
        /// <summary>
        /// Zero-based slot index of the color being edited, paired with the inherited
        /// selectedZoneItem; UpdateDeleteBtnVisibility sets both, and every color handler uses this
        /// value as the ColorArray index.
        /// </summary>
        private int selectedZoneItemIndex = -1;

        private string _effectMenuLabel;
        private string _previewMenuLabel;
        private bool _visibility;

        private ObservableCollection<IMenuItem> _schemeButtonCollection;
        private ObservableCollection<MenuItem> _themeButtonCollection;

        private bool _schemePickerVisible;
        private bool _themeButtonsVisible;
        private bool _schemeButtonsVisible;
        private bool _sizeSettingVisible;
        private bool _otherSettingVisible;
        private LedRunSpeed _speed;
        private string _speedMenuLabel;
        private string _fastMenuLabel;
        private string _mediumMenuLabel;
        private string _slowMenuLabel;
        private string _sizeMenuLabel;
        private string _smallMenuLabel;
        private string _bigMenuLabel;
        private bool _directionSettingVisible;
        private ObservableCollection<IMenuItem> _addDelColorButtonCollection;
        /// <summary>
        /// True only while SetAnimationData assigns the combo box index, so EffectChange, if raised
        /// by that assignment, rebuilds the panel but skips its own submit.
        /// </summary>
        private bool _effectComboInit;
        private bool _addDelColorButtonsVisible;
        /// <summary>
        /// Set for the length of OnRGBColorInput so the slider handlers, if they run during that
        /// call, do not write the color back into the RGB text boxes being typed in.
        /// </summary>
        private bool _isTextInput;





        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private DelegateCommand<string> _schemeButtonClickCommand;
        private DelegateCommand<string> _themesMenuClickCommand;
        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        private DelegateCommand<string> _aniAddColorClickCommand;
        private DelegateCommand<string> _aniDeleteColorClickCommand;
        private DelegateCommand<string> _colorPickerClickCommand;
        private DelegateCommand<string> _ColorButtonClickCommand;
        private DelegateCommand<string> _advBasicModeChange;
        /// <summary>
        /// Group name shared by the Basic and Advanced picker buttons; the constructor sets it
        /// before GetColorPickerBasicBtn and GetColorPickerAdvBtn read it, so both buttons get the
        /// same group.
        /// </summary>
        private string BasicAdvGName;
        private ColorInputControlViewModel _colorInputVM;
        /// <summary>
        /// Invoked by SubmitCurrentSetting with each rebuilt data set; the constructor adds the
        /// callback it is given, and because the field is public other handlers can be added or the
        /// field replaced.
        /// </summary>
        public AnimationChangeEvent AnimationChangeEventHandler;
        /// <summary>
        /// Maps a zone index to the Basic picker visibility stored for it;
        /// ResumeVisibilityBasicValue adds an entry from the current VisibilityBasic the first time
        /// a zone index is seen and reads it back on later visits.
        /// </summary>
        private Dictionary<int, Visibility> BasicAdvStatusTable;
        /// <summary>
        /// Starts at -1 and is set by SetAnimationData; it is the key into BasicAdvStatusTable.
        /// </summary>
        public int ZoneIndex;

        /// <summary>
        /// Signature of the callback that receives the data set rebuilt by SubmitCurrentSetting.
        /// </summary>
        public delegate void AnimationChangeEvent(MouseAnimationModeData data);
        /// <summary>
        /// Each command property creates its DelegateCommand on first read and then returns the
        /// same instance; the Get... builders read these properties, so each menu item is handed a
        /// command that already exists.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get => _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange));
        }
        public DelegateCommand<string> SchemeButtonClickCommand
        {
            get => _schemeButtonClickCommand ?? (_schemeButtonClickCommand = new DelegateCommand<string>(SchemeButtonClick));
        }
        public DelegateCommand<string> ThemesMenuClickCommand
        {
            get => _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick));
        }
        public DelegateCommand<string> AniAddDeleteColorCheckedCommand
        {
            get => _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked));
        }
        public DelegateCommand<string> AniAddColorClickCommand
        {
            get => _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick));
        }
        public DelegateCommand<string> AniDeleteColorClickCommand
        {
            get => _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick));
        }
        public DelegateCommand<string> ColorPickerClickCommand
        {
            get => _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerSelChanged));
        }
        public DelegateCommand<string> ColorClick
        {
            get => _ColorButtonClickCommand ?? (_ColorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick));
        }

        /// <summary>
        /// Private command handed to the Basic and Advanced picker buttons; like
        /// ColorPickerClickCommand, it routes the button's string MenuData to
        /// ColorPickerSelChanged.
        /// </summary>
        private DelegateCommand<string> AdvBasicModeChange
        {
            get => _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged));
        }

        /// <summary>
        /// The order matters: BasicAdvGName is set before the picker buttons read it, and the
        /// callback is attached before any edit can submit. No effect data is loaded here, so
        /// anything that reads CurrentEffect needs SetAnimationData to have run first with a
        /// non-negative Effect.
        /// </summary>
        public AnimationModeViewModel(IAnalyticsService analyticsService, AnimationChangeEvent callback) : base(analyticsService, Orientation.Vertical)
        {
            BasicAdvGName = Guid.Empty.ToString();
            BasicAdvStatusTable = new Dictionary<int, Visibility>();
            this.ZoneIndex = -1;
            AnimationChangeEventHandler += callback;
            this.EffectComboBox = GetEffectComboBox();
            this.SchemeButtonCollection = GetSchemeButtonCollection();
            this.ThemeButtonCollection = GetThemeButtonCollection();
            SpeedMenuLabel = Properties.Resources.Text_Speed;
            SlowMenuLabel = Properties.Resources.Text_Slow;
            MediumMenuLabel = Properties.Resources.Text_Medium;
            FastMenuLabel = Properties.Resources.Text_Fast;
            LabelBright = Properties.Resources.Text_Intensity;
            LabelHue = Properties.Resources.Text_Hue;
            SmallMenuLabel = "";
            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();
            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            ColorButtonCollection = GetColorButtonCollection();
            BorderHeight = 21;
            BorderWidth = 48;
            HueSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            // The RGB input control reports typed colors to OnRGBColorInput and is laid out
            // vertically like the base view model.
            ColorInputVM = new ColorInputControlViewModel(OnRGBColorInput, Orientation.Vertical);
        }
        public bool ViewVisibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }
        public ColorInputControlViewModel ColorInputVM
        {
            get => _colorInputVM;
            set => SetProperty(ref _colorInputVM, value);
        }
        public bool SchemePickerVisible
        {
            get => _schemePickerVisible;
            set => SetProperty(ref _schemePickerVisible, value);
        }
        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            get => _schemeButtonCollection;
            set => SetProperty(ref _schemeButtonCollection, value);
        }
        public ObservableCollection<MenuItem> ThemeButtonCollection
        {
            get => _themeButtonCollection;
            set => SetProperty(ref _themeButtonCollection, value);
        }
        public bool SchemeButtonsVisible
        {
            get => _schemeButtonsVisible;
            set => SetProperty(ref _schemeButtonsVisible, value);
        }
        public bool ThemeButtonsVisible
        {
            get => _themeButtonsVisible;
            set => SetProperty(ref _themeButtonsVisible, value);
        }
        public bool SizeSettingVisible
        {
            get => _sizeSettingVisible;
            set => SetProperty(ref _sizeSettingVisible, value);
        }
        public bool OtherSettingVisible
        {
            get => _otherSettingVisible;
            set => SetProperty(ref _otherSettingVisible, value);
        }
        public bool DirectionSettingVisible
        {
            get => _directionSettingVisible;
            set => SetProperty(ref _directionSettingVisible, value);
        }
        public bool AddDelColorButtonsVisible
        {
            get => _addDelColorButtonsVisible;
            set => SetProperty(ref _addDelColorButtonsVisible, value);
        }
        /// <summary>
        /// Besides raising the change, the setter writes the speed into the current effect and
        /// submits it; SetCurrentEffect assigns Speed from the loaded effect, so loading or
        /// switching an effect also reaches SubmitCurrentSetting through here.
        /// </summary>
        public LedRunSpeed Speed
        {
            get => _speed;
            set
            {
                SetProperty(ref _speed, value);
                if (CurrentEffect != null)
                {
                    CurrentEffect.Speed = value;
                    SubmitCurrentSetting();
                }
            }
        }
        public string SpeedMenuLabel
        {
            get => _speedMenuLabel;
            set => SetProperty(ref _speedMenuLabel, value);
        }
        public string SlowMenuLabel
        {
            get => _slowMenuLabel;
            set => SetProperty(ref _slowMenuLabel, value);
        }
        public string MediumMenuLabel
        {
            get => _mediumMenuLabel;
            set => SetProperty(ref _mediumMenuLabel, value);
        }
        public string FastMenuLabel
        {
            get => _fastMenuLabel;
            set => SetProperty(ref _fastMenuLabel, value);
        }
        public string SizeMenuLabel
        {
            get => _sizeMenuLabel;
            set => SetProperty(ref _sizeMenuLabel, value);
        }
        public string SmallMenuLabel
        {
            get => _smallMenuLabel;
            set => SetProperty(ref _smallMenuLabel, value);
        }
        public string BigMenuLabel
        {
            get => _bigMenuLabel;
            set => SetProperty(ref _bigMenuLabel, value);
        }
        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            get => _addDelColorButtonCollection;
            set => SetProperty(ref _addDelColorButtonCollection, value);
        }
        /// <summary>
        /// The element of the cloned EffectList at _currentEffectIndex. Members such as Speed and
        /// Themes are assigned through this property, so the element is a reference type and those
        /// edits land in the list item itself.
        /// </summary>
        public AnimationLightingInfo CurrentEffect => CurrentEffectDataSet.EffectList[_currentEffectIndex];
        public string EffectMenuLabel
        {
            get => _effectMenuLabel;
            set => SetProperty(ref _effectMenuLabel, value);
        }
        public MenuItem EffectComboBox
        {
            get => _effectComboBox;
            set => SetProperty(ref _effectComboBox, value);
        }
        public string EffectDescription
        {
            get => _effectDescription;
            set => SetProperty(ref _effectDescription, value);
        }
        public string PreviewMenuLabel
        {
            get => _previewMenuLabel;
            set => SetProperty(ref _previewMenuLabel, value);
        }
        public ImageSource PreviewImgSource
        {
            get => _previewImgSource;
            set => SetProperty(ref _previewImgSource, value);
        }
        /// <summary>
        /// When Effect is zero or more, the zone's picker state is restored, the panel is rebuilt
        /// for that entry and the combo box is moved to it. Example: Effect = 1 selects Breathing,
        /// the second combo item, and EffectChange's own submit is suppressed by the flag. When
        /// Effect is negative, only ZoneIndex is stored and nothing is selected, so CurrentEffect
        /// stays unusable.
        /// </summary>
        public void SetAnimationData(MouseAnimationModeData data, int zoneIndex = 0)
        {
            this.CurrentEffectDataSet = data.Clone() as MouseAnimationModeData; ;
            _currentEffectIndex = CurrentEffectDataSet.Effect;
            if (CurrentEffectDataSet.Effect >= 0)
            {
                _effectComboInit = true;
                // ZoneIndex is assigned first, so the picker state is restored for the zone being
                // loaded.
                this.ZoneIndex = zoneIndex;
                // Must run before SetCurrentEffect, whose ShowRGBTextBox reads the VisibilityBasic
                // value restored here.
                ResumeVisibilityBasicValue();
                SetCurrentEffect(_currentEffectIndex);
                (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = _currentEffectIndex;
                _effectComboInit = false;
            }
            // Stored again outside the branch, so a data set with no selected effect still records
            // its zone.
            this.ZoneIndex = zoneIndex;
        }
        /// <summary>
        /// Forgets every zone's Basic/Advanced choice; the next ResumeVisibilityBasicValue for a
        /// zone seeds it again from the current VisibilityBasic.
        /// </summary>
        public void RestoreToDefault()
        {
            this.BasicAdvStatusTable = new Dictionary<int, Visibility>();

        }

        /// <summary>
        /// The item order fixes the mapping from MenuSelectedIndex to effect: 0 color cycle, 1
        /// breathing, 2 blinking. EffectChange stores that index as _currentEffectIndex to index
        /// EffectList, and SetCurrentEffect casts it to MouseLightingEffect, so both rely on this
        /// order.
        /// </summary>
        private MenuItem GetEffectComboBox()
        {
            return new ComboBoxMenuItem()
            {
                AutomationPropertyName = Properties.Resources.Text_Animation + Properties.Resources.Text_Mode,
                MenuStyle = Application.Current.Resources[@"ComboBoxStyle2"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle2"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem(){ MenuName = Properties.Resources.Text_ColorCycle, MenuData = MouseLightingEffect.ColorLoop.ToString(),AutomationPropertyName = Properties.Resources.Text_ColorCycle },
                    new MenuItem(){ MenuName = Properties.Resources.Text_Breathing, MenuData = MouseLightingEffect.Breathing.ToString(),AutomationPropertyName = Properties.Resources.Text_Breathing },
                    new MenuItem(){ MenuName = Properties.Resources.Text_Blinking, MenuData = MouseLightingEffect.Blinking.ToString(),AutomationPropertyName = Properties.Resources.Text_Blinking },
                }
            };
        }

        /// <summary>
        /// UpdateSchemeChecked indexes this collection with (int)CurrentEffect.Scheme, so each
        /// button's position has to equal the KbColorScheme value in its MenuData. A fresh Guid
        /// group name keeps the two buttons exclusive of each other and apart from every other
        /// group.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            string guId = Guid.NewGuid().ToString();
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources[@"ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = guId,
                },
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources[@"ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = guId
                }
            };
        }

        /// <summary>
        /// Positions 0 to 3 are the buttons UpdateThemeChecked checks for the rainbow preset,
        /// Volcano, Jungle and Ocean, and SetCurrentEffect hides position 0 unless the effect is
        /// color cycle. Spectrum starts checked until UpdateThemeChecked resets the flags from the
        /// loaded effect.
        /// </summary>
        private ObservableCollection<MenuItem> GetThemeButtonCollection()
        {
            string guId = Guid.NewGuid().ToString();
            return new ObservableCollection<MenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Spectrum,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.SHOW_MODE_PRESET_RAINBOW.ToString(),
                    MenuStyle = Application.Current.Resources[@"ThemeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuVisibility = true,
                    MenuGroupName = guId,
                    AutomationPropertyName =Properties.Resources.Text_Spectrum + Properties.Resources.Text_Color
                },
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Volcano,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources[@"ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = guId,
                    AutomationPropertyName = Properties.Resources.Text_Volcano + Properties.Resources.Text_Color
                },
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Jungle,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources[@"ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = guId,
                    AutomationPropertyName = Properties.Resources.Text_Jungle + Properties.Resources.Text_Color
                },
                new KBLightingMenuItem(){
                    MenuName = Properties.Resources.Text_Ocean,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources[@"ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = guId,
                    AutomationPropertyName = Properties.Resources.Text_Ocean + Properties.Resources.Text_Color
                }
            };
        }

        /// <summary>
        /// Slot 1 starts visible and slots 2 to 4 hidden, all disabled, until
        /// UpdateSelectedEditColor sets them from the effect's color count. MenuData holds the
        /// one-based slot number that the handlers turn into a zero-based index.
        /// </summary>
        private ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            // All four slot buttons share one group name of their own, so checking one slot
            // unchecks the others.
            string guId = Guid.NewGuid().ToString();
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingAniMenuItem(){
                    MenuName = "1",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "1",
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuGroupName = guId,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem(){
                    MenuName = "2",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "2",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = guId,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem(){
                    MenuName = "3",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "3",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = guId,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem(){
                    MenuName = "4",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "4",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = guId,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                }
            };
        }

        /// <summary>
        /// Basic starts checked and Advanced unchecked in the shared BasicAdvGName group;
        /// ResumeVisibilityBasicValue later sets both from VisibilityBasic.
        /// </summary>
        private IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = BasicAdvGName
            };
        }

        private IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = BasicAdvGName
            };
        }

        /// <summary>
        /// Builds one swatch for each entry of ColorPickerConsts.ColorList; MenuData keeps the
        /// color string that ColorButtonClick converts back into a brush, and all swatches share
        /// one fixed group name.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> coll = new ObservableCollection<IMenuItem>();
            foreach (string item in ColorPickerConsts.ColorList)
            {
                coll.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(item),
                    MenuCommand = ColorClick,
                    MenuData = item,
                    MenuStyle = Application.Current.Resources[@"BorderColorButtonStyle"] as Style,
                    MenuGroupName = "PhotonAnimationColorSellGroupNAme",
                    AutomationPropertyName = item + Properties.Resources.Text_Color
                });
            }
            return coll;
        }
        /// <summary>
        /// Applies an RGB value typed into the text boxes to the selected slot: it changes the slot
        /// brush's color in place, moves the picker to it, stores the brush's string form in
        /// ColorArray at the selected index and submits. It needs a selected slot; SetCurrentEffect
        /// selects slot 0, so after a load the index is valid as long as ColorArray has at least
        /// one color.
        /// </summary>
        private void OnRGBColorInput(Color color)
        {
            _isTextInput = true;
            selectedZoneItem.MenuBackgroundBrush.Color = color;
            UpdateColorPickerValue(selectedZoneItem.MenuBackgroundBrush.ToString());
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
            _isTextInput = false;
        }
        /// <summary>
        /// After the base handler switches picker mode, the RGB boxes are shown exactly when the
        /// Basic picker is not visible; this path does not look at the scheme the way
        /// ShowRGBTextBox does.
        /// </summary>
        protected override void ColorPickerSelChanged(ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
            ColorInputVM.IsRGBTextBoxVisible = VisibilityBasic != Visibility.Visible;
        }

        /// <summary>
        /// Resets every panel flag to the animation defaults and then refines them from the current
        /// effect: theme buttons appear only for the Themes scheme, Spectrum only for color cycle,
        /// and the RGB boxes only for Custom while the Basic picker is hidden. It selects color
        /// slot 0 and then sets Speed, whose setter submits. CurrentEffect is read from
        /// _currentEffectIndex, so callers set that field to index first.
        /// </summary>
        protected virtual void SetCurrentEffect(int index)
        {
            SchemePickerVisible = true;
            SchemeButtonsVisible = true;
            ThemeButtonsVisible = false;
            OtherSettingVisible = true;
            SizeSettingVisible = false;
            DirectionSettingVisible = false;
            AddDelColorButtonsVisible = true;
            if (CurrentEffect.Scheme == KbColorScheme.Themes)
            {
                ThemeButtonsVisible = true;
            }
            // Reads the combo position as an effect value; example: index 0 (color cycle) keeps
            // Spectrum visible, while index 2 (blinking) hides it.
            MouseLightingEffect effect = (MouseLightingEffect)index;
            ThemeButtonCollection[0].MenuVisibility = effect == MouseLightingEffect.ColorLoop;
            UpdateSchemeChecked();
            UpdateThemeChecked();
            UpdateSelectedEditColor(0);
            Speed = CurrentEffect.Speed;
            ShowRGBTextBox(CurrentEffect.Scheme);
        }

        /// <summary>
        /// Clears both scheme buttons, then checks the one at the scheme's integer value; that
        /// value has to be 0 or 1 to match the two buttons.
        /// </summary>
        private void UpdateSchemeChecked()
        {
            foreach (MenuItem item in SchemeButtonCollection)
            {
                item.MenuChecked = false;
            }
            SchemeButtonCollection[(int)CurrentEffect.Scheme].MenuChecked = true;
        }

        /// <summary>
        /// Clears all four theme buttons, then checks the one matching the effect's theme.
        /// </summary>
        private void UpdateThemeChecked()
        {
            foreach (MenuItem item in ThemeButtonCollection)
            {
                item.MenuChecked = false;
            }
            switch (CurrentEffect.Themes)
            {
                case KbThemes.SHOW_MODE_PRESET_RAINBOW:
                    ThemeButtonCollection[0].MenuChecked = true;
                    break;
                case KbThemes.Volcano:
                    ThemeButtonCollection[1].MenuChecked = true;
                    break;
                case KbThemes.Jungle:
                    ThemeButtonCollection[2].MenuChecked = true;
                    break;
                case KbThemes.Ocean:
                    ThemeButtonCollection[3].MenuChecked = true;
                    break;
                // Any other theme is replaced by Volcano in the effect itself without submitting,
                // so the change reaches the callback only with the next submit.
                default:
                    CurrentEffect.Themes = KbThemes.Volcano;
                    ThemeButtonCollection[1].MenuChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Command entry for the theme buttons: MenuData holds a KbThemes name, which Enum.Parse
        /// turns back into the value (it throws on an unknown name) before it is stored and
        /// submitted.
        /// </summary>
        protected void ThemesButtonClick(string themeString)
        {
            KbThemes theme = (KbThemes)Enum.Parse(typeof(KbThemes), themeString);
            ThemesButtonClick(theme);
        }

        protected void ThemesButtonClick(KbThemes obj)
        {
            CurrentEffect.Themes = obj;
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Command entry for the scheme buttons; after the scheme is stored it also refreshes RGB
        /// box visibility, which the KbColorScheme overload does not do on its own.
        /// </summary>
        protected void SchemeButtonClick(string schemeString)
        {
            KbColorScheme scheme = (KbColorScheme)Enum.Parse(typeof(KbColorScheme), schemeString);
            SchemeButtonClick(scheme);
            ShowRGBTextBox(scheme);
        }

        /// <summary>
        /// Theme buttons are shown only for the Themes scheme; the scheme is then stored and
        /// submitted.
        /// </summary>
        protected void SchemeButtonClick(KbColorScheme obj)
        {
            ThemeButtonsVisible = obj == KbColorScheme.Themes;
            CurrentEffect.Scheme = obj;
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Runs on a combo selection change: it switches the edited entry to the new index and
        /// rebuilds the panel. During SetAnimationData the flag makes it return before its own
        /// submit, but SetCurrentEffect's Speed assignment has already submitted by then.
        /// </summary>
        protected virtual void EffectChange(ComboBoxMenuItem obj)
        {
            _currentEffectIndex = obj.MenuSelectedIndex;
            SetCurrentEffect(obj.MenuSelectedIndex);
            if (_effectComboInit)
            {
                return;
            }
            SubmitCurrentSetting();
        }


        /// <summary>
        /// Slot buttons carry one-based numbers; example: "3" becomes index 2 and selects the third
        /// color. int.Parse throws on text that is not a number.
        /// </summary>
        protected void OnAniAddDeleteBtnChecked(string obj)
        {
            int index = int.Parse(obj.ToString());
            index -= 1;
            ColorPickerEditColorChange(PhaseButtonAction.Select, index);
        }
        /// <summary>
        /// Uses the same conversion as selection; example: deleting slot "2" removes ColorArray[1],
        /// and the new last color is selected.
        /// </summary>
        protected void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            index -= 1;
            ColorPickerEditColorChange(PhaseButtonAction.Delete, index);

        }
        /// <summary>
        /// Add takes no index, because the new color is always appended to the end.
        /// </summary>
        protected void OnAniAddColorClick(string obj)
        {
            ColorPickerEditColorChange(PhaseButtonAction.Add);
        }

        /// <summary>
        /// Select only moves the selection to the slot at index. Add appends a fixed default color
        /// and Delete removes ColorArray[index]; both then select the last color and submit.
        /// Example: with three colors, deleting slot 1 removes index 0, leaves two colors and
        /// selects index 1, and UpdateSelectedEditColor then hides slots 3 and 4.
        /// </summary>
        protected void ColorPickerEditColorChange(PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case PhaseButtonAction.Select:
                    {
                        UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[index], index);
                        break;
                    }
                case PhaseButtonAction.Add:
                    {
                        CurrentEffect.ColorArray.Add("#FF0000");
                        UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                        SubmitCurrentSetting();
                        break;
                    }
                case PhaseButtonAction.Delete:
                    {
                        // RemoveAt throws for an index outside ColorArray, so index has to come
                        // from a visible slot.
                        CurrentEffect.ColorArray.RemoveAt(index);
                        UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                        SubmitCurrentSetting();
                        break;
                    }
            }
        }
        /// <summary>
        /// After the base handler runs, HueThumbColor becomes the selected slot's brush, its string
        /// form is stored at the selected ColorArray index and the change is submitted.
        /// </summary>
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
            // Skipped while typed RGB input is being applied, so the text boxes are not
            // overwritten under the user.
            if(!_isTextInput)
            ColorInputVM.UpdateRGBTextBox(selectedZoneItem.MenuBackgroundBrush);
        }
        /// <summary>
        /// Mirrors OnBrightValueChanged for the hue slider: the same write to the selected slot,
        /// the same submit and the same guarded RGB box refresh.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
            if (!_isTextInput)
                ColorInputVM.UpdateRGBTextBox(selectedZoneItem.MenuBackgroundBrush);
        }

        /// <summary>
        /// Records the effect index and writes CurrentEffect back into its own slot, which holds
        /// that same object already. It then sends a new MouseAnimationModeData whose EffectList is
        /// a new list holding the same AnimationLightingInfo objects, so a receiver that keeps them
        /// will see later edits made here.
        /// </summary>
        protected void SubmitCurrentSetting()
        {
            CurrentEffectDataSet.Effect = _currentEffectIndex;
            CurrentEffectDataSet.EffectList[_currentEffectIndex] = CurrentEffect;
            MouseAnimationModeData changedData = new MouseAnimationModeData()
            {
                Effect = CurrentEffectDataSet.Effect,
                EffectList = new List<AnimationLightingInfo>(CurrentEffectDataSet.EffectList)
            };
            // With no subscriber the change stays only in CurrentEffectDataSet.
            if (AnimationChangeEventHandler != null)
            {
                AnimationChangeEventHandler(changedData);
            }
        }

        /// <summary>
        /// Swatch click: the swatch's color string becomes the selected slot's new brush, the
        /// picker is moved to it and its string form is stored at the selected index before
        /// submitting. Unlike the slider handlers, this path does not refresh the RGB text boxes.
        /// </summary>
        protected void ColorButtonClick(string obj)
        {
            SolidColorBrush newBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            selectedZoneItem.MenuBackgroundBrush = newBrush;
            UpdateColorPickerValue(newBrush.ToString());
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Syncs the four slot buttons with ColorArray. Slots below the color count are shown with
        /// their color, the slot right after the last color is hidden but stays enabled, and later
        /// slots are hidden and disabled. Example: two colors with selectedIdx 1 show slots 1 and
        /// 2, hide slots 3 and 4, and select slot 2. A selectedIdx with no matching slot checks
        /// nothing and leaves the previous selection in place.
        /// </summary>
        protected void UpdateSelectedEditColor(int selectedIdx)
        {
            for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
            {
                KBLightingAniMenuItem item = (KBLightingAniMenuItem)AddDelColorButtonCollection[i];
                item.MenuEnabled = true;
                item.MenuVisibility = true;
                if (i < CurrentEffect.ColorArray.Count)
                {
                    // Only the first four colors get a slot, because the loop runs over the slot
                    // buttons and not over ColorArray.
                    item.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CurrentEffect.ColorArray[i]);
                }
                else if (i == CurrentEffect.ColorArray.Count)
                {
                    item.MenuVisibility = false;
                }
                else
                {
                    item.MenuVisibility = false;
                    item.MenuEnabled = false;
                }
                if (i == selectedIdx)
                {
                    item.MenuChecked = true;
                    UpdateDeleteBtnVisibility(item, i);
                }
            }
        }
        /// <summary>
        /// The first visit to a ZoneIndex stores the current VisibilityBasic for it. The stored
        /// value is then applied, and the two picker buttons are set so that Basic is checked
        /// exactly when VisibilityBasic is Visible.
        /// </summary>
        protected void ResumeVisibilityBasicValue()
        {
            if (!BasicAdvStatusTable.ContainsKey(ZoneIndex))
            {
                BasicAdvStatusTable.Add(ZoneIndex, VisibilityBasic);
            }
            VisibilityBasic = BasicAdvStatusTable[ZoneIndex];
            ColorPickerBasicBtn.MenuChecked = VisibilityBasic == Visibility.Visible;
            ColorPickerAdvancedBtn.MenuChecked = VisibilityBasic == Visibility.Visible ? false : true;
        }
        /// <summary>
        /// Makes selectedItem the edited slot and shows the delete button only on it.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            selectedZoneItem = selectedItem;
            selectedZoneItemIndex = index;
            foreach (KBLightingAniMenuItem item in AddDelColorButtonCollection)
            {
                item.MenuDeleteBtnVisibility = false;
                // With a single color left, delete stays hidden, so an effect always keeps at
                // least one color.
                if (item == selectedItem && CurrentEffect.ColorArray.Count > 1)
                {
                    item.MenuDeleteBtnVisibility = true;
                }
                // A custom color cycle needs three or more colors to show delete; example: with 3
                // colors delete is shown, and after one deletion 2 remain and it is hidden, so
                // such an effect keeps at least two colors.
                if (CurrentEffect.Scheme == KbColorScheme.Custom && CurrentEffect.Effect == MouseLightingEffect.ColorLoop && item == selectedItem
                    && CurrentEffect.ColorArray.Count < 3)
                {
                    item.MenuDeleteBtnVisibility = false;
                }
            }
            UpdateColorPickerValue();
        }
        /// <summary>
        /// The RGB boxes are shown only for the Custom scheme while the Basic picker is not
        /// visible; in every other case they are hidden.
        /// </summary>
        private void ShowRGBTextBox(KbColorScheme scheme)
        {
            if ( scheme == KbColorScheme.Custom &&
                VisibilityBasic != Visibility.Visible) 
            {
                ColorInputVM.IsRGBTextBoxVisible = true;
                return;
            }
            ColorInputVM.IsRGBTextBoxVisible = false;
        }
    }
}
