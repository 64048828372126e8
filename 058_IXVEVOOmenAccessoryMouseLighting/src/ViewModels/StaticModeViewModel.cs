/*
 * Drives a static-colour picker with a Basic mode of preset colour buttons and an Advanced mode of
 * hue and brightness sliders plus an RGB text entry. SelectedBrush holds the current colour. Each
 * user change, whether a preset click, a slider move or typed RGB, becomes a brush and is reported
 * as text through ColorChangeEventHandler. SetStaticData loads a zone's colour and restores that
 * zone's Basic or Advanced choice from a table keyed by zone index. UpdateColorPickerValue then
 * shows the colour in whichever mode is visible, setting slider positions under a flag so the
 * slider handlers ignore those moves.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.ViewModels
{
    public class StaticModeViewModel : BindableBase
    {
        IMenuItem _colorPickerBasicBtn;
        IMenuItem _colorPickerAdvancedBtn;
        bool _visibility = false;
        string _colorPickerBasicColorLabel;
        ObservableCollection<IMenuItem> _colorButtonCollection;
        double _borderWidth;
        double _borderHeight;

        string _labelHue;
        string _lblBright;
        Visibility _visibilityBasic;
        SolidColorBrush _hueThumbColor;
        SolidColorBrush _brightThumbColor;
        string _hueSliderImage;
        string _brightSliderImage;
        double _brightValue;
        double _hueValue;
        /// <summary>
        /// Saturation used when slider moves are turned back into a colour. It starts at full (1)
        /// and is replaced by the saturation of each colour loaded in Advanced mode, so moving hue
        /// or brightness keeps that colour's saturation.
        /// </summary>
        double _saturationValue = 1;
        /// <summary>
        /// Set only while OnRGBColorInput runs; while it is set, the slider handlers leave the RGB
        /// text box as typed.
        /// </summary>
        private bool _isTextInput = false;
        /// <summary>
        /// Set while UpdateColorPickerValue moves the sliders itself; the slider handlers return at
        /// once while it is set.
        /// </summary>
        private bool _isUpdatingSliders = false;

        /// <summary>
        /// Receives the new colour as text. Preset clicks pass the preset's string as listed; other
        /// changes pass SelectedBrush.ToString(), which for a WPF brush has #AARRGGBB form.
        /// </summary>
        public delegate void ColorChangeEvent(String hex);
        public ColorChangeEvent ColorChangeEventHandler;
        SolidColorBrush _selectedBrush;

        ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        ObservableCollection<IMenuItem> _commonButtonCollection;
        private DelegateCommand<string> _advBasicModeChange;
        /// <summary>
        /// Created on first use and cached, so both mode buttons share one command instance.
        /// </summary>
        private DelegateCommand<string> AdvBasicModeChange
        {
            get { return _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged)); }
        }
        private DelegateCommand<string> _colorClick;
        /// <summary>
        /// Created on first use and cached, so every preset colour button shares one command
        /// instance.
        /// </summary>
        private DelegateCommand<string> ColorClick
        {
            get { return _colorClick ?? (_colorClick = new DelegateCommand<string>(ColorPickerItemButtonClick)); }
        }

        /// <summary>
        /// Remembers, per zone index, whether Basic (Visible) or Advanced (Collapsed) was last
        /// chosen.
        /// </summary>
        private Dictionary<int, Visibility> BasicAdvStatusTable = new Dictionary<int, Visibility>();

        /// <summary>
        /// Zone whose settings are shown. It stays -1 until SetStaticData is first called, so a
        /// mode change before then is stored under -1.
        /// </summary>
        int ZoneIndex = -1;

        /// <summary>
        /// Fresh GUID names for each instance, so the mode buttons and the colour buttons form two
        /// groups whose names no other instance shares.
        /// </summary>
        string AdvBasicGroupName = Guid.NewGuid().ToString();
        string CommonColorGroupName = Guid.NewGuid().ToString();

        private ColorInputControlViewModel _colorInputVM;

        /// <summary>
        /// Starts in Basic mode with the Basic button checked. SelectedBrush stays null until
        /// SetStaticData or a colour choice sets it.
        /// </summary>
        public StaticModeViewModel(ColorChangeEvent callback)
        {
            ColorChangeEventHandler += callback;
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            ColorButtonCollection = GetColorButtonCollection();
            ColorPickerBasicColorLabel = Properties.Resources.Text_Color;
            LabelBright = Properties.Resources.Text_Intensity;
            LabelHue = Properties.Resources.Text_Hue;
            VisibilityBasic = Visibility.Visible;
            HueThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            BorderHeight = 21;
            BorderWidth = 48;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            // Sliders start mid-range. Brightness is on a 0–100 scale that
            // SliderValueChangedProcess divides by 100.
            BrightValue = 50;
            HueValue = 50;

            // The RGB text entry passes each typed colour to OnRGBColorInput.
            ColorInputVM = new ColorInputControlViewModel(OnRGBColorInput, System.Windows.Controls.Orientation.Horizontal);
        }

        public IMenuItem ColorPickerBasicBtn
        {
            get { return _colorPickerBasicBtn; }
            set { SetProperty(ref _colorPickerBasicBtn, value); }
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
            set { SetProperty(ref _visibilityBasic, value); }
        }

        public SolidColorBrush SelectedBrush
        {
            get { return _selectedBrush; }
            set { SetProperty(ref _selectedBrush, value); }
        }

        public bool ViewVisibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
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
            set { SetProperty(ref _colorInputVM, value); }
        }

        public ObservableCollection<IMenuItem> LightingBackgroundImageCollection
        {
            get { return _lightingBackgroundImageCollection; }
            set { SetProperty(ref _lightingBackgroundImageCollection, value); }
        }

        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set { SetProperty(ref _commonButtonCollection, value); }
        }

        /// <summary>
        /// set AdvBasic data
        /// </summary>
        /// <param name="data"></param>
        public void SetStaticData(string data, int index = 0)
        {
            // Order matters: the zone's mode is restored before the colour is applied, because
            // UpdateColorPickerValue picks the Basic or Advanced branch from VisibilityBasic. The
            // buttons are synced last.
            ZoneIndex = index;
            // A zone seen for the first time takes the mode currently shown, which is that of the
            // previously loaded zone, and keeps it from then on.
            if (!BasicAdvStatusTable.ContainsKey(ZoneIndex))
            {
                BasicAdvStatusTable.Add(ZoneIndex, VisibilityBasic);
            }
            VisibilityBasic = BasicAdvStatusTable[ZoneIndex];

            // data must be a colour string the brush converter accepts. In Basic mode a preset is
            // checked only if its brush text equals data exactly, so "#FFFF0000" can match but
            // "#FF0000" cannot.
            UpdateColorPickerValue(data);
            ResumeVisibilityBasicValue();
        }

        public void RestoreToDefault()
        {
            // Only the per-zone memory is dropped. VisibilityBasic keeps its current value, and
            // each zone takes that value on its next SetStaticData call.
            BasicAdvStatusTable = new Dictionary<int, Visibility>();
        }

        private void ColorPickerSelChanged(string obj)
        {
            // obj is the MenuData of a mode button, the enum name "Basic" or "Advanced";
            // Enum.Parse throws on any other name.
            var sel = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), obj);
            ColorPickerSelChanged(sel);

            // Re-applies the current colour in the newly shown mode, so switching to Advanced
            // positions the sliders from it. SelectedBrush must already be set.
            UpdateColorPickerValue();
            // The indexer adds or overwrites, so this also records a zone not yet in the table.
            BasicAdvStatusTable[ZoneIndex] = VisibilityBasic;
            ColorInputVM.IsRGBTextBoxVisible = VisibilityBasic == Visibility.Collapsed;
        }

        private void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            // Any value other than Advanced falls back to Basic.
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
            // Negative slider values are clamped to zero; no upper bound is applied here.
            if (hValue < 0)
            {
                hValue = 0;
            }
            if (lValue < 0)
            {
                lValue = 0;
            }

            // Hue is rounded to a whole number with Math.Round's default midpoint-to-even rule:
            // 120.6 becomes 121 and 120.5 becomes 120.
            double h = Convert.ToDouble((int)Math.Round(hValue, 0));
            // Brightness moves from the slider's 0–100 scale to 0–1, so 50 becomes 0.5.
            var lTemp = lValue / 100;

            // The converter returns hex digits without a leading '#', which is added before
            // parsing into a brush.
            string hslColor = KBAdvColorConverter.ConvertHSLtoRGB(h, _saturationValue, lTemp);
            SolidColorBrush color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#" + hslColor);

            // Both thumbs and the selection share this one brush, so the thumbs show the chosen
            // colour.
            BrightThumbColor = color;
            HueThumbColor = color;
            SelectedBrush = color;
        }
        /// <summary>
        /// Reset visiblity value when ZoneMode is Static
        /// </summary>
        private void ResumeVisibilityBasicValue()
        {
            // Visibility.Visible has the value 0, so Visible means Basic mode. The two mode
            // buttons and the RGB text box follow the restored mode, and the text box shows only
            // in Advanced.
            bool IsBasic = VisibilityBasic == 0 ? true : false;
            ColorPickerBasicBtn.MenuChecked = IsBasic;
            ColorPickerAdvancedBtn.MenuChecked = !IsBasic;
            ColorInputVM.IsRGBTextBoxVisible = !IsBasic;
        }

        private void UpdateColorPickerValue()
        {
            // Passes the current brush through its text form, which the converter parses back to
            // the same colour.
            UpdateColorPickerValue(SelectedBrush.ToString());
        }

        private void UpdateColorPickerValue(string colorStr)
        {
            SelectedBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
            // In Basic mode, presets are checked when their brush text equals colorStr and
            // unchecked otherwise. No preset stays checked when the colour is not one of them.
            if (VisibilityBasic == 0)
            {
                foreach (ColorPickerMenuItem item in ColorButtonCollection)
                {
                    if (item.MenuColor.ToString().Equals(colorStr))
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
                // The sliders are positioned by converting the colour back to HSL; the slider
                // handlers skip these moves, so the colour is neither rounded nor reported.
                HueThumbColor = BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
                var color = HueThumbColor.Color;
                // Saturation is read from the colour first so later slider moves keep it. Hue and
                // brightness then become the slider positions.
                _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Saturation);
                _isUpdatingSliders = true;
                HueValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Hue);
                BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Brightness);
                _isUpdatingSliders = false;
            }

            // The text box is refreshed in both branches, so it shows the applied colour.
            ColorInputVM.UpdateRGBTextBox(SelectedBrush);
        }

        private void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_isUpdatingSliders)
            {
                return;
            }
            // The event source must be the hue Slider. Hue is read from it and brightness from the
            // stored BrightValue.
            var sliderHue = obj.Source as System.Windows.Controls.Slider;
            SliderValueChangedProcess(sliderHue.Value, BrightValue);
            // While typed RGB input is being applied, the text box is left as the user typed it.
            if (!_isTextInput)
            {
                ColorInputVM.UpdateRGBTextBox(SelectedBrush);
            }
            // Every user slider move is reported, so a drag sends one report per value change.
            if (ColorChangeEventHandler != null)
            {
                ColorChangeEventHandler(SelectedBrush.ToString());
            }
        }

        private void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_isUpdatingSliders)
            {
                return;
            }
            // Works like the hue handler: the event source must be the brightness Slider, and hue
            // comes from the stored HueValue.
            var sliderBright = obj.Source as System.Windows.Controls.Slider;
            SliderValueChangedProcess(HueValue, sliderBright.Value);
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
            // obj is the preset's MenuData, an entry of ColorPickerConsts.ColorList. The brush is
            // set first, so UpdateColorPickerValue checks the matching preset or moves the sliders
            // to it.
            SelectedBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj.ToString());

            UpdateColorPickerValue();
            ColorInputVM.UpdateRGBTextBox(SelectedBrush);
            if (ColorChangeEventHandler != null)
            {
                // Reports the preset string as listed, not the brush's #AARRGGBB text.
                ColorChangeEventHandler(obj);
            }
        }

        private void OnRGBColorInput(Color color)
        {
            // The flag must be set before UpdateColorPickerValue runs and cleared after it. Slider
            // handlers check it, though they skip the slider moves that update makes.
            _isTextInput = true;
            // Changes the colour of the existing brush instead of assigning a new one, so
            // SelectedBrush must already hold a brush.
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

        #region Basic && Advance ColorPicker
        private IMenuItem GetColorPickerBasicBtn()
        {
            // Starts checked, matching the Basic mode the constructor selects. Both mode buttons
            // share one command and one group and differ only in MenuData.
            return new MenuItem
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = AdvBasicGroupName
            };
        }

        private IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = AdvBasicGroupName
            };
        }

        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            var colorCollection = new ObservableCollection<IMenuItem>();

            // Adds one button per ColorPickerConsts.ColorList entry, in list order. Each button
            // carries its colour string as MenuData, which ColorPickerItemButtonClick receives.
            // The style lookup gives null if the application resources lack that key.
            foreach (var colorStr in ColorPickerConsts.ColorList)
            {
                colorCollection.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr),
                    MenuCommand = ColorClick,
                    MenuData = colorStr,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = CommonColorGroupName,
                    AutomationPropertyName = $"{colorStr}{Properties.Resources.Text_Color}"
                });
            }

            return colorCollection;
        }
        #endregion
    }
}
