/*
 * Edits the animated lighting settings of one mouse zone and reports every change through a
 * callback. SetAnimationData stores a clone of the incoming MouseAnimationModeData, and
 * CurrentEffect is the entry of that clone's EffectList picked by _currentEffectIndex. Handlers
 * bound to the effect combo box, scheme and theme buttons, four color slots, palette, hue and
 * brightness sliders, RGB input and Speed change CurrentEffect in place and then call
 * SubmitCurrentSetting. SubmitCurrentSetting sends a fresh MouseAnimationModeData to
 * AnimationChangeEventHandler. Selecting a color slot sets selectedZoneItem and
 * selectedZoneItemIndex, which decide which ColorArray entry the color editors overwrite. The
 * basic or advanced picker choice is remembered per ZoneIndex.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    /// <summary>
    /// SetAnimationData must run before any member reads CurrentEffect, because until then
    /// CurrentEffectDataSet is null and _currentEffectIndex is -1.
    /// </summary>
    public class AnimationModeViewModel : KBLightingBaseViewModel
    {
        /// <summary>
        /// Signature of the change callback, which receives the new MouseAnimationModeData built on
        /// each submit.
        /// </summary>
        public delegate void AnimationChangeEvent(MouseAnimationModeData data);

        /// <summary>
        /// Index of the effect being edited. It is used both as the EffectList position and as the
        /// combo box position, and is -1 until data is loaded.
        /// </summary>
        private int _currentEffectIndex = -1;
        /// <summary>
        /// Position in ColorArray that the color editors write to. UpdateDeleteBtnVisibility sets
        /// it, and it stays -1 until a slot is selected.
        /// </summary>
        private int selectedZoneItemIndex = -1;

        private IMenuItem _effectComboBox;
        private string _effectDescription;
        private ImageSource _previewImgSource;
        /// <summary>
        /// Holds the object returned by data.Clone(), and all edits in this class go to it.
        /// </summary>
        private MouseAnimationModeData CurrentEffectDataSet;

        private string _effectMenuLabel;
        private string _previewMenuLabel;
        private bool _visibility;

        /// <summary>
        /// One group name shared by the basic and advanced picker buttons, unique to this instance.
        /// </summary>
        private string BasicAdvGName = System.Guid.NewGuid().ToString();
        private ObservableCollection<IMenuItem> _schemeButtonCollection;
        private ObservableCollection<IMenuItem> _themeButtonCollection;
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
        /// True only while SetAnimationData moves the combo box, so that EffectChange then
        /// refreshes the view without making its own final submit.
        /// </summary>
        private bool _effectComboInit;
        private bool _addDelColorButtonsVisible;
        /// <summary>
        /// True only during OnRGBColorInput. The hue and brightness handlers then leave the RGB
        /// text boxes alone, so typed values are not rewritten under the user.
        /// </summary>
        private bool _isTextInput;

        /// <summary>
        /// Remembers, per ZoneIndex, the VisibilityBasic value of the picker.
        /// ResumeVisibilityBasicValue fills and reads it.
        /// </summary>
        private Dictionary<int, System.Windows.Visibility> BasicAdvStatusTable = new Dictionary<int, System.Windows.Visibility>();
        /// <summary>
        /// Key into BasicAdvStatusTable, and SetAnimationData sets it.
        /// </summary>
        public int ZoneIndex = -1;

        /// <summary>
        /// Each command property below creates its command on first read and then returns the same
        /// instance, so the menu items built in the constructor share it with any later binding.
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private DelegateCommand<string> _schemeButtonClickCommand;
        private DelegateCommand<string> _themesMenuClickCommand;
        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        private DelegateCommand<string> _aniAddColorClickCommand;
        private DelegateCommand<string> _aniDeleteColorClickCommand;
        private DelegateCommand<string> _colorPickerClickCommand;
        private DelegateCommand<string> _ColorButtonClickCommand;
        private DelegateCommand<string> _advBasicModeChange;
        private ColorInputControlViewModel _colorInputVM;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get { return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange)); }
        }
        public DelegateCommand<string> SchemeButtonClickCommand
        {
            get { return _schemeButtonClickCommand ?? (_schemeButtonClickCommand = new DelegateCommand<string>(SchemeButtonClick)); }
        }

        public DelegateCommand<string> ThemesMenuClickCommand
        {
            get { return _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick)); }
        }

        public DelegateCommand<string> AniAddDeleteColorCheckedCommand
        {
            get { return _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked)); }
        }

        public DelegateCommand<string> AniAddColorClickCommand
        {
            get { return _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick)); }
        }

        public DelegateCommand<string> AniDeleteColorClickCommand
        {
            get { return _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick)); }
        }

        public DelegateCommand<string> ColorPickerClickCommand
        {
            get { return _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerSelChanged)); }
        }

        public DelegateCommand<string> ColorClick
        {
            get { return _ColorButtonClickCommand ?? (_ColorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick)); }
        }

        /// <summary>
        /// Shared by the basic and advanced buttons and bound to the ColorPickerSelChanged overload
        /// that takes a string. The buttons' MenuData holds the ColorPicker name.
        /// </summary>
        private DelegateCommand<string> AdvBasicModeChange
        {
            get { return _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged)); }
        }

        /// <summary>
        /// Multicast delegate field. The constructor adds its callback, and SubmitCurrentSetting
        /// skips the call while the field is null.
        /// </summary>
        public AnimationChangeEvent AnimationChangeEventHandler;

        public bool ViewVisibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
        }

        public ColorInputControlViewModel ColorInputVM
        {
            get { return _colorInputVM; }
            set { SetProperty(ref _colorInputVM, value); }
        }

        public bool SchemePickerVisible
        {
            set { SetProperty(ref _schemePickerVisible, value); }
            get { return _schemePickerVisible; }
        }

        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            set { SetProperty(ref _schemeButtonCollection, value); }
            get { return _schemeButtonCollection; }
        }

        public ObservableCollection<IMenuItem> ThemeButtonCollection
        {
            set { SetProperty(ref _themeButtonCollection, value); }
            get { return _themeButtonCollection; }
        }

        public bool SchemeButtonsVisible
        {
            set { SetProperty(ref _schemeButtonsVisible, value); }
            get { return _schemeButtonsVisible; }
        }

        public bool ThemeButtonsVisible
        {
            set { SetProperty(ref _themeButtonsVisible, value); }
            get { return _themeButtonsVisible; }
        }

        public bool SizeSettingVisible
        {
            set { SetProperty(ref _sizeSettingVisible, value); }
            get { return _sizeSettingVisible; }
        }

        public bool OtherSettingVisible
        {
            set { SetProperty(ref _otherSettingVisible, value); }
            get { return _otherSettingVisible; }
        }

        public bool DirectionSettingVisible
        {
            set { SetProperty(ref _directionSettingVisible, value); }
            get { return _directionSettingVisible; }
        }

        public bool AddDelColorButtonsVisible
        {
            set { SetProperty(ref _addDelColorButtonsVisible, value); }
            get { return _addDelColorButtonsVisible; }
        }

        public LedRunSpeed Speed
        {
            // The setter writes the value into CurrentEffect and submits even when the value has
            // not changed. Any assignment, including the one in SetCurrentEffect, therefore raises
            // the change callback.
            set
            {
                SetProperty(ref _speed, value);
                if (CurrentEffect != null)
                {
                    CurrentEffect.Speed = value;
                    SubmitCurrentSetting();
                }
            }
            get { return _speed; }
        }

        public string SpeedMenuLabel
        {
            set { SetProperty(ref _speedMenuLabel, value); }
            get { return _speedMenuLabel; }
        }

        public string SlowMenuLabel
        {
            set { SetProperty(ref _slowMenuLabel, value); }
            get { return _slowMenuLabel; }
        }

        public string MediumMenuLabel
        {
            set { SetProperty(ref _mediumMenuLabel, value); }
            get { return _mediumMenuLabel; }
        }

        public string FastMenuLabel
        {
            set { SetProperty(ref _fastMenuLabel, value); }
            get { return _fastMenuLabel; }
        }

        public string SizeMenuLabel
        {
            set { SetProperty(ref _sizeMenuLabel, value); }
            get { return _sizeMenuLabel; }
        }

        public string SmallMenuLabel
        {
            set { SetProperty(ref _smallMenuLabel, value); }
            get { return _smallMenuLabel; }
        }

        public string BigMenuLabel
        {
            set { SetProperty(ref _bigMenuLabel, value); }
            get { return _bigMenuLabel; }
        }

        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            set { SetProperty(ref _addDelColorButtonCollection, value); }
            get { return _addDelColorButtonCollection; }
        }

        public AnimationLightingInfo CurrentEffect
        {
            // Reads the list entry each time, so every handler edits the stored effect object
            // directly. An index outside EffectList makes the list indexer throw.
            get { return CurrentEffectDataSet.EffectList[_currentEffectIndex]; }
        }

        public string EffectMenuLabel
        {
            set { SetProperty(ref _effectMenuLabel, value); }
            get { return _effectMenuLabel; }
        }

        public IMenuItem EffectComboBox
        {
            set { SetProperty(ref _effectComboBox, value); }
            get { return _effectComboBox; }
        }

        public string EffectDescription
        {
            set { SetProperty(ref _effectDescription, value); }
            get { return _effectDescription; }
        }

        public string PreviewMenuLabel
        {
            set { SetProperty(ref _previewMenuLabel, value); }
            get { return _previewMenuLabel; }
        }

        public ImageSource PreviewImgSource
        {
            set { SetProperty(ref _previewImgSource, value); }
            get { return _previewImgSource; }
        }

        /// <summary>
        /// Order matters: the builder methods read the command properties, which create their
        /// commands on demand. ColorInputVM is created last, with OnRGBColorInput as its input
        /// callback.
        /// </summary>
        public AnimationModeViewModel(IAnalyticsService analyticsService, AnimationChangeEvent callback) : base(analyticsService, Orientation.Vertical)
        {
            // Using += on the null field stores the callback. A null callback leaves the field
            // null, and submits then reach no one.
            AnimationChangeEventHandler += callback;
            EffectComboBox = GetEffectComboBox();
            SchemeButtonCollection = GetSchemeButtonCollection();
            ThemeButtonCollection = GetThemeButtonCollection();
            //speed and size
            SpeedMenuLabel = Resources.Text_Speed;
            SlowMenuLabel = Resources.Text_Slow;
            MediumMenuLabel = Resources.Text_Medium;
            FastMenuLabel = Resources.Text_Fast;
            SmallMenuLabel = "";
            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();
            // ResumeVisibilityBasicValue later sets the checked state of these two buttons to
            // match the stored zone state.
            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            ColorButtonCollection = GetColorButtonCollection();

            BorderHeight = 21d;
            BorderWidth = 48d;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            ColorInputVM = new ColorInputControlViewModel(OnRGBColorInput, Orientation.Vertical);
        }

        /// <summary>
        /// Loads data for zoneIndex. If Effect is negative, only the clone and ZoneIndex are stored
        /// and nothing is laid out or submitted. Otherwise the view is rebuilt for that effect, and
        /// SetCurrentEffect's Speed assignment submits once.
        /// </summary>
        public void SetAnimationData(MouseAnimationModeData data, int zoneIndex = 0)
        {
            // Later edits go into this clone, and submits read from it.
            CurrentEffectDataSet = data.Clone() as MouseAnimationModeData;
            _currentEffectIndex = CurrentEffectDataSet.Effect;
            if (CurrentEffectDataSet.Effect >= 0)
            {
                _effectComboInit = true;
                // ZoneIndex is assigned first, so the lookup uses the zone being loaded.
                ZoneIndex = zoneIndex;
                // Restores the picker mode for this zone before SetCurrentEffect, because
                // ShowRGBTextBox in SetCurrentEffect reads VisibilityBasic.
                ResumeVisibilityBasicValue();
                SetCurrentEffect(_currentEffectIndex);
                (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = _currentEffectIndex;
                _effectComboInit = false;
            }

            // Set again outside the branch, so ZoneIndex follows zoneIndex even when no effect is
            // loaded.
            ZoneIndex = zoneIndex;
        }

        /// <summary>
        /// Item order must match the MouseLightingEffect values and the EffectList order. The
        /// selected position becomes _currentEffectIndex, is cast to MouseLightingEffect in
        /// SetCurrentEffect, and indexes EffectList. MenuData holds the enum name.
        /// </summary>
        private IMenuItem GetEffectComboBox()
        {
            return new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
                    {
                        MenuName = Resources.Text_ColorCycle,
                        MenuData = MouseLightingEffect.ColorLoop.ToString()
                    },
                    new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
                    {
                        MenuName = Resources.Text_Breathing,
                        MenuData = MouseLightingEffect.Breathing.ToString()
                    },
                    new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
                    {
                        MenuName = Resources.Text_Blinking,
                        MenuData = MouseLightingEffect.Blinking.ToString()
                    }
                }
            };
        }

        /// <summary>
        /// Button order must follow the numeric KbColorScheme values, since UpdateSchemeChecked
        /// checks SchemeButtonCollection[(int)Scheme]. MenuData carries the enum name that
        /// SchemeButtonClick parses back.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            // A fresh GUID gives this collection a group name that no other button group shares.
            string schemeButtonGroupName = System.Guid.NewGuid().ToString();
            return new ObservableCollection<IMenuItem>
            {
                //BG_THEME
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = schemeButtonGroupName
                },
                //CUSTOM
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = schemeButtonGroupName
                },
            };
        }

        /// <summary>
        /// Positions 0 to 3 are fixed by the switch in UpdateThemeChecked and by SetCurrentEffect,
        /// which shows item 0 (Spectrum) only for ColorLoop. Spectrum starts checked.
        /// </summary>
        private ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            string themeButtonGroupName = System.Guid.NewGuid().ToString();
            return new ObservableCollection<IMenuItem>
            {
                //SPECTRUM
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Spectrum,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.SHOW_MODE_PRESET_RAINBOW.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuVisibility = true,
                    MenuGroupName = themeButtonGroupName
                },
                //VOLCANO
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Volcano,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = themeButtonGroupName
                },
                //JUNGLE
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Jungle,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = themeButtonGroupName
                },
                //OCEAN
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Ocean,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = themeButtonGroupName
                }
            };
        }
        
        /// <summary>
        /// Four slots, so at most four colors can be shown. MenuData is the 1-based slot number,
        /// which the handlers turn into a ColorArray index. Only slot 1 starts visible, and all
        /// slots start disabled until UpdateSelectedEditColor lays them out.
        /// </summary>
        private ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            string addDeleteButtonGroupName = System.Guid.NewGuid().ToString();
            return new ObservableCollection<IMenuItem>
            {
                //1
                new KBLightingAniMenuItem
                {
                    MenuName = "1",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "1",
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuGroupName = addDeleteButtonGroupName,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                //2
                new KBLightingAniMenuItem
                {
                    MenuName = "2",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "2",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = addDeleteButtonGroupName,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                //3
                new KBLightingAniMenuItem
                {
                    MenuName = "3",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "3",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = addDeleteButtonGroupName,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                //4
                new KBLightingAniMenuItem
                {
                    MenuName = "4",
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "4",
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = addDeleteButtonGroupName,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                }

            };
        }

        /// <summary>
        /// Starts checked. ResumeVisibilityBasicValue later sets it from the zone's stored state.
        /// </summary>
        private IMenuItem GetColorPickerBasicBtn()
        {
            return new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = BasicAdvGName
            };
        }

        /// <summary>
        /// Starts unchecked. ResumeVisibilityBasicValue later sets it as the opposite of the basic
        /// button.
        /// </summary>
        private IMenuItem GetColorPickerAdvBtn()
        {
            return new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = BasicAdvGName
            };
        }
        
        /// <summary>
        /// Builds one palette button per ColorPickerConsts.ColorList entry, in list order. MenuData
        /// keeps the raw string, which ColorButtonClick converts again.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> colorButtonCollection = new ObservableCollection<IMenuItem>();
            string colorButtonGroupName = System.Guid.NewGuid().ToString();
            foreach (string colorString in ColorPickerConsts.ColorList)
            {
                colorButtonCollection.Add(new ColorPickerMenuItem
                {
                    MenuColor = KBAdvColorConverter.conv.ConvertFromString(colorString) as SolidColorBrush,
                    MenuCommand = ColorClick,
                    MenuData = colorString,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = colorButtonGroupName
                });
            }
            return colorButtonCollection;
        }

        /// <summary>
        /// Applies a typed RGB color to the selected slot. The slot brush, the picker position and
        /// the ColorArray entry are updated in that order, and then the data is submitted. A slot
        /// must be selected, because selectedZoneItemIndex indexes ColorArray.
        /// </summary>
        private void OnRGBColorInput(Color color)
        {
            _isTextInput = true;
            selectedZoneItem.MenuBackgroundBrush.Color = color;
            UpdateColorPickerValue(selectedZoneItem.MenuBackgroundBrush.ToString());
            // SolidColorBrush.ToString gives the #AARRGGBB form, so edited entries are stored in
            // that form.
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
            _isTextInput = false;
        }

        /// <summary>
        /// After the base switches the picker mode, the picker is refreshed. The RGB text boxes are
        /// then shown whenever the basic picker is not Visible, and this path does not look at the
        /// scheme.
        /// </summary>
        protected override void ColorPickerSelChanged(ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
            ColorInputVM.IsRGBTextBoxVisible = (VisibilityBasic != System.Windows.Visibility.Visible);
        }

        /// <summary>
        /// Lays out the view for the effect at index, which must equal _currentEffectIndex because
        /// CurrentEffect reads that field. Visibility flags are reset first and then adjusted,
        /// color slot 0 is selected, and Speed is copied through its submitting setter. Last, the
        /// RGB text boxes are set for the scheme.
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

            // The theme row shows only for the Themes scheme, and SchemeButtonClick keeps the same
            // rule on later clicks.
            if (CurrentEffect.Scheme == KbColorScheme.Themes)
            {
                ThemeButtonsVisible = true;
            }
            MouseLightingEffect cur = (MouseLightingEffect)index;
            // Spectrum shows only for ColorLoop, but UpdateThemeChecked still sets its checked
            // state from Themes.
            ThemeButtonCollection[0].MenuVisibility = cur == MouseLightingEffect.ColorLoop; //Spectrum         
            // update all the button status and theme list, editable color list and speed
            UpdateSchemeChecked();
            UpdateThemeChecked();
            // default selection is the first
            UpdateSelectedEditColor(0); 

            Speed = CurrentEffect.Speed;

            ShowRGBTextBox(CurrentEffect.Scheme);
        }

        /// <summary>
        /// Unchecks every scheme button, then checks the one at the scheme's numeric value. With
        /// two buttons, a value other than 0 or 1 makes the indexer throw.
        /// </summary>
        private void UpdateSchemeChecked()
        {
            foreach (IMenuItem item in SchemeButtonCollection)
            {
                (item as IXVEVO.Omen.Core.UI.Common.Models.MenuItem).MenuChecked = false;
            }
            SchemeButtonCollection[(int)CurrentEffect.Scheme].MenuChecked = true;
        }

        /// <summary>
        /// Checks the button that matches CurrentEffect.Themes. Any other theme is replaced with
        /// Volcano in CurrentEffect and shown that way, and the change goes out with the next
        /// submit, such as the one from the Speed setter in SetCurrentEffect.
        /// </summary>
        private void UpdateThemeChecked()
        {
            foreach (IMenuItem item in ThemeButtonCollection)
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
                default:
                    CurrentEffect.Themes = KbThemes.Volcano;
                    ThemeButtonCollection[1].MenuChecked = true;
                    break;
            }
        }

        /// <summary>
        /// MenuData holds an enum name, so Enum.Parse, reached through KbThemes, turns it back into
        /// a value. A string that is not a KbThemes name would throw.
        /// </summary>
        protected void ThemesButtonClick(string themeString)
        {
            KbThemes theme = (KbThemes)KbThemes.Parse(typeof(KbThemes), themeString);
            CurrentEffect.Themes = theme;
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Shows the theme row only for Themes, stores the scheme and submits, then sets the RGB
        /// text boxes for the new scheme.
        /// </summary>
        protected void SchemeButtonClick(string schemeString)
        {
            KbColorScheme scheme = (KbColorScheme)KbColorScheme.Parse(typeof(KbColorScheme), schemeString);
            ThemeButtonsVisible = (scheme == KbColorScheme.Themes);

            CurrentEffect.Scheme = scheme;
            SubmitCurrentSetting();
            ShowRGBTextBox(scheme);
        }

        /// <summary>
        /// The index is stored before SetCurrentEffect because CurrentEffect reads it. During
        /// SetAnimationData the final submit is skipped, although SetCurrentEffect's Speed
        /// assignment still submits.
        /// </summary>
        protected virtual void EffectChange(ComboBoxMenuItem obj)
        {
            _currentEffectIndex = obj.MenuSelectedIndex;
            SetCurrentEffect(obj.MenuSelectedIndex);
            if (_effectComboInit) return;
            SubmitCurrentSetting();
        }

        protected void OnAniAddDeleteBtnChecked(string obj)
        {
            // Slot numbers in MenuData are 1-based, so clicking slot 2 selects ColorArray index 1.
            int idx = int.Parse(obj.ToString());
            idx--;
            ColorPickerEditColorChange(PhaseButtonAction.Select, idx);
        }

        protected void OnAniDeleteClick(string obj)
        {
            // Uses the same 1-based mapping, so deleting slot 3 removes ColorArray[2].
            int idx = int.Parse(obj.ToString());
            idx--;
            ColorPickerEditColorChange(PhaseButtonAction.Delete, idx);
        }

        /// <summary>
        /// Appends a color at the end; the slot number passed in is not used.
        /// </summary>
        protected void OnAniAddColorClick(string obj)
        {
            ColorPickerEditColorChange(PhaseButtonAction.Add);
        }

        /// <summary>
        /// Add appends red and Delete removes the color at index; both then select the last color
        /// and submit. Select only moves the edit target and does not submit. index is read only by
        /// Delete and Select.
        /// </summary>
        protected void ColorPickerEditColorChange(PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case PhaseButtonAction.Add:
                    // The new color starts as #FF0000. Once it is edited, it is stored in
                    // #AARRGGBB form.
                    CurrentEffect.ColorArray.Add("#FF0000");
                    // always focused the last color item, same case as delete
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    // same as delete, we submit the color array in animation info
                    SubmitCurrentSetting();
                    break;

                case PhaseButtonAction.Delete:
                    // Example: with colors A, B and C, deleting index 1 leaves A and C and then
                    // selects index 1, which is C.
                    CurrentEffect.ColorArray.RemoveAt(index);                    
                    // always focus last one after deletion
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    //we submit the color array in animation info
                    SubmitCurrentSetting();
                    break;

                case PhaseButtonAction.Select:
                    // The slot item and the color share the same index.
                    UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[index], index);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// After the base handles the slider, the selected slot takes HueThumbColor and its string
        /// goes into ColorArray. The data is then submitted, and the RGB text boxes are updated
        /// unless the change came from OnRGBColorInput.
        /// </summary>
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            //once any color is changed, submit the whole animation info
            SubmitCurrentSetting();
            if (!_isTextInput) ColorInputVM.UpdateRGBTextBox(selectedZoneItem.MenuBackgroundBrush);
        }

        /// <summary>
        /// Same steps as OnBrightValueChanged, for the hue slider.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            //once any color is changed, submit the whole animation info
            SubmitCurrentSetting();
            if (!_isTextInput) ColorInputVM.UpdateRGBTextBox(selectedZoneItem.MenuBackgroundBrush);
        }

        /// <summary>
        /// Builds a new MouseAnimationModeData with a new list, so the receiver's list is separate
        /// from CurrentEffectDataSet.EffectList. The AnimationLightingInfo objects in it are the
        /// same ones this class keeps editing.
        /// </summary>
        protected void SubmitCurrentSetting()
        {
            // Records the effect being edited as the selected one in the kept data.
            CurrentEffectDataSet.Effect = _currentEffectIndex;
            CurrentEffectDataSet.EffectList[_currentEffectIndex] = CurrentEffect;
            MouseAnimationModeData data = new MouseAnimationModeData
            {
                Effect = CurrentEffectDataSet.Effect,
                EffectList = new List<AnimationLightingInfo>(CurrentEffectDataSet.EffectList)
            };
            AnimationChangeEventHandler?.Invoke(data);
        }

        /// <summary>
        /// Converts the palette string to a brush and gives it to the selected slot. It then moves
        /// the picker, stores the brush's #AARRGGBB string in ColorArray and submits.
        /// </summary>
        protected void ColorButtonClick(string obj)
        {
            SolidColorBrush color = KBAdvColorConverter.conv.ConvertFromString(obj) as SolidColorBrush;
            selectedZoneItem.MenuBackgroundBrush = color;
            UpdateColorPickerValue(color.ToString());
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            // for same reason every time user selects a color from the zone item, they actually 
            // changed the value of color, we need to submit the animation info to backend
            SubmitCurrentSetting();
        }        

        /// <summary>
        /// Lays out the four slots from ColorArray and checks slot selectedIdx. Example with 2
        /// colors: slots 0 and 1 are visible, enabled and colored, slot 2 stays enabled with
        /// MenuVisibility false, and slot 3 is neither visible nor enabled. With 4 colors, every
        /// slot shows a color. A selectedIdx that matches no slot, such as -1, leaves the edit
        /// target as it was.
        /// </summary>
        protected void UpdateSelectedEditColor(int selectedIdx)
        {
            for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
            {
                var item = (KBLightingAniMenuItem)AddDelColorButtonCollection[i];
                // Every slot is reset to visible and enabled, and the checks below narrow that.
                item.MenuEnabled = true;
                item.MenuVisibility = true;
                if (i < CurrentEffect.ColorArray.Count)
                {
                    item.MenuBackgroundBrush = KBAdvColorConverter.conv.ConvertFromString(CurrentEffect.ColorArray[i]) as SolidColorBrush;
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
                //select selected
                if (i == selectedIdx)
                {
                    // UpdateDeleteBtnVisibility also makes this slot the edit target.
                    item.MenuChecked = true;
                    // need to update the delete button visibility
                    UpdateDeleteBtnVisibility(item, i);
                }
            }
        }

        /// <summary>
        /// Restores the basic or advanced picker for ZoneIndex. The first time a zone is seen, the
        /// current VisibilityBasic is stored as its entry, and an entry is added only when the zone
        /// has none. The two picker buttons are then checked to match.
        /// </summary>
        protected void ResumeVisibilityBasicValue()
        {
            if (!BasicAdvStatusTable.ContainsKey(ZoneIndex))
            {
                BasicAdvStatusTable.Add(ZoneIndex, (System.Windows.Visibility)VisibilityBasic);
            }
            VisibilityBasic = BasicAdvStatusTable[ZoneIndex];
            ColorPickerBasicBtn.MenuChecked = (VisibilityBasic == System.Windows.Visibility.Visible) ? true : false;
            ColorPickerAdvancedBtn.MenuChecked = (VisibilityBasic == System.Windows.Visibility.Visible) ? false : true;
        }

        /// <summary>
        /// Makes selectedItem the edit target and shows the delete button only on it. The button
        /// needs at least two colors, or at least three for a Custom ColorLoop. Example: a Custom
        /// ColorLoop with 2 colors passes the first rule and is hidden again by the second, so that
        /// effect keeps at least two colors.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            selectedZoneItem = selectedItem as SelectedZoneMenuItem;
            selectedZoneItemIndex = index;
            foreach (KBLightingAniMenuItem item in AddDelColorButtonCollection)
            {
                item.MenuDeleteBtnVisibility = false;
                if (item == selectedItem && CurrentEffect.ColorArray.Count > 1)
                {
                    item.MenuDeleteBtnVisibility = true;
                }

                if (CurrentEffect.Scheme == KbColorScheme.Custom && CurrentEffect.Effect == MouseLightingEffect.ColorLoop)
                {
                    if (item == selectedItem && CurrentEffect.ColorArray.Count < 3)
                    {
                        item.MenuDeleteBtnVisibility = false;
                    }
                }
            }
            // Refreshes the picker now that the edit target has changed.
            UpdateColorPickerValue();
        }

        /// <summary>
        /// The RGB text boxes appear only for the Custom scheme while the basic picker is not
        /// Visible.
        /// </summary>
        private void ShowRGBTextBox(KbColorScheme scheme)
        {
            if (scheme == KbColorScheme.Custom && VisibilityBasic != System.Windows.Visibility.Visible)
            {
                ColorInputVM.IsRGBTextBoxVisible = true;
            }
            else
            {
                ColorInputVM.IsRGBTextBoxVisible = false;
            }
        }


    }
}
