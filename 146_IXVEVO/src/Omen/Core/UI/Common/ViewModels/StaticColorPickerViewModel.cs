/*
 * Backs a color picker with a Basic mode of preset color buttons and an Advanced mode of hue and
 * brightness sliders, plus an RGB/hex input view model. Each input path (preset click, hex input,
 * slider move, public UpdateColorPickerValue) ends in the SelectedColor setter, which ignores an
 * unchanged color, copies the brush to both slider thumbs and raises ColorChangedEvent. The
 * private UpdateColorPickerValue then works hue, saturation and brightness back out of that color
 * and re-checks the matching preset button. It sets the IsUpdatingColor flag meanwhile, so slider
 * updates it causes cannot write a color back. The mode buttons and preset buttons are built
 * lazily on first read.
 */
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Orientation = System.Windows.Controls.Orientation;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class StaticColorPickerViewModel : BindableBase, IKBBasicAdvBtnControlViewModel, IKBBasicAdvColorPickerControlViewModel
    {
        #region Field
        private IMenuItem _colorPickerBasicBtn;
        private IMenuItem _colorPickerAdvancedBtn;
        private DelegateCommand<string> _colorPickerClickCommand;
        private ObservableCollection<IMenuItem> _colorButtonCollection;
        /// <summary>
        /// Combined with groupNamePrefix to form the group name shared by the Basic and Advanced
        /// buttons, so pickers created with different prefixes keep separate groups.
        /// </summary>
        private const string BasicAdvBtnGroupName = "BasicAdv";
        private string _colorPickerBasicColorLabel = Resources.Text_Color;
        private double _borderWidth = 48;
        private double _borderHeight = 21;
        private string _labelHue = Resources.Text_Color;
        private string _lblBright = Resources.Text_Intensity;
        private Visibility _visibilityBasic;
        private SolidColorBrush _hueThumbColor;
        private SolidColorBrush _brightThumbColor;
        private string _hueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
        private string _brightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
        private double _brightValue;
        private double _hueValue;
        private DelegateCommand<string> _basicColorButtonClickCommand;
        private double _sliderWidth = 275;
        private double _basicBorderHeight;
        private ColorInputControlViewModel _colorInputVM;
        private SolidColorBrush _selectedColor;
        private bool _hueFocusable = true;
        private bool _brightFocusable = true;
        /// <summary>
        /// Set once by the constructor and prepended to every group name this class builds,
        /// including the preset buttons' "BasicColorBtn" group.
        /// </summary>
        protected string groupNamePrefix = string.Empty;
        /// <summary>
        /// Re-entrancy guard: true only while UpdateColorPickerValue pushes HSL values to the
        /// sliders; the SelectedColor setter discards any assignment made during that window.
        /// </summary>
        private bool IsUpdatingColor;

        /// <summary>
        /// Saturation fed to the HSL-to-RGB conversion when a slider moves. It starts at full (1)
        /// and is replaced by the saturation of the current color each time UpdateColorPickerValue
        /// runs, so slider moves keep the saturation of the last set color.
        /// </summary>
        protected double _saturationValue = 1;
        #endregion

        #region Constructor
        /// <summary>
        /// The hex/RGB input view model gets ColorChangedEventHandler as its callback, so typed
        /// colors enter through the same SelectedColor path as clicks and slider moves.
        /// </summary>
        public StaticColorPickerViewModel(string _groupNamePrefix, Orientation orientation = Orientation.Vertical)
        {
            groupNamePrefix = _groupNamePrefix;
            ColorInputVM = new ColorInputControlViewModel(ColorChangedEventHandler, orientation);
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(ob => OnBrightValueChanged(ob));
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(ob => OnHueValueChanged(ob));
        }
        #endregion

        #region Property
        public IMenuItem ColorPickerBasicBtn
        {
            get
            {
                // Built on first read with MenuChecked true, which matches the default
                // VisibilityBasic of Visible (the zero value of Visibility), so the picker opens
                // in Basic mode.
                if (_colorPickerBasicBtn == null)
                {
                    _colorPickerBasicBtn = new MenuItem()
                    {
                        MenuName = Resources.Text_Basic_Capital,
                        MenuCommand = ColorPickerClickCommand,
                        MenuData = "Basic",
                        MenuChecked = true,
                        MenuGroupName = groupNamePrefix + BasicAdvBtnGroupName,
                        MenuAutomationId = "LightingColorBasicButton"
                    };
                }
                return _colorPickerBasicBtn;
            }
            set { SetProperty(ref _colorPickerBasicBtn, value); }
        }

        public IMenuItem ColorPickerAdvancedBtn
        {
            get
            {
                if (_colorPickerAdvancedBtn == null)
                {
                    // MenuData "Advanced" is the string ColorPickerModeChanged parses into
                    // ColorPickerMode.Advanced when this button fires the shared command.
                    _colorPickerAdvancedBtn = new MenuItem()
                    {
                        MenuName = Resources.Text_Advanced_Capital,
                        MenuCommand = ColorPickerClickCommand,
                        MenuData = "Advanced",
                        MenuChecked = false,
                        MenuGroupName = groupNamePrefix + BasicAdvBtnGroupName,
                        MenuAutomationId = "LightingColorAdvancedButton"
                    };
                }
                return _colorPickerAdvancedBtn;
            }
            set { SetProperty(ref _colorPickerAdvancedBtn, value); }
        }

        public DelegateCommand<string> ColorPickerClickCommand
        {
            get
            {
                // Both mode buttons share this one command; the string it receives is the button's
                // MenuData.
                return _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerModeChanged));
            }
        }

        public string ColorPickerBasicColorLabel
        {
            get { return _colorPickerBasicColorLabel; }
            set { SetProperty(ref _colorPickerBasicColorLabel, value); }
        }

        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get
            {
                // First read fills the collection from ColorPickerConsts.ColorList;
                // CreateBasicColorPickerItems assigns it through the setter, so the null check
                // then passes.
                if (_colorButtonCollection == null)
                {
                    CreateBasicColorPickerItems(ColorPickerConsts.ColorList);
                }
                return _colorButtonCollection;
            }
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
            // Switching modes also flips the RGB text box of the input view model: hidden in Basic
            // mode, shown in any other mode.
            set
            {
                SetProperty(ref _visibilityBasic, value);
                if (VisibilityBasic == Visibility.Visible)
                {
                    ColorInputVM.IsRGBTextBoxVisible = false;
                }
                else
                {
                    ColorInputVM.IsRGBTextBoxVisible = true;
                }
                // Re-syncs the sliders and, when Basic mode is now visible, re-checks the preset
                // that matches the current color.
                UpdateColorPickerValue();
            }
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

        public double SliderWidth
        {
            get { return _sliderWidth; }
            set { SetProperty(ref _sliderWidth, value); }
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
        public DelegateCommand<string> BasicColorButtonClickCommand
        {
            get
            {
                return _basicColorButtonClickCommand ?? (_basicColorButtonClickCommand = new DelegateCommand<string>(BasicColorButtonClick));
            }
        }
        public double BasicBorderHeight
        {
            get { return _basicBorderHeight; }
            set { SetProperty(ref _basicBorderHeight, value); }
        }

        public ColorInputControlViewModel ColorInputVM
        {
            get { return _colorInputVM; }
            set { SetProperty(ref _colorInputVM, value); }
        }

        public SolidColorBrush SelectedColor
        {
            get { return _selectedColor; }
            private set
            {
                if (IsUpdatingColor) return; // Lock mechanism
                // Compares the Color values, not the brush instances. Two null brushes count as
                // equal and change nothing, but setting null over an existing brush passes and
                // raises the event with null.
                if (value?.Color != SelectedColor?.Color) // Prevent duplicate excution
                {
                    SetProperty(ref _selectedColor, value);
                    // Thumbs share the selected brush instance, so both slider thumbs show the
                    // chosen color.
                    HueThumbColor = BrightThumbColor = SelectedColor;
                    ColorChangedEvent?.Invoke(SelectedColor);
                }
            }
        }

        public bool HueFocusable
        {
            get { return _hueFocusable; }
            set { SetProperty(ref _hueFocusable, value); }
        }

        public bool BrightFocusable
        {
            get { return _brightFocusable; }
            set { SetProperty(ref _brightFocusable, value); }
        }
        #endregion

        public event OmenColorPickerChange<SolidColorBrush> ColorChangedEvent;

        #region Method
        protected virtual void ColorChangedEventHandler(Color color) // For Color input from hex code
        {
            // A new brush is always created here; the setter still skips it when its color equals
            // the current one.
            SelectedColor = new SolidColorBrush(color);
            UpdateColorPickerValue();
        }

        private void BasicColorButtonClick(string obj) // For Color input from IXVEVO preset color buttons
        {
            // The preset's MenuData string is parsed into a brush, so ColorPickerConsts.ColorList
            // entries must be strings the converter accepts.
            SelectedColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateColorPickerValue();
        }

        protected virtual void ColorPickerModeChanged(string obj)
        {
            // Enum.Parse throws on a string that names no ColorPickerMode member, so MenuData
            // values must match member names exactly.
            ColorPickerMode colorPickerMode = (ColorPickerMode)System.Enum.Parse(typeof(ColorPickerMode), obj);
            switch (colorPickerMode)
            {
                case ColorPickerMode.Basic:
                    VisibilityBasic = Visibility.Visible;
                    break;
                case ColorPickerMode.Advanced:
                    VisibilityBasic = Visibility.Collapsed;
                    break;
                // Any other defined mode falls back to Basic.
                default:
                    VisibilityBasic = Visibility.Visible;
                    break;
            }
        }

        protected virtual void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // Only the moved slider's value is read; the other channel comes from the bound
            // property, so a hue move keeps the current BrightValue.
            var slider = obj.Source as Slider;
            SliderValueChangedProcess(slider.Value, BrightValue);
        }

        protected virtual void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            var slider = obj.Source as Slider;
            SliderValueChangedProcess(this.HueValue, slider.Value);
        }

        /// <summary>
        /// Turns the slider pair into a color: negative inputs are clamped to 0 and hue is rounded
        /// to a whole number. Brightness is divided by 100, so the converter gets it as a 0–1
        /// fraction. Example: hue 120.6 and brightness 50 become h 121 and l 0.5, which are
        /// converted with the stored saturation.
        /// </summary>
        private void SliderValueChangedProcess(double hValue, double lValue)
        {
            if (hValue < 0) hValue = 0;
            if (lValue < 0) lValue = 0;
            double h = System.Convert.ToDouble((int)System.Math.Round(hValue, 0));
            double l = lValue / 100;
            System.Math.Round(l, 2); // Discard to use Math.Round()
            // The converter returns the color digits without a leading "#", which is added before
            // parsing on the next line.
            string color = KBAdvColorConverter.ConvertHSLtoRGB(h, _saturationValue, l);
            SelectedColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString($"#{color}"); // Design detail, in-house solution has precision issue.
            // The text box is refreshed here even when the setter ignored the new color during an
            // update, so it can show the slider result.
            ColorInputVM.UpdateRGBTextBox(SelectedColor);
        }

        /// <summary>
        /// Public entry for outside code, since the SelectedColor setter is private; it raises
        /// ColorChangedEvent when the color differs, then re-syncs the sliders and presets.
        /// </summary>
        public void UpdateColorPickerValue(SolidColorBrush brush)
        {
            SelectedColor = brush;
            UpdateColorPickerValue();
        }

        private void UpdateColorPickerValue() // For color state refresh refactoring
        {
            // Nothing to sync before any color has been set.
            if (SelectedColor == null) return;
            IsUpdatingColor = true;
            Color color = SelectedColor.Color;
            // All three HSL parts come from the same RGB bytes; saturation is stored for later
            // slider moves rather than shown.
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Brightness);
            
            ColorInputVM.UpdateRGBTextBox(SelectedColor);
            // Presets are only re-checked in Basic mode; in Advanced mode their checked state
            // stays as it was.
            if (VisibilityBasic == Visibility.Visible)
            {
                // Every item is cast to ColorPickerMenuItem, so the collection must contain only
                // that type.
                foreach (ColorPickerMenuItem item in ColorButtonCollection)
                {
                    // Matches by the brushes' text form, so only an exact ARGB match checks a
                    // preset and all others are unchecked; a slider-made color usually checks
                    // none.
                    item.MenuChecked = item.MenuColor.ToString().Equals(SelectedColor.ToString());
                }
            }
            // Cleared only on normal completion; an exception above would leave the flag set and
            // the SelectedColor setter ignoring input.
            IsUpdatingColor = false;
        }

        /// <summary>
        /// Builds a fresh collection and replaces the old one in one assignment, so bindings see a
        /// single property change. Every button runs BasicColorButtonClickCommand with its own
        /// color string and uses the shared prefixed group name.
        /// </summary>
        public void CreateBasicColorPickerItems(List<string> colorStringList)
        {
            var currentColorItems = new ObservableCollection<IMenuItem>();
            foreach (string colorString in colorStringList)
            {
                currentColorItems.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorString),
                    MenuCommand = BasicColorButtonClickCommand,
                    MenuData = colorString,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupNamePrefix + "BasicColorBtn",
                    AutomationPropertyName = colorString + Resources.Text_Color
                });
            }
            ColorButtonCollection = currentColorItems;
        }
        #endregion
    }
}
