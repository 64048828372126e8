/*
 * Backs a static-color picker with two modes: basic, a set of preset color buttons, and advanced,
 * hue and brightness sliders plus an RGB text box. A color arrives from the host through
 * SetStaticData, or from a preset click, a slider move or typed RGB values; each path lands in
 * SelectedBrush and refreshes the picker, and the three user paths also pass a hex string to the
 * callback given to the constructor. The mode is remembered per zone index. _isUpdatingSliders
 * makes slider handlers ignore moves the view model makes itself, and _isTextInput keeps them from
 * rewriting the RGB box during typed input.
 */
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Properties;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    public class StaticModeViewModel : BindableBase
    {
        private IMenuItem _colorPickerBasicBtn = null;
        /// <summary>
        /// Saturation used when slider values are turned back into a color; starts at full (1) and
        /// is replaced by the saturation of each color shown in advanced mode.
        /// </summary>
        private double _saturationValue = 1;
        private IMenuItem _colorPickerAdvancedBtn = null;
        private bool _visibility;
        /// <summary>
        /// Basic or advanced choice per zone index: Visible means basic, Collapsed means advanced.
        /// </summary>
        private Dictionary<int, Visibility> BasicAdvStatusTable = new Dictionary<int, Visibility>();
        private string _colorPickerBasicColorLabel;
        private ObservableCollection<IMenuItem> _colorButtonCollection;
        private double _borderWidth;
        private double _borderHeight;
        private string _labelHue;
        private string _lblBright;
        private Visibility _visibilityBasic;
        private SolidColorBrush _hueThumbColor;
        private SolidColorBrush _brightThumbColor;
        private string _hueSliderImage;
        private string _brightSliderImage;
        private double _brightValue;
        private double _hueValue;
        private bool _isTextInput;
        private bool _isUpdatingSliders;
        private SolidColorBrush _selectedBrush;
        private ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        /// <summary>
        /// Set by SetStaticData and -1 until then, so a mode switch made before it is stored under
        /// key -1.
        /// </summary>
        private int ZoneIndex = -1;
        /// <summary>
        /// A new GUID per instance gives each picker its own group names for the mode buttons and
        /// the preset buttons, so separate pickers never share a group.
        /// </summary>
        private string AdvBasicGroupName = Guid.NewGuid().ToString();
        private string CommonColorGroupName = Guid.NewGuid().ToString();
        private DelegateCommand<string> _advBasicModeChange;
        /// <summary>
        /// Created on first use and shared by both mode buttons; each button's MenuData is parsed
        /// as a ColorPicker value.
        /// </summary>
        private DelegateCommand<string> AdvBasicModeChange
        {
            get
            {
                return _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged));
            }
        }
        private DelegateCommand<string> _colorClick;
        /// <summary>
        /// Created on first use and shared by every preset button built in
        /// GetColorButtonCollection.
        /// </summary>
        private DelegateCommand<string> ColorClick
        {
            get
            {
                return _colorClick ?? (_colorClick = new DelegateCommand<string>(ColorPickerItemButtonClick));
            }
        }
        private ColorInputControlViewModel _colorInputVM;
        public delegate void ColorChangeEvent(string hex);
        /// <summary>
        /// Public multicast field; the constructor adds its callback, and every caller skips it
        /// when the field is null.
        /// </summary>
        public ColorChangeEvent ColorChangeEventHandler;

        /// <summary>
        /// Order matters here: the preset buttons exist before any color is shown, and ColorInputVM
        /// is created last, so SetStaticData must not run before construction ends. SelectedBrush
        /// stays null until SetStaticData, a preset click or a slider move sets it, so a mode
        /// switch or typed input needs a color set first.
        /// </summary>
        public StaticModeViewModel(ColorChangeEvent callback)
        {
            this.ColorChangeEventHandler += callback;
            this.BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(this.OnBrightValueChanged);
            this.HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(this.OnHueValueChanged);
            this.ColorPickerBasicBtn = GetColorPickerBasicBtn();
            this.ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            this.ColorButtonCollection = GetColorButtonCollection();
            this.ColorPickerBasicColorLabel = Resources.Text_Color;
            this.LabelBright = Resources.Text_Intensity;
            this.LabelHue = Resources.Text_Hue;
            // Starts in basic mode, matching the Basic button being checked.
            this.VisibilityBasic = Visibility.Visible;
            this.HueThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            this.BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            this.BorderHeight = Models.Consts.LabelSliderSpaceHeight;
            this.BorderWidth = Models.Consts.HueBrightnessWidth;
            this.HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            this.BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            this.BrightValue = 50d;
            this.HueValue = 50d;
            this.ColorInputVM = new ColorInputControlViewModel(this.OnRGBColorInput, Orientation.Horizontal);
        }
        public IMenuItem ColorPickerBasicBtn
        {
            get { return this._colorPickerBasicBtn; }
            set { this.SetProperty(ref this._colorPickerBasicBtn, value); }
        }
        public IMenuItem ColorPickerAdvancedBtn
        {
            get { return _colorPickerAdvancedBtn; }
            set { SetProperty(ref _colorPickerAdvancedBtn, value); }
        }
        public string ColorPickerBasicColorLabel
        {
            get { return _colorPickerBasicColorLabel; }
            set { SetProperty(ref _colorPickerBasicColorLabel, value); }
        }
        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get { return _colorButtonCollection; }
            set { SetProperty(ref _colorButtonCollection, value); }
        }
        public double BorderWidth
        {
            get { return _borderWidth; }
            set { SetProperty(ref _borderWidth, value); }
        }
        public double BorderHeight
        {
            get { return _borderHeight; }
            set { SetProperty(ref _borderHeight, value); }
        }
        public string LabelHue
        {
            get { return _labelHue; }
            set { SetProperty(ref _labelHue, value); }
        }
        public string LabelBright
        {
            get { return _lblBright; }
            set { SetProperty(ref _lblBright, value); }
        }
        public Visibility VisibilityBasic
        {
            get { return _visibilityBasic; }
            set { this.SetProperty(ref _visibilityBasic, value); }
        }
        public SolidColorBrush SelectedBrush
        {
            get { return _selectedBrush; }
            set { this.SetProperty(ref _selectedBrush, value); }
        }
        
        public bool ViewVisibility
        {
            get => _visibility;
            set => this.SetProperty(ref _visibility, value);
        }
        
        public SolidColorBrush HueThumbColor
        {
            get { return _hueThumbColor; }
            set { SetProperty(ref _hueThumbColor, value); }
        }
        public SolidColorBrush BrightThumbColor
        {
            get { return _brightThumbColor; }
            set { SetProperty(ref _brightThumbColor, value); }
        }
        public string HueSliderImage
        {
            get { return _hueSliderImage; }
            set { SetProperty(ref _hueSliderImage, value); }
        }
        public string BrightSliderImage
        {
            get { return _brightSliderImage; }
            set { SetProperty(ref _brightSliderImage, value); }
        }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged { get; set; }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged { get; set; }
        public double BrightValue
        {
            get { return _brightValue; }
            set { SetProperty(ref _brightValue, value); }
        }
        public double HueValue
        {
            get { return _hueValue; }
            set { SetProperty(ref _hueValue, value); }
        }
        public ColorInputControlViewModel ColorInputVM
        {
            get { return _colorInputVM; }
            set { this.SetProperty(ref _colorInputVM, value); }
        }
        
        public ObservableCollection<IMenuItem> LightingBackgroundImageCollection
        {
            get { return _lightingBackgroundImageCollection; }
            set { SetProperty(ref _lightingBackgroundImageCollection, value); }
        }
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get
            {
                return _commonButtonCollection;
            }
            set { SetProperty(ref _commonButtonCollection, value); }
        }

        /// <summary>
        /// The first call for a zone records the mode currently showing, so a new zone inherits the
        /// previous zone's mode; later calls restore the stored one. Example: zone 0 switched to
        /// advanced, then a first SetStaticData(color, 1) stores Collapsed for zone 1 and stays
        /// advanced. The color is applied without calling the change callback.
        /// </summary>
        public void SetStaticData(string data, int zoneIndex=0)
        {
            ZoneIndex = zoneIndex;
            if (!BasicAdvStatusTable.ContainsKey(ZoneIndex))
            {
                BasicAdvStatusTable.Add(ZoneIndex, VisibilityBasic);
            }
            else
            {
                VisibilityBasic = BasicAdvStatusTable[ZoneIndex];
            }
            // Shows the color in the restored mode, then syncs the mode buttons and the RGB box
            // visibility to that mode.
            UpdateColorPickerValue(data);
            ResumeVisibilityBasicValue();
        }

        private void ColorPickerSelChanged(string obj)
        {
            // Enum.Parse throws ArgumentException for a string naming no ColorPicker value; the
            // mode buttons pass "Basic" and "Advanced".
            KeyboardLightingConsts.ColorPicker type = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), obj);
            ColorPickerSelChanged(type);
            // Re-applies the current color in the new mode: basic re-checks the matching preset,
            // advanced positions the sliders.
            UpdateColorPickerValue();
            // The indexer both adds and overwrites, so the choice is kept even for a zone
            // SetStaticData has not recorded.
            BasicAdvStatusTable[ZoneIndex] = VisibilityBasic;
            ColorInputVM.IsRGBTextBoxVisible = VisibilityBasic == Visibility.Collapsed;
        }
        private void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            // Any value other than Advanced falls back to basic.
            switch (obj)
            {
                case KeyboardLightingConsts.ColorPicker.Basic:
                    VisibilityBasic = Visibility.Visible;
                    break;
                case KeyboardLightingConsts.ColorPicker.Advanced:
                    VisibilityBasic = Visibility.Collapsed;
                    break;
                default:
                    VisibilityBasic = Visibility.Visible;
                    break;
            }
        }

        private void SliderValueChangedProcess(double hValue, double lValue)
        {
            // Negative slider values are clamped to 0 before conversion.
            if (hValue < 0)
            {
                hValue = 0;
            }
            if (lValue < 0)
            {
                lValue = 0;
            }

            // Hue is rounded to a whole number and brightness scaled from 0-100 to 0-1: hue 120.6
            // and brightness 50 give h = 121 and l = 0.5.
            var h = Convert.ToDouble((int)Math.Round(hValue, 0));
            var l = lValue / 100;
            Math.Round(l, 2);
            // The converter's result has no leading '#', which is added on the next line.
            string convertedData = KBAdvColorConverter.ConvertHSLtoRGB(h, _saturationValue, l);
            SolidColorBrush solidColorBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#" + convertedData);
            // Both thumbs and the selection share one brush, so the thumbs show the chosen color.
            BrightThumbColor = solidColorBrush;
            HueThumbColor = solidColorBrush;
            SelectedBrush = solidColorBrush;
        }
        private void ResumeVisibilityBasicValue()
        {
            // True means basic mode: Basic is checked, Advanced unchecked and the RGB text box
            // hidden; false does the reverse.
            bool enableADV = VisibilityBasic == Visibility.Visible ? true : false;
            ColorPickerBasicBtn.MenuChecked = enableADV;
            ColorPickerAdvancedBtn.MenuChecked = !enableADV;
            ColorInputVM.IsRGBTextBoxVisible = !enableADV;
        }
        /// <summary>
        /// Re-applies the current brush through its string form, which for a SolidColorBrush is
        /// "#AARRGGBB"; SelectedBrush must be set.
        /// </summary>
        private void UpdateColorPickerValue()
        {
            this.UpdateColorPickerValue(SelectedBrush.ToString());
        }
        private void UpdateColorPickerValue(string colorStr)
        {
            // SelectedBrush is rebuilt from colorStr, which may be in any form the converter
            // accepts.
            SelectedBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
            if (VisibilityBasic == Visibility.Visible)
            {
                foreach (var item in _colorButtonCollection)
                {
                    // A preset is checked only when its brush string equals colorStr exactly. The
                    // brush string has the "#AARRGGBB" form, so a string in another form, such as
                    // "#RRGGBB" passed to SetStaticData, checks no preset, while calls through the
                    // parameterless overload compare in the same form.
                    if (((ColorPickerMenuItem)item).MenuColor.ToString().Equals(colorStr))
                    {
                        item.MenuChecked = true;
                    }
                    else
                    {
                        item.MenuChecked = false;
                    }
                }
            }
            else
            {
                // Advanced mode derives slider positions from the colour and keeps its saturation
                // for later slider moves. The slider handlers skip these moves, so the colour is
                // neither rounded nor reported.
                HueThumbColor = BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
                Color c = HueThumbColor.Color;
                // Saturation is kept because the sliders set only hue and brightness;
                // SliderValueChangedProcess reuses it.
                _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(c.R, c.G, c.B, SharedLightingConsts.HSL.Saturation);
                _isUpdatingSliders = true;
                HueValue = KBAdvColorConverter.ConvertRGBtoHSL(c.R, c.G, c.B, SharedLightingConsts.HSL.Hue);
                BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(c.R, c.G, c.B, SharedLightingConsts.HSL.Brightness);
                _isUpdatingSliders = false;
            }            
            // The RGB text box is refreshed in both modes.
            ColorInputVM.UpdateRGBTextBox(SelectedBrush);
        }
        private void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_isUpdatingSliders)
            {
                return;
            }
            // The new hue comes from the slider that raised the event and brightness from
            // BrightValue, so the event source must be a Slider.
            Slider s = obj.Source as Slider;
            SliderValueChangedProcess(s.Value, BrightValue);
            // While typed input is being applied, the text box already holds the user's value and
            // is left alone.
            if (!_isTextInput)
            {
                ColorInputVM.UpdateRGBTextBox(SelectedBrush);
            }            
            if (ColorChangeEventHandler != null)
            {
                // Reports the "#AARRGGBB" string of the new color.
                ColorChangeEventHandler(SelectedBrush.ToString());
            }
        }
        private void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_isUpdatingSliders)
            {
                return;
            }
            // Mirror of OnHueValueChanged: brightness comes from the slider, hue from HueValue.
            Slider s = obj.Source as Slider;
            SliderValueChangedProcess(HueValue, s.Value);
            if (!_isTextInput)
            {
                ColorInputVM.UpdateRGBTextBox(SelectedBrush);
            }            
            if (ColorChangeEventHandler != null)
            {
                ColorChangeEventHandler(SelectedBrush.ToString());
            }
        }
        private void ColorPickerItemButtonClick(string obj)
        {
            // obj is a preset color string; the callback later gets that string as given, not the
            // brush's "#AARRGGBB" form.
            this.SelectedBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj.ToString());
            // Rebuilding from the brush string puts the comparison in the "#AARRGGBB" form, so in
            // basic mode the clicked preset is found and checked.
            UpdateColorPickerValue();
            ColorInputVM.UpdateRGBTextBox(SelectedBrush);
            if (ColorChangeEventHandler != null)
            {
                ColorChangeEventHandler(obj);
            }
        }
        private void OnRGBColorInput(Color color)
        {
            _isTextInput = true;
            // Changes the current brush's color; UpdateColorPickerValue then rebuilds the brush
            // from it and refreshes the checked preset or the slider positions.
            SelectedBrush.Color = color;
            UpdateColorPickerValue();
            _isTextInput = false;
            // The slider handlers skip the moves made for the typed colour, so it is reported here
            // as typed.
            if (ColorChangeEventHandler != null)
            {
                ColorChangeEventHandler(SelectedBrush.ToString());
            }
        }
        private IMenuItem GetColorPickerBasicBtn()
        {
            // MenuData must name a ColorPicker value for ColorPickerSelChanged to parse it; both
            // mode buttons share AdvBasicGroupName.
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = "Basic",
                MenuChecked = true,
                MenuGroupName = AdvBasicGroupName
            };
        }
        private IMenuItem GetColorPickerAdvBtn()
        {
            // Starts unchecked, since the picker opens in basic mode.
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = "Advanced",
                MenuChecked = false,
                MenuGroupName = AdvBasicGroupName
            };
        }          
        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> result = new ObservableCollection<IMenuItem>();
            // One button per entry of ColorPickerConsts.ColorList, in list order; each keeps its
            // list string as MenuData and takes CommonColorGroupName as its group.
            foreach (string item in ColorPickerConsts.ColorList)
            {
                result.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(item),
                    MenuCommand = this.ColorClick,
                    MenuData = item,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = CommonColorGroupName
                });
            }
            return result;
        }       
    }    
}
