/*
 * Panel for the static-color mode, offering preset color buttons plus hue and brightness sliders.
 * The constructor builds the Basic/Advanced toggle and the color buttons, then sets labels and
 * slider defaults. Clicking a preset color always publishes a BaseLightingObject for the current
 * zone. Slider changes are published only while _canSendColor is true. The mouse-button command
 * and the navigation-key handler set that flag, so other slider moves only repaint the
 * selected-zone swatch. On a zone change the base loads the zone's data first, then this class
 * restores the picker mode, paints the swatch from the stored color and calls
 * UpdateColorPickerValue.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Modularity;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMouseLightingModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Converter;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class MouseStaticModeControlViewModel : MouseBaseControlViewModel
    {
        private IAccessoryMouseLightingControlModel _lightingModel;
        /// <summary>
        /// Gate for publishing slider colors. MouseLeftButtonClicked sets and clears it, while
        /// KeyInput can only set it.
        /// </summary>
        private bool _canSendColor;

        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonCommand;
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonCommand => _mouseLeftButtonCommand ?? (_mouseLeftButtonCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonClicked));

        private DelegateCommand<KeyEventArgs> _keyInputCommand;
        public DelegateCommand<KeyEventArgs> KeyInputCommand => _keyInputCommand ?? (_keyInputCommand = new DelegateCommand<KeyEventArgs>(KeyInput));

        private DelegateCommand<string> _colorClick;
        protected DelegateCommand<string> ColorClick => _colorClick ?? (_colorClick = new DelegateCommand<string>(ColorPickerItemButtonClick));

        #region Color Button Block
        private KeyboardLightingConsts.ColorPicker _curColorPicker;
        public KeyboardLightingConsts.ColorPicker CurrColorPicker
        {
            get { return _curColorPicker; }
            set { _curColorPicker = value; }
        }

        /// <summary>
        /// Static, so one value is shared by every instance. It copies the inherited
        /// HPA_AdvColorUsage at construction and after each picker mode change.
        /// </summary>
        public static bool HPA_AdvColorUsageInAccessoryMouseLighting = false;
        #endregion Color Button Block

        public MouseStaticModeControlViewModel(IAnalyticsService analyticsService, IAccessoryMouseLightingControlModel lightingModel)
            : base(analyticsService, lightingModel, AccessoryMouseLightingConsts.MouseMode.Static)
        {
            _lightingModel = lightingModel;
            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            // GetColorButtonCollection reads ColorClick, which creates its command on first use,
            // so this order needs no extra setup.
            ColorButtonCollection = GetColorButtonCollection();

            ColorPickerMenuLabel = Resources.Text_Color;
            ColorPickerBasicColorLabel = Resources.Text_Color;
            LabelBright = Resources.Text_Brightness;
            LabelHue = Resources.Text_Hue;
            VisibilityBasic = Visibility.Visible;
            // Both thumbs start on the same green as HueBrightnessDefaultColor, here written as a
            // literal.
            HueThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#02ff20");
            BorderHeight = AccessoryMouseLightingConsts.LabelSliderSpaceHeight;
            BorderWidth = AccessoryMouseLightingConsts.HueBrightnessWidth;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            BrightValue = AccessoryMouseLightingConsts.HueBrightnessDefaultValue;
            HueValue = AccessoryMouseLightingConsts.HueBrightnessDefaultValue;
            // Copies the inherited setting into the shared static field only after all the other
            // defaults above have been assigned.
            HPA_AdvColorUsageInAccessoryMouseLighting = HPA_AdvColorUsage;
        }

        public IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = AccessoryMouseLightingConsts.BasicAdvGropupName
            };
        }

        public IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = AccessoryMouseLightingConsts.BasicAdvGropupName
            };
        }

        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> result = new ObservableCollection<IMenuItem>();

            // Creates one button per entry in ColorPickerConsts.ColorList, in list order. Each
            // button carries its color string as MenuData, which ColorClick receives. If the style
            // key is missing, the "as" cast gives a null style.
            foreach (string colorString in ColorPickerConsts.ColorList)
            {
                result.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorString),
                    MenuCommand = ColorClick,
                    MenuData = colorString,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = AccessoryMouseLightingConsts.ColorButtonsGroupName
                });
            }
            return result;
        }

        /// <summary>
        /// Order matters: the base runs first so that CurrentZone and CurrentLightingObj refer to
        /// the new zone before the picker mode is restored and the swatch is painted from its Data.
        /// </summary>
        protected override void UIControlZoneChange(ZoneData obj)
        {
            base.UIControlZoneChange(obj);
            ResumeVisibilityBasicValue();
            selectedZoneItem.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(this.CurrentLightingObj.Data.ToString());
            UpdateColorPickerValue();
        }

        /// <summary>
        /// Builds an item that has only a style taken from application resources, with no command
        /// or data attached.
        /// </summary>
        public IMenuItem GetColorPickerCancelButton()
        {
            return new MenuItem
            {
                MenuStyle = Application.Current.Resources["MouseColorPickerCancelButtonStyle"] as Style
            };
        }

        /// <summary>
        /// obj must match a ColorPicker member name such as "Basic" or "Advanced", or Enum.Parse
        /// throws. The parsed value is stored and then published on the ColorPicker event channel.
        /// </summary>
        private void PickerModeClick(string obj)
        {
            KeyboardLightingConsts.ColorPicker e = (KeyboardLightingConsts.ColorPicker)System.Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), obj);
            this.CurrColorPicker = e;
            AccessoryMouseLightingEvents<KeyboardLightingConsts.ColorPicker>.Instance.Publish(this.CurrColorPicker);
        }

        #region Basic Color Picker
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            // The color is sent only while a mouse press or navigation key has set the flag; the
            // swatch below is repainted in either case.
            if (_canSendColor)
            {
                AccessoryMouseLightingEvents<BaseLightingObject>.Instance.Publish(new BaseLightingObject
                {
                    LightingZone = CurrentZone,
                    Mode = MyMode,
                    Data = HueThumbColor.ToString()
                });
            }
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
        }

        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            if (_canSendColor)
            {
                AccessoryMouseLightingEvents<BaseLightingObject>.Instance.Publish(new BaseLightingObject
                {
                    LightingZone = CurrentZone,
                    Mode = MyMode,
                    Data = HueThumbColor.ToString()
                });
            }
            selectedZoneItem.MenuBackgroundBrush = BrightThumbColor;
        }
        #endregion

        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            // The base switches the picker first, then the picker values are updated and the
            // shared static flag is synced to the new state.
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
            HPA_AdvColorUsageInAccessoryMouseLighting = HPA_AdvColorUsage;
        }

        private void MouseLeftButtonClicked(MouseButtonEventArgs args)
        {
            // A Pressed state sets the flag and any other state clears it, so slider drags are
            // sent only while the left button is down.
            _canSendColor = args.ButtonState == MouseButtonState.Pressed;
        }

        private void KeyInput(KeyEventArgs args)
        {
            // Keyboard Left	0x25
            // Keyboard Right	0x27
            // Keyboard Down	0x28
            // Keyboard Up		0x26
            // PageUP			0x21
            // PageDown			0x22
            // Home				0x24
            // End				0x23

            if (_canSendColor)
                return;

            // This is reached only when the flag is false, so this branch leaves it false. Once
            // the flag is true the method returns earlier, so only MouseLeftButtonClicked can
            // clear it again.
            if (args.IsUp)
            {
                _canSendColor = false;
                return;
            }

            if (args.IsDown)
            {
                // Any of the eight navigation keys turns sending on; Key.Next and Key.Prior are
                // Page Down and Page Up. The check reads the live keyboard state instead of
                // args.Key, so a held arrow key counts even when a different key raised the event.
                if (Keyboard.IsKeyDown(Key.Left)
                    || Keyboard.IsKeyDown(Key.Right)
                    || Keyboard.IsKeyDown(Key.Up)
                    || Keyboard.IsKeyDown(Key.Down)
                    || Keyboard.IsKeyDown(Key.Next)
                    || Keyboard.IsKeyDown(Key.Prior)
                    || Keyboard.IsKeyDown(Key.Home)
                    || Keyboard.IsKeyDown(Key.End))

                    _canSendColor = true;
            }
        }
    }
}
