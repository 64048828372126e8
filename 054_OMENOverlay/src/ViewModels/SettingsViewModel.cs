/*
 * Backs the overlay settings panel. It loads the saved overlay configuration and builds the menu
 * items the view binds to for the hotkey list, the transparency sliders and the text color picker,
 * and it writes each user change into one shared Config object. Text color has two modes kept in
 * that object: a non-negative TextColorIndex selects an entry of the basic palette, while -1 marks
 * a custom RGB color set through hue and brightness sliders or three RGB text boxes. The sliders
 * and text boxes stay in step by converting between RGB and HSL, and color and transparency
 * changes are passed to the main view model through UpdateConfig. SaveFinalConfigFile pushes the
 * config once more and writes it to disk.
 */
using OMENOverlay.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.Generic;
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prism.Ioc;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Text.RegularExpressions;
using IXVEVO.Omen.Core.UI.Common.Converter;
using OMENOverlay.Models;
using Prism.Events;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using MenuItem = OMENOverlay.Models.MenuItem;

namespace OMENOverlay.ViewModels
{
    public class SettingsViewModel : BindableBase
    {
        private IContainerExtension _container;
        private IRegionManager _regionManager;
        private IEventAggregator _eventAggregator;
        private FileHandler _fh;
        /// <summary>
        /// Holds everything LoadConfig returned; only its first entry becomes _config, the object
        /// that every handler edits and hands to UpdateConfig.
        /// </summary>
        private List<FileHandler.Config> _configs = new List<FileHandler.Config>();
        private FileHandler.Config _config = new FileHandler.Config();
        /// <summary>
        /// Assigned from outside this class; it must be set before any color or transparency
        /// handler runs, since each of them calls UpdateConfig on it.
        /// </summary>
        public MainWindowViewModel _mainVM;

        private IMenuItem _hotkeyComboBox;

        /// <summary>
        /// Hotkey Menu Item Variable
        /// </summary>
        public IMenuItem HotkeyComboBox
        {
            get { return this._hotkeyComboBox; }
            set { SetProperty(ref this._hotkeyComboBox, value);}
        }

        /// <summary>
        /// Background Transparency Variable
        /// </summary>
        private int _backgroundTransparency = 100;
        /// <summary>
        /// Starts at 100 and is overwritten from the loaded config in InitSettings. A slider drag
        /// changes only this property, and DragCompleted or BackgroundTransparencyChange copies the
        /// value into _config.
        /// </summary>
        public int BackgroundTransparency
        {
            get { return this._backgroundTransparency; }
            set
            {
                if (this._backgroundTransparency != value)
                {
                    this.SetProperty(ref this._backgroundTransparency, value);
                }
            }
        }

        /// <summary>
        /// Text Transparency Variable
        /// </summary>
        private int _textTransparency = 100;
        /// <summary>
        /// Handled like BackgroundTransparency: DragCompleted or TextTransparencyChange copies the
        /// value into _config.
        /// </summary>
        public int TextTransparency
        {
            get { return this._textTransparency; }
            set
            {
                if (this._textTransparency != value)
                {
                    this.SetProperty(ref this._textTransparency, value);
                }
            }
        }

        

        /// <summary>
        /// ActiveTextColor property record current text color of overlay text
        /// </summary>
        private SolidColorBrush _activeTextColor;
        public SolidColorBrush ActiveTextColor
        {
            get { return this._activeTextColor; }
            set {
                if (this._activeTextColor != value)
                {
                    SetProperty(ref this._activeTextColor, value);
                }
            }
        }

        /// <summary>
        /// ColorPickerBasicBtn property reference to basic mode radio button
        /// </summary>
        private IMenuItem _colorPickerBasicBtn;
        public IMenuItem ColorPickerBasicBtn
        {
            get { return this._colorPickerBasicBtn; }
            set {
              SetProperty(ref this._colorPickerBasicBtn, value);
            }
        }

        /// <summary>
        /// ColorPickerAdvancedBtn property reference to advanced mode radio button 
        /// </summary>
        private IMenuItem _colorPickerAdvancedBtn;
        public IMenuItem ColorPickerAdvancedBtn
        {
            // Each read copies the radio item's checked state into HPA_AdvColorUsage, so that flag
            // reflects the advanced button only as of the last read of this property.
            get { HPA_AdvColorUsage = _colorPickerAdvancedBtn.MenuChecked; return this._colorPickerAdvancedBtn; }
            set {
                SetProperty(ref this._colorPickerAdvancedBtn, value);
            }
        }

