using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Base of the basic/advanced colour picker that a lighting page hosts in its
    /// "BasicAdvColorPickerRegion" (049 TyphonColorPickerControlViewModel derives from it).
    /// The page and the picker talk only through CommonColorPickerEvents: on navigation the picker
    /// asks for its settings (string message), the page answers with CommonColorPickerData (handed
    /// to ReceivedData), and every colour the user picks is published as a SolidColorBrush.
    /// </summary>
    public class BasicAdvColorPickerControlViewModel : BindableBase, INavigationAware
    {
        #region Field
        /// <summary>
        /// Message sent to the hosting page to ask for the initial picker data.
        /// </summary>
        public const string InitColorPickerRequest = "InitColorPicker";

        protected IRegionManager _regionManager;
        protected SolidColorBrush _color;
        private IMenuItem _colorPickerBasicBtn;
        private IMenuItem _colorPickerAdvancedBtn;
        private ObservableCollection<IMenuItem> _colorButtonCollection;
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
        private DelegateCommand<string> _colorPickerClickCommand;

        /// <summary>
        /// Set while UpdateColorPickerValue pushes values into the sliders, so the slider
        /// callbacks do not publish the colour back.
        /// </summary>
        private bool _isUpdatingColor;

        /// <summary>
        /// Saturation is not set from a slider; it comes from the last colour refresh.
        /// </summary>
        protected double _saturationValue = 1;
        #endregion

        #region Constructor
        public BasicAdvColorPickerControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }
        #endregion

        #region Property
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
            set
            {
                SetProperty(ref _visibilityBasic, value);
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
            get { return _basicColorButtonClickCommand ?? (_basicColorButtonClickCommand = new DelegateCommand<string>(BasicColorButtonClick)); }
        }

        public DelegateCommand<string> ColorPickerClickCommand
        {
            get { return _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerModeChanged)); }
        }
        #endregion

        #region Builders
        /// <summary>
        /// One preset button per colour of ColorPickerConsts.ColorList, in one radio group.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            var items = new ObservableCollection<IMenuItem>();
            foreach (string colorString in ColorPickerConsts.ColorList)
            {
                items.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorString),
                    MenuCommand = BasicColorButtonClickCommand,
                    MenuData = colorString,
                    MenuStyle = Application.Current?.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName,
                    AutomationPropertyName = colorString + Resources.Text_Color
                });
            }
            return items;
        }

        protected IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Basic_Capital,
                MenuCommand = ColorPickerClickCommand,
                MenuData = ColorPickerMode.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };
        }

        protected IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Advanced_Capital,
                MenuCommand = ColorPickerClickCommand,
                MenuData = ColorPickerMode.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }
        #endregion

        #region Method
        /// <summary>
        /// Handles the CommonColorPickerData the hosting page sends. The base does nothing.
        /// </summary>
        protected virtual void ReceivedData(CommonColorPickerData data)
        {
        }

        private void BasicColorButtonClick(string obj)
        {
            _color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateColorPickerValue();
            PublishColor();
        }

        protected virtual void ColorPickerModeChanged(string obj)
        {
            ColorPickerMode colorPickerMode = (ColorPickerMode)System.Enum.Parse(typeof(ColorPickerMode), obj);
            VisibilityBasic = colorPickerMode == ColorPickerMode.Advanced ? Visibility.Collapsed : Visibility.Visible;
        }

        protected virtual void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            var slider = obj.Source as Slider;
            SliderValueChangedProcess(slider.Value, BrightValue);
        }

        protected virtual void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            var slider = obj.Source as Slider;
            SliderValueChangedProcess(HueValue, slider.Value);
        }

        /// <summary>
        /// Hue is rounded to a whole degree and brightness is scaled from 0-100 to 0-1.
        /// </summary>
        private void SliderValueChangedProcess(double hValue, double lValue)
        {
            if (_isUpdatingColor) return;
            if (hValue < 0) hValue = 0;
            if (lValue < 0) lValue = 0;
            double h = System.Math.Round(hValue, 0);
            double l = lValue / 100;
            string color = KBAdvColorConverter.ConvertHSLtoRGB(h, _saturationValue, l);
            _color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString($"#{color}");
            HueThumbColor = BrightThumbColor = _color;
            PublishColor();
        }

        private void PublishColor()
        {
            CommonColorPickerEvents<SolidColorBrush>.Instance.Publish(_color);
        }

        /// <summary>
        /// Moves the sliders, thumbs and preset checks to the current colour (_color).
        /// </summary>
        protected void UpdateColorPickerValue()
        {
            if (_color == null) return;
            _isUpdatingColor = true;
            Color color = _color.Color;
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Brightness);
            HueThumbColor = BrightThumbColor = _color;
            if (ColorButtonCollection != null)
            {
                foreach (IMenuItem item in ColorButtonCollection)
                {
                    if (item is ColorPickerMenuItem colorItem)
                    {
                        colorItem.MenuChecked = colorItem.MenuColor.ToString().Equals(_color.ToString());
                    }
                }
            }
            _isUpdatingColor = false;
        }
        #endregion

        #region INavigationAware
        /// <summary>
        /// Listens to the hosting page while shown and asks it for the initial data.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            CommonColorPickerEvents<CommonColorPickerData>.Instance.Subscribe(ReceivedData);
            CommonColorPickerEvents<string>.Instance.Publish(InitColorPickerRequest);
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            CommonColorPickerEvents<CommonColorPickerData>.Instance.Unsubscribe(ReceivedData);
        }
        #endregion
    }
}
