/*
 * Drives a keyboard lighting color picker with two modes: a basic mode where one of a set of color
 * buttons is checked, and an advanced mode with hue and brightness sliders and an RGB input box.
 * Slider commands pass their values to SliderValueChangedProcess, which builds a color brush for
 * both thumbs and the RGB box. A color entered in the input control comes back through
 * ColorChangedEventHandler to UpdateColorPickerValue. In basic mode that method checks the
 * matching button; in advanced mode it turns the color back into slider positions. The
 * _isUpdatingColor flag keeps these two paths from feeding into each other, and small helpers
 * report analytics dimensions.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// ColorButtonCollection must be set before UpdateColorPickerValue runs in basic mode, since
    /// that loop walks it; selectedZoneItem is protected so subclasses can set the zone whose color
    /// the picker follows.
    /// </summary>
    public class KBLightingBaseViewModel : BindableBase, IKBBasicAdvBtnControlViewModel, IKBBasicAdvColorPickerControlViewModel
    {
        /// <summary>
        /// Starts at 208, the basic-mode height that ColorPickerSelChanged restores; advanced mode
        /// uses 112.
        /// </summary>
        private int _colorPickerSeperatorHeight = 208;
        private IMenuItem _colorPickerBasicBtn;
        private IMenuItem _colorPickerAdvancedBtn;
        private string _colorPickerBasicColorLabel;
        private ObservableCollection<IMenuItem> _colorButtonCollection;

        private double _borderWidth;
        private double _borderHeight;
        private string _labelHue; private string _lblBright;
        private Visibility _visibilityBasic;
        private SolidColorBrush _hueThumbColor;
        private SolidColorBrush _brightThumbColor;
        private string _hueSliderImage;
        private string _brightSliderImage;
        private double _brightValue;
        private double _hueValue;
        /// <summary>
        /// Set to true by both slider handlers and never cleared in this class, so it records that
        /// a slider has been moved at least once.
        /// </summary>
        protected bool bSliderValueChanged = false;
        protected SelectedZoneMenuItem selectedZoneItem;
        private ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        private bool _hueFocusable = true;
        private bool _brightFocusable = true;
        private double _sliderWidth = 275;
        private ColorInputControlViewModel _colorInputControlVM;
        /// <summary>
        /// Saturation used when building colors from the sliders. It starts at 1 and is replaced
        /// with the saturation of each color applied in advanced mode, so later slider moves keep
        /// that color's saturation.
        /// </summary>
        protected double _saturationValue = 1;
        /// <summary>
        /// True only while UpdateColorPickerValue writes thumb colors and slider values, so any
        /// slider change handled in that window does not overwrite the thumbs or the RGB box.
        /// </summary>
        private bool _isUpdatingColor;
        protected const int HpaDefaultEventValue = 1;
        /// <summary>
        /// Refreshed from the advanced button's checked state whenever ColorPickerAdvancedBtn is
        /// read; HPA_GetAdvancedSelectedValue reports it.
        /// </summary>
        protected bool HPA_AdvColorUsage = false;
        protected delegate void HPA_SetBasicDimensions();

        /// <summary>
        /// Optional hook that subclasses can assign; HPA_TryToSetBasicDimensionsForCommonUI calls
        /// it only when it is set.
        /// </summary>
        protected HPA_SetBasicDimensions hpa_SetBasicDimensionsForCommonUI;
        protected IAnalyticsService AnalyticsService { get; private set; }
        protected string Category = string.Empty;

        /// <summary>
        /// The input control is created with ColorChangedEventHandler as its callback, so colors
        /// typed there reach UpdateColorPickerValue; orientation is only passed on to that control.
        /// </summary>
        public KBLightingBaseViewModel(IAnalyticsService analyticsService, Orientation orientation = Orientation.Vertical)
        {
            this.AnalyticsService = analyticsService;
            ColorInputControlVM = new ColorInputControlViewModel(ColorChangedEventHandler, orientation);
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
        }

        /// <summary>
        /// Color.ToString gives the #AARRGGBB form. Button colors and zone brushes must print the
        /// same way for the string comparison in UpdateColorPickerValue to find a match.
        /// </summary>
        protected virtual void ColorChangedEventHandler(Color color)
        {
            UpdateColorPickerValue(color.ToString());
        }

        /// <summary>
        /// The moved slider supplies the new hue while brightness comes from the stored
        /// BrightValue; the brightness handler below mirrors this the other way round.
        /// </summary>
        protected virtual void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            bSliderValueChanged = true;
            var sliderValue = obj.Source as Slider;
            SliderValueChangedProcess(sliderValue.Value, BrightValue);
        }

        protected virtual void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            bSliderValueChanged = true;
            var sliderValue = obj.Source as Slider;
            SliderValueChangedProcess(HueValue, sliderValue.Value);
        }

        /// <summary>
        /// Builds a color from hue and lightness using the saved saturation. Negative values become
        /// 0, hue is rounded to a whole number, and brightness is divided by 100: hue 120.6 with
        /// brightness 50 gives hue 121 and lightness 0.5.
        /// </summary>
        private void SliderValueChangedProcess(double hValue, double lValue)
        {
            if (hValue < 0)
            {
                hValue = 0;
            }
            if (lValue < 0)
            {
                lValue = 0;
            }
            double hSetValue = Convert.ToDouble((int)Math.Round(hValue, 0));
            double lSetValue = lValue / 100.0;
            Math.Round(lSetValue, 2);
            // A # is prepended to the converter's hex digits before the string is parsed into a
            // brush.
            var color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(
                    "#" + KBAdvColorConverter.ConvertHSLtoRGB(hSetValue, _saturationValue, lSetValue)
                );
            // Skipped while UpdateColorPickerValue is applying a color, so the exact applied color
            // stays in the thumbs and RGB box rather than one rebuilt from slider positions.
            if (_isUpdatingColor == false)
            {
                BrightThumbColor = color;
                HueThumbColor = color;
                ColorInputControlVM.UpdateRGBTextBox(color);
            }
        }

        /// <summary>
        /// Takes the enum member name as a string; Enum.Parse throws for a name that is not a
        /// ColorPicker member.
        /// </summary>
        protected void ColorPickerSelChanged(string obj)
        {
            var mode = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), obj);
            ColorPickerSelChanged(mode);
        }

        /// <summary>
        /// Basic shows the button panel with separator height 208, Advanced hides it and uses 112,
        /// and any other value falls back to the Basic layout. Setting VisibilityBasic also flips
        /// the RGB box visibility.
        /// </summary>
        protected virtual void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            switch (obj)
            {               
                case (KeyboardLightingConsts.ColorPicker.Basic):
                    {                      
                            VisibilityBasic = Visibility.Visible;
                            ColorPickerSeperatorHeight = 208;
                        
                        break;
                    }
                case (KeyboardLightingConsts.ColorPicker.Advanced):
                    {
                        VisibilityBasic = Visibility.Collapsed;
                        ColorPickerSeperatorHeight = 112;
                        break;
                    }
                default:
                    {
                        VisibilityBasic = Visibility.Visible;
                        ColorPickerSeperatorHeight = 208;                         
                        break;
                    }

            }
        }

        /// <summary>
        /// Syncs the picker to the selected zone's current background color; does nothing when no
        /// zone is selected.
        /// </summary>
        protected void UpdateColorPickerValue()
        {
            if (selectedZoneItem == null)
                return;

            var targetColor = selectedZoneItem.MenuBackgroundBrush.ToString();
            UpdateColorPickerValue(targetColor);         
        }

        /// <summary>
        /// In basic mode, exactly the buttons whose color prints the same as colorStr are checked
        /// and all others are cleared, so an unmatched color leaves none checked. Every item in
        /// ColorButtonCollection must be a ColorPickerMenuItem, because the loop casts each one.
        /// </summary>
        protected void UpdateColorPickerValue(string colorStr)
        {
            if (VisibilityBasic == Visibility.Visible)
            {
                foreach (ColorPickerMenuItem cMenuItem in ColorButtonCollection)
                {                  
                    if (cMenuItem.MenuColor.ToString().Equals(colorStr))
                    {
                        cMenuItem.MenuChecked = true;                        
                    }
                    else
                    {
                        cMenuItem.MenuChecked = false;                       
                    }
                }
            }
            else
            {              
                // The flag stays set until the end, so any slider handling caused by the HueValue
                // and BrightValue writes below leaves the thumbs and RGB box alone.
                _isUpdatingColor = true;
                // Both thumbs share this one brush. Saturation, hue and brightness are then read
                // back from its RGB channels, so the sliders and later slider moves start from
                // this color.
                HueThumbColor = BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
                var color = HueThumbColor.Color;
                _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Saturation);
                HueValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Hue);
                BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Brightness);
                ColorInputControlVM.UpdateRGBTextBox(HueThumbColor);
                // The zone gets its own new brush parsed from the same string, and only when it
                // already has a brush.
                if (selectedZoneItem?.MenuBackgroundBrush != null)
                {
                    selectedZoneItem.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorStr);
                }
                _isUpdatingColor = false;
            }
        }

        public IMenuItem ColorPickerBasicBtn { get { return _colorPickerBasicBtn; } set { SetProperty(ref _colorPickerBasicBtn, value); } }



        /// <summary>
        /// Reading this property also records whether the advanced button is checked into
        /// HPA_AdvColorUsage.
        /// </summary>
        public IMenuItem ColorPickerAdvancedBtn
        {
            get
            {
                HPA_AdvColorUsage = _colorPickerAdvancedBtn.MenuChecked;
                return _colorPickerAdvancedBtn;
            }
            set { SetProperty(ref _colorPickerAdvancedBtn, value); }

        }

        public string ColorPickerBasicColorLabel { get { return _colorPickerBasicColorLabel; } set { SetProperty(ref _colorPickerBasicColorLabel, value); } }

        public ObservableCollection<IMenuItem> ColorButtonCollection { get { return _colorButtonCollection; } set { SetProperty(ref _colorButtonCollection, value); } }



        public double BorderWidth { get { return _borderWidth; } set { SetProperty(ref _borderWidth, value); } }
        public double BorderHeight { get { return _borderHeight; } set { SetProperty(ref _borderHeight, value); } }
        public string LabelHue { get { return _labelHue; } set { SetProperty(ref _labelHue, value); } }
        public string LabelBright { get { return _lblBright; } set { SetProperty(ref _lblBright, value); } }

        /// <summary>
        /// The RGB text box is shown only while the basic panel is not visible, which means in
        /// advanced mode.
        /// </summary>
        public Visibility VisibilityBasic
        {
            get
            {
                return _visibilityBasic;
            }
            set
            {
                SetProperty(ref _visibilityBasic, value);
                if (VisibilityBasic == Visibility.Visible)
                {
                    ColorInputControlVM.IsRGBTextBoxVisible = false;
                }
                else
                {
                    ColorInputControlVM.IsRGBTextBoxVisible = true;
                }
            }
        }

        public int ColorPickerSeperatorHeight { get { return _colorPickerSeperatorHeight; } set { SetProperty(ref _colorPickerSeperatorHeight, value); } }

        public SolidColorBrush HueThumbColor { get { return _hueThumbColor; } set { SetProperty(ref _hueThumbColor, value); } }
        public SolidColorBrush BrightThumbColor { get { return _brightThumbColor; } set { SetProperty(ref _brightThumbColor, value); } }
        
        public string HueSliderImage { get { return _hueSliderImage; } set { SetProperty(ref _hueSliderImage, value); } }
        public string BrightSliderImage { get { return _brightSliderImage; } set { SetProperty(ref _brightSliderImage, value); } }

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged { get; set; }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged { get; set; }

        public double BrightValue { get { return _brightValue; } set { SetProperty(ref _brightValue, value); } }

        public double HueValue { get { return _hueValue; } set { SetProperty(ref _hueValue, value); } }


        public ObservableCollection<IMenuItem> LightingBackgroundImageCollection { get { return _lightingBackgroundImageCollection; } set { SetProperty(ref _lightingBackgroundImageCollection, value); } }

		
				public ObservableCollection<IMenuItem> CommonButtonCollection { get { return _commonButtonCollection; } set { SetProperty(ref _commonButtonCollection, value); } }
		

		public bool HueFocusable { get { return _hueFocusable; } set { SetProperty(ref _hueFocusable, value); } }
        public bool BrightFocusable { get { return _brightFocusable; } set { SetProperty(ref _brightFocusable, value); } }
        public double SliderWidth { get { return _sliderWidth; } set { SetProperty(ref _sliderWidth, value); } }
        public ColorInputControlViewModel ColorInputControlVM
        {
            get
            {
                return _colorInputControlVM;
            }
            set
            {
                SetProperty(ref _colorInputControlVM, value);
            }
        }

        /// <summary>
        /// Sets the analytics category to the keyboard lighting module and records the module, the
        /// submodule Keyboard and the lighting mode Animation as custom dimensions.
        /// </summary>
        protected void HPA_SetDragonLightingKeyboardAnimationModeBasicDimensionsForCommonUI()
        {
            Category = GaConstants.AccessoryKeyboardLightingModuleName;
            ModuleAnalyticsBase.SetCustomDimension(string.Empty, CommonUiAnalytics.CommonAccessoryAnalytics.CustomDimensionNameModuleName, Category, false);
            ModuleAnalyticsBase.SetCustomDimension(string.Empty, CommonUiAnalytics.CommonAccessoryAnalytics.CustomDimensionNameSubModuleName, "Keyboard", false);
            ModuleAnalyticsBase.SetCustomDimension(string.Empty, CommonUiAnalytics.AccessoryLightingAnalytics.CustomDimensionNameLightingMode, "Animation", false);
        }

        protected void HPA_TryToSetBasicDimensionsForCommonUI()
        {
            hpa_SetBasicDimensionsForCommonUI?.Invoke();
        }

        /// <summary>
        /// Reports, as Yes or No, the advanced usage captured at the last read of
        /// ColorPickerAdvancedBtn, not the button's live state.
        /// </summary>
        protected string HPA_GetAdvancedSelectedValue()
        {
            if (!HPA_AdvColorUsage)
            {
                return "No";
            }
            else
            {
                return "Yes";
            }
        }
    }
}