        public static List<string> HotkeyList = new List<string>();

        //CommonColorPickerCtrl
        public enum ColorPicker { Basic, Advanced }
        protected bool HPA_AdvColorUsage = false;
        /// <summary>
        /// Saturation kept between slider moves, because the sliders supply only hue and
        /// brightness; it starts at 1.0 and is recomputed from each resulting color.
        /// </summary>
        protected double _saturationValue = 1.0;

        /// <summary>
        /// VisibilityBasic property control the visibility of Basic mode color pallet  
        /// </summary>
        private Visibility _visibilityBasic;
        public Visibility VisibilityBasic
        {
            get { return this._visibilityBasic; }
            set { SetProperty(ref this._visibilityBasic, value); }
        }

        /// <summary>
        /// HueThumbColor property
        /// </summary>
        private SolidColorBrush _hueThumbColor;
        public SolidColorBrush HueThumbColor
        {
            get { return this._hueThumbColor; }
            set { SetProperty(ref this._hueThumbColor, value); }
        }

        /// <summary>
        /// HueValue property use for slider value for changing color hue
        /// </summary>
        private double _hueValue;
        public double HueValue
        {
            get { return this._hueValue; }
            set { SetProperty(ref this._hueValue, value); }
        }

        /// <summary>
        /// HueValueChanged Delegate command where called after value changed the slider.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _hueValueChanged;
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged
        {
            get { return this._hueValueChanged; }
            set { SetProperty(ref this._hueValueChanged, value); }
        }

        /// <summary>
        /// BrightThumbColor property
        /// </summary>
        private SolidColorBrush _brightThumbColor;
        public SolidColorBrush BrightThumbColor
        {
            get { return this._brightThumbColor; }
            set { SetProperty(ref this._brightThumbColor, value); }
        }

        /// <summary>
        /// BrightValue property use for slider value for changing light value
        /// </summary>
        private double _brightValue;
        public double BrightValue
        {
            get { return this._brightValue; }
            set { SetProperty(ref this._brightValue, value); }
        }

        /// <summary>
        /// BrightValueChanged Delegate command where called after value changed the slider.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _brightValueChanged;
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged
        {
            get { return this._brightValueChanged; }
            set { SetProperty(ref this._brightValueChanged, value); }
        }

        /// <summary>
        /// RGBTextBoxCollection property is 3 items of MenuItem property for displaying Red,Green,Blue color format.
        /// </summary>
        private ObservableCollection<MenuItem> _rgbTextBoxCollection;
        public ObservableCollection<MenuItem> RGBTextBoxCollection
        {
            get { return this._rgbTextBoxCollection; }
            set {SetProperty(ref this._rgbTextBoxCollection, value);}
        }

        /// <summary>
        /// RGBTextBoxCommand property responsible for all events on RGB textbox.
        /// </summary>
        private DelegateCommand<object> _rgbTextBoxCommand;
        public DelegateCommand<object> RGBTextBoxCommand
        {
            get { return _rgbTextBoxCommand ?? (_rgbTextBoxCommand = new DelegateCommand<object>(OnRGBTextBoxEvent)); }
        }

        /// <summary>
        /// True while an RGB text box has keyboard focus; it decides whether text changes count as
        /// typed input and whether slider moves overwrite the boxes.
        /// </summary>
        private bool _isRGBTextboxGotFocus = false;
        /// <summary>
        /// Matches any non-digit character, so IsNumericText is true for digit-only text and also
        /// for an empty string.
        /// </summary>
        private readonly Regex _rgbRegEx = new Regex("[^0-9]");
        /// <summary>
        /// Last accepted text for red, green and blue, indexed by the CommonColorPickerConsts
        /// values; it is compared with the bound text to detect edits and is used to restore
        /// rejected input.
        /// </summary>
        private string[] _rgbValue = { ((byte)0).ToString(), ((byte)0).ToString(), ((byte)0).ToString() };

        /// <summary>
        /// TextColorCollection property is the basic text colors of MenuItem property in a ObservableCollection.
        /// </summary>
        private ObservableCollection<MenuItem> _textColorCollection = new ObservableCollection<MenuItem>();
        public ObservableCollection<MenuItem> TextColorCollection
        {
            get { return this._textColorCollection; }
            set {SetProperty(ref this._textColorCollection, value); }
        }

        /// <summary>
        /// ComboBoxSelectedChangeCommand responsible for user action of selection hotkey combobox.
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get { return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(HoitkeyChange)); }
        }

        /// <summary>
        /// TextBasicColorCommand responsible for user action of basic mode text color.
        /// </summary>
        private DelegateCommand<MenuItem> _textBasicColorCommand;
        public DelegateCommand<MenuItem> TextBasicColorCommand
        {
            get { return _textBasicColorCommand ?? (_textBasicColorCommand = new DelegateCommand<MenuItem>(TextBasicColorChange)); }
        }


        private DelegateCommand _autoHideCommand;
        public DelegateCommand AutoHideCommand
        {
            get { return _autoHideCommand ?? (_autoHideCommand = new DelegateCommand(AutoHideChange)); }
        }

        private DelegateCommand _tranparencyDragStartedCommand;
        public DelegateCommand TranparencyDragStartedCommand
        {
            get { return _tranparencyDragStartedCommand ?? (_tranparencyDragStartedCommand = new DelegateCommand(DragStarted)); }
        }

        private DelegateCommand _tranparencyTimeDragCompletedCommand;
        public DelegateCommand TranparencyDragCompletedCommand
        {
            get { return _tranparencyTimeDragCompletedCommand ?? (_tranparencyTimeDragCompletedCommand = new DelegateCommand(DragCompleted)); }
        }

        /// <summary>
        /// ColorPickerBasicAdvClickCommand responsible for user action of Basic and Advanced mode selection for text color.
        /// </summary>
        private DelegateCommand<MenuItem> _colorPickerBasicAdvClickCommand;
        public DelegateCommand<MenuItem> ColorPickerBasicAdvClickCommand
        {
            get { return _colorPickerBasicAdvClickCommand ?? (_colorPickerBasicAdvClickCommand = new DelegateCommand<MenuItem>(ColorPickerBasicAdvChanged)); }
        }

        /// <summary>
        /// StyleResource has to be loaded before InitSettings, because InitHotkey reads the combo
        /// box styles from it.
        /// </summary>
        public SettingsViewModel(IEventAggregator eventAggregator, IContainerExtension container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            StyleResource = new ResourceDictionary() { Source = new Uri("/OMENOverlayLauncher;component/Styles/OverlayWindowStyle.xaml", UriKind.RelativeOrAbsolute) };
            InitSettings();
        }

        /// <summary>
        /// Does not call InitSettings, so the hotkey item, the mode buttons and the RGB text boxes
        /// stay unset.
        /// </summary>
        public SettingsViewModel()
        {
           
        }

        private ResourceDictionary StyleResource;

        [ExcludeFromCodeCoverage]
        public void InitSettings()
        {
            // Order matters: _config must be loaded before the menu items are built, since they
            // take their checked state and selection from it, and RGBTextBoxCollection must exist
            // before UpdateRGBTextBox writes into it.
            _fh = new FileHandler();
            _configs = LoadConfig();
            if (_configs.Count > 0)
            {
                _config = _configs[0];
            }

            HotkeyComboBox = InitHotkey(_config);
         
            BackgroundTransparency = _config.BackgroundTransparency;
            TextTransparency = _config.TextTransparency;

            // The two mode items are checked by the sign of TextColorIndex: for example, index 3
            // checks Basic and -1 checks Advanced.
            ColorPickerBasicBtn = GetColorPickerBasicBtn("BasicAdvButton", Properties.Resources.Text_Basic_Capital, (_config.TextColorIndex >= 0));
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn("BasicAdvButton", Properties.Resources.Text_Advanced_Capital, (_config.TextColorIndex < 0));

            // One palette item per entry of TextBasicColorDefinition; the loop index becomes the
            // item's name, so a saved TextColorIndex addresses the same entry in both lists.
            for (int i = 0; i < TextColor.TextBasicColorDefinition.Count; i++)
            {
                TextColorCollection.Add(CreateTextColorMenuItem(i, TextBasicColorCommand));
            }

            RGBTextBoxCollection = GetRGBTextBoxCollection();

            // Basic mode shows the palette, takes the brush of the saved entry and resets the
            // sliders to hue 0 and brightness 100. Advanced mode hides the palette and derives
            // saturation, hue and brightness from the saved RGB, so the sliders start at the saved
            // color.
            if (_config.TextColorIndex >= 0)
            {
                VisibilityBasic = Visibility.Visible;
                ActiveTextColor = (SolidColorBrush)TextColorCollection[_config.TextColorIndex].MenuColor;
                HueValue = 0.0;
                BrightValue = 100.0;
            }
            else
            {
                VisibilityBasic = Visibility.Collapsed;
                _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(_config.TextColor_R, _config.TextColor_G, _config.TextColor_B, SharedLightingConsts.HSL.Saturation);
                HueValue = KBAdvColorConverter.ConvertRGBtoHSL(_config.TextColor_R, _config.TextColor_G, _config.TextColor_B, SharedLightingConsts.HSL.Hue);
                BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(_config.TextColor_R, _config.TextColor_G, _config.TextColor_B, SharedLightingConsts.HSL.Brightness);
                ActiveTextColor = new SolidColorBrush(
                  Color.FromRgb((byte)_config.TextColor_R,
                  (byte)_config.TextColor_G,
                  (byte)_config.TextColor_B));
                
            }
            
            // Both slider thumbs and the RGB boxes start from the active color, and the slider
            // commands are attached only after these values are in place.
            HueThumbColor = BrightThumbColor = ActiveTextColor;
            UpdateRGBTextBox(ActiveTextColor);
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            
        }

        /// <summary>
        /// Builds a palette item. Its name is the index as text, which TextBasicColorChange parses
        /// back, and it is checked only when the index equals the saved TextColorIndex.
        /// </summary>
        private MenuItem CreateTextColorMenuItem(int index, DelegateCommand<MenuItem> cmd)
        {
            return new MenuItem()
            {
                MenuAutomationId = Properties.Resources.Text_Color + " " + index.ToString(),
                MenuName = index.ToString(),
                MenuColor = new SolidColorBrush()
                {
                    Color = Color.FromRgb(
                  Convert.ToByte(TextColor.TextBasicColorDefinition[(int)index].R),
                   Convert.ToByte(TextColor.TextBasicColorDefinition[(int)index].G),
                   Convert.ToByte(TextColor.TextBasicColorDefinition[(int)index].B))
                },
                MenuChecked = (_config.TextColorIndex == index) ? true : false,
                MenuCommand = cmd
            };
        }

        [ExcludeFromCodeCoverage]
        public IMenuItem InitHotkey(FileHandler.Config config)
        {
            // Four fixed entries. The stored Hotkey value is passed straight through as
            // MenuSelectedIndex, and HoitkeyChange stores the selection back the same way.
            return new ComboBoxMenuItem()
            {
                MenuStyle = StyleResource["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = StyleResource["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                { 
                  new MenuItem()
                   { 
                    MenuAutomationId = "Shift + F2",
                    MenuName =  Properties.Resources.Text_Hotkey_1
                   },
                    new MenuItem()
                   { 
                     MenuAutomationId = "Shift + F6",
                     MenuName = Properties.Resources.Text_Hotkey_2
                   },
                    new MenuItem()
                   { 
                     MenuAutomationId = "Shift + F7",
                     MenuName = Properties.Resources.Text_Hotkey_3
                   },
                    new MenuItem()
                    { 
                      MenuAutomationId = "Ctrl + Alt + F9",
                      MenuName = Properties.Resources.Text_Hotkey_4
                    },
                },
                MenuSelectedIndex = config.Hotkey,
            };
        }

        public ObservableCollection<MenuItem> GetRGBTextBoxCollection()
        {
            // Each box's MenuIndex is its channel constant, and its starting text comes from
            // _rgbValue, which holds zeros until UpdateRGBTextBox runs.
            return new ObservableCollection<MenuItem>
              {
                new MenuItem() { MenuAutomationId="Red", MenuIndex=CommonColorPickerConsts.Red, MenuName=_rgbValue[CommonColorPickerConsts.Red],  MenuAdvancedCommand = RGBTextBoxCommand },
                new MenuItem() { MenuAutomationId="Green", MenuIndex=CommonColorPickerConsts.Green, MenuName=_rgbValue[CommonColorPickerConsts.Green],  MenuAdvancedCommand = RGBTextBoxCommand },
                new MenuItem() { MenuAutomationId="Blue", MenuIndex=CommonColorPickerConsts.Blue ,MenuName=_rgbValue[CommonColorPickerConsts.Blue], MenuAdvancedCommand= RGBTextBoxCommand },
               };
        }

        protected virtual void HoitkeyChange(ComboBoxMenuItem obj)
        {
            // Changes _config without calling UpdateConfig, so the new index goes out with the
            // next UpdateConfig call or with SaveFinalConfigFile.
            _config.Hotkey = obj.MenuSelectedIndex;
        }

        private void AutoHideChange()
        {
            return;
        }

        private void TextBasicColorChange(MenuItem obj)
        {
            // Unchecks every other palette item by comparing names, then applies the clicked
            // item's index, parsed from its name.
            foreach(MenuItem item in TextColorCollection)
            {
                if(item.MenuName != obj.MenuName)
                {
                    item.MenuChecked = false;
                }
            }

            SetTextColorAsBasic(Convert.ToInt32(obj.MenuName));
        }

        private void SetTextColorAsBasic(int index)
        {
            // Stores both the palette index and that entry's RGB in _config, so the concrete color
            // is kept alongside the index.
            ActiveTextColor = (SolidColorBrush)TextColorCollection[index].MenuColor;
            _config.TextColorIndex = index;
            _config.TextColor_R = TextColor.TextBasicColorDefinition[_config.TextColorIndex].R;
            _config.TextColor_G = TextColor.TextBasicColorDefinition[_config.TextColorIndex].G;
            _config.TextColor_B = TextColor.TextBasicColorDefinition[_config.TextColorIndex].B;
            _mainVM.UpdateConfig(_config);
        }

        private void SetTextColorAsAdvanced(SolidColorBrush newColor)
        {
            // Marks the color as custom with index -1 and stores the brush's RGB bytes before
            // notifying the main view model.
            ActiveTextColor = newColor;
            _config.TextColorIndex = -1;
            _config.TextColor_R = newColor.Color.R;
            _config.TextColor_G = newColor.Color.G;
            _config.TextColor_B = newColor.Color.B;
            _mainVM.UpdateConfig(_config);
        }

        private void DragStarted()
        {
            return;
        }

        private void DragCompleted()
        {
            // Compares each slider value with _config and pushes only what changed; if both
            // changed, UpdateConfig is called twice with the same object.
            if (_config.BackgroundTransparency != BackgroundTransparency)
            {
                _config.BackgroundTransparency = BackgroundTransparency;
                _mainVM.UpdateConfig(_config);
            }

            if (_config.TextTransparency != TextTransparency)
            {
                _config.TextTransparency = TextTransparency;
                _mainVM.UpdateConfig(_config);
            }
        }

        public void BackgroundTransparencyChange(double newValue)
        {
            // Convert.ToInt32 rounds half to even, so 50.5 becomes 50 and 51.5 becomes 52 before
            // the value goes into both the property and _config.
            _config.BackgroundTransparency = BackgroundTransparency = Convert.ToInt32(newValue);
            _mainVM.UpdateConfig(_config);
        }

        public void TextTransparencyChange(double newValue)
        {
            _config.TextTransparency = TextTransparency = Convert.ToInt32(newValue);
            _mainVM.UpdateConfig(_config);
        }

        public IMenuItem GetColorPickerBasicBtn(string groupName, string menuName, bool bChecked)
        {
            // MenuData carries the mode string that ColorPickerBasicAdvChanged compares against.
            return new MenuItem { MenuCommand = ColorPickerBasicAdvClickCommand, MenuData = "Basic", MenuChecked = bChecked, MenuGroupName = groupName, MenuName = menuName };
        }

        public IMenuItem GetColorPickerAdvBtn(string groupName, string menuName, bool bChecked)
        {
            return new MenuItem { MenuCommand = ColorPickerBasicAdvClickCommand, MenuData = "Advanced", MenuChecked = bChecked, MenuGroupName = groupName, MenuName = menuName };
        }

        [ExcludeFromCodeCoverage]
        protected virtual void ColorPickerBasicAdvChanged(MenuItem obj)
        {
            // Basic unchecks every palette item, then checks and applies the first one; with an
            // empty palette, only the visibility changes. Advanced resets the color to white with
            // hue 0 and brightness 100, updates the thumbs and RGB boxes, then applies white as a
            // custom color.
            if (obj.MenuData.Equals("Basic"))
            {
                VisibilityBasic = Visibility.Visible;
                if (TextColorCollection.Count > 0)
                {
                    for(int i=0; i< TextColorCollection.Count; i++)
                    {
                        TextColorCollection[i].MenuChecked = false;
                    }

                    TextColorCollection[0].MenuChecked = true;
                    SetTextColorAsBasic(0);
                }
            }
            else  // Advanced
            {
                VisibilityBasic = Visibility.Collapsed;
                _config.TextColorIndex = -1;
                _config.TextColor_R = 255;
                _config.TextColor_G = 255;
                _config.TextColor_B = 255;
                HueValue = 0.0;
                BrightValue = 100.0;

                SolidColorBrush newBrush = new SolidColorBrush(
                    Color.FromRgb((byte)255, (byte)255, (byte)255)
                    );
                HueThumbColor = BrightThumbColor = newBrush;
                UpdateRGBTextBox(newBrush);
                SetTextColorAsAdvanced(newBrush);                
            }
        }

        [ExcludeFromCodeCoverage]
        protected virtual void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The slider that raised the event supplies the new hue, and brightness comes from the
            // bound BrightValue; the brightness handler below does the reverse.
            Slider sl = obj.Source as Slider;
            SliderValueChangedProcess(sl.Value, BrightValue);
        }

        [ExcludeFromCodeCoverage]
        protected virtual void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            Slider sl = obj.Source as Slider;
            SliderValueChangedProcess(HueValue, sl.Value);
        }

        [ExcludeFromCodeCoverage]
        protected void SliderValueChangedProcess(double hValue, double lValue)
        {
            // Negative inputs are clamped to 0; no upper limit is applied here.
            if (hValue < 0)
            {
                hValue = 0;
            }

            if (lValue < 0)
            {
                lValue = 0;
            }

            // Hue is rounded to a whole number and brightness divided by 100: for example, hue
            // 120.6 and brightness 50 become 121 and 0.5.
            double hue = Convert.ToDouble((Int32)Math.Round(hValue, 0));
            double light = lValue / 100;

            // The converter returns a hex string, which is prefixed with '#' and parsed into a
            // brush.
            string hex = KBAdvColorConverter.ConvertHSLtoRGB(hue, _saturationValue, light);

            SolidColorBrush brush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#" + hex);
            // Saturation is recomputed from the brush's byte values, so the next slider move
            // starts from the color actually produced.
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Saturation);

            HueThumbColor = BrightThumbColor = brush;

            // While a text box has focus, the boxes are left as typed, so a slider update does not
            // overwrite input in progress.
            if (!_isRGBTextboxGotFocus)
            {
                UpdateRGBTextBox(brush);
            }

            SetTextColorAsAdvanced(brush);
        }

        [ExcludeFromCodeCoverage]
        public void UpdateRGBTextBox(SolidColorBrush brush)
        {
            // Writes each channel into both the bound text and _rgbValue, so the TextChanged
            // events that follow find them equal and are skipped.
            RGBTextBoxCollection[0].MenuName = _rgbValue[0] = brush.Color.R.ToString();
            RGBTextBoxCollection[1].MenuName = _rgbValue[1] = brush.Color.G.ToString();
            RGBTextBoxCollection[2].MenuName = _rgbValue[2] = brush.Color.B.ToString();
        }

        [ExcludeFromCodeCoverage]
        private void OnRGBTextBoxEvent(Object param)
        {
            // The parameter is cast without a check, so every caller must pass a
            // ColorInputEventData.
            IXVEVO.Omen.Core.UI.Common.Models.ColorInputEventData cid = (IXVEVO.Omen.Core.UI.Common.Models.ColorInputEventData)param;
            if (cid.EventName.Equals(TextBoxBase.TextChangedEvent.Name))
            {
                int i = cid.RGBIndex;
                // A text change is handled only when the bound text differs from the last accepted
                // value; updates made through UpdateRGBTextBox keep the two equal.
                if (!RGBTextBoxCollection[i].MenuName.Equals(_rgbValue[i]))
                {
                    // event will occur many times. so, first time ignore. 
                    if (!_isRGBTextboxGotFocus)
                    {
                        // Without keyboard focus, the change did not come from typing, so the new
                        // text is simply recorded as accepted.
                        _rgbValue[i] = RGBTextBoxCollection[i].MenuName;
                        return;
                    }

                    // Digit-only text is normalized: empty text becomes 0, and anything outside 0
                    // to 255, including numbers too large for Int32, becomes 255, so typing 300
                    // shows 255. Text with any other character is reverted to the last accepted
                    // value.
                    if (IsNumericText(RGBTextBoxCollection[i].MenuName))
                    {
                        if (RGBTextBoxCollection[i].MenuName.Equals(string.Empty))
                        {
                            RGBTextBoxCollection[i].MenuName = ((byte)0).ToString();
                        }
                        else
                        {
                            if (!IsRGBText(RGBTextBoxCollection[i].MenuName))
                            {
                                RGBTextBoxCollection[i].MenuName = ((byte)255).ToString();
                            }    
                        }

                        _rgbValue[i] = RGBTextBoxCollection[i].MenuName;

                        // All three channels are parsed from _rgbValue, so the color combines this
                        // edit with the other two boxes' last accepted values.
                        byte R = Byte.Parse(_rgbValue[CommonColorPickerConsts.Red]);
                        byte G = Byte.Parse(_rgbValue[CommonColorPickerConsts.Green]);
                        byte B = Byte.Parse(_rgbValue[CommonColorPickerConsts.Blue]);

                        SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(R, G, B));
                        // Saturation, hue and brightness are derived from the new RGB, so the
                        // sliders move to match the typed color.
                        _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(R, G, B, SharedLightingConsts.HSL.Saturation);
                        HueValue = KBAdvColorConverter.ConvertRGBtoHSL(R, G, B, SharedLightingConsts.HSL.Hue);
                        BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(R, G, B, SharedLightingConsts.HSL.Brightness);

                        HueThumbColor = BrightThumbColor = brush;
                        SetTextColorAsAdvanced(brush);
                    }
                    else
                    {   // restore old value.
                        RGBTextBoxCollection[i].MenuName = _rgbValue[i];
                    }
                }
            }
            else
            {
                // Every event other than TextChanged sets the flag from whether it is
                // GotKeyboardFocus, so any other event name clears it.
                _isRGBTextboxGotFocus = cid.EventName.Equals(UIElement.GotKeyboardFocusEvent.Name);
            }          
        }

        public bool IsNumericText(string text)
        {            
            return !_rgbRegEx.IsMatch(text);
        }

        public bool IsRGBText(string text)
        {
            // Returns false when parsing fails, including on overflow, and for values outside 0 to
            // 255: for example, 256 gives false and 0 gives true.
            try
            {
                int c = Int32.Parse(text);
                if (c < 0 || c > 255)
                    return false;
                else
                    return true;
            }
            catch { }

            return false;
        }

        public List<FileHandler.Config> LoadConfig()
        {
            // Runs the async read on the thread pool and blocks until it finishes;
            // ConfigureAwait(false) keeps the continuation off the caller's context. A failure in
            // the read surfaces from Wait as an AggregateException.
            var loadTask = Task<List<FileHandler.Config>>.Run(async () => {
                return await _fh.ReadConfigFile().ConfigureAwait(false);
            });
            loadTask.Wait();
            // An empty result falls back to one default config: hotkey 0, auto-hide on, both
            // transparency values 100, palette index 0 and RGB 238, 238, 238.
            if (loadTask.Result.Count > 0)
            {
                return loadTask.Result;
            }
            return new List<FileHandler.Config>() {
              new FileHandler.Config() { Hotkey=0, AutoHideEnabled=true, AutoHideTime = 5, BackgroundTransparency = 100,
              TextTransparency= 100,TextColorIndex= 0, TextColor_R= 238, TextColor_G = 238, TextColor_B = 238 }
            };
        }

        public void SaveFinalConfigFile()
        {
            // Pushes the final config to the main view model first, then writes it to the file
            // synchronously.
            _mainVM.UpdateConfig(_config);
            _fh.SaveConfigFile_sync(_config);
        }

    }
}
