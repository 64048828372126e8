/*
 * A data bag of public fields that carries a colour picker's setup: labels, current and thumb
 * colours, slider images, value-changed commands, speed labels, mode values and visibility flags.
 * Being plain fields, they raise no change notification, so a later change is not announced to
 * anything.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Prism.Commands;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class CommonColorPickerData
    {

        public Broadcaster Broadcaster;
        public string ControlName;

        public string Message;

        public SolidColorBrush Color;

        public IMenuItem ColorPickerBasicBtn;

        public IMenuItem ColorPickerAdvancedBtn;

        public string ColorPickerBasicColorLabel;

        public ObservableCollection<IMenuItem> ColorButtonCollection;

        public string LabelHue;

        public string LabelBright;

        public string LabelBasic;

        public string LabelAdvanced;

        public Visibility VisibilityBasic;

        public SolidColorBrush HueThumbColor;

        public string HueSliderImage;

        public SolidColorBrush BrightThumbColor;

        public string BrightSliderImage;

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged;

        /// <summary>
        /// The bright value changed event
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged;

        /// <summary>
        /// Nullable and null by default, so readers must handle the case where no speed is set.
        /// </summary>
        public KeyboardLightingConsts.LedRunSpeed? Speed = null;

        public string SpeedMenuLabel;

        public string SlowMenuLabel;

        public string MediumMenuLabel;

        public string FastMenuLabel;

        /// <summary>
        /// This and the other visibility flags below start false; the sender has to set each one it
        /// wants to be true.
        /// </summary>
        public bool BasicAdvColorPickerVisible = false;

        public bool OtherSettingVisible = false;

        public bool AddDelColorButtonsVisible = false;

        public bool SchemeButtonsVisible = false;

        public bool SystemVitalsThemeButtonsVisible = false;

        public bool SystemVitalsSchemeButtonsVisible = false;

        public bool InnerBasicAdvBtnVisible = false;

        public bool OutterBasicAdvBtnVisible = false;

        /// <summary>
        /// The border height
        /// </summary>
        public double BorderHeight = 21;

        /// <summary>
        /// The border width
        /// </summary>
        public double BorderWidth = 48;

        /// <summary>
        /// The bright value default 50
        /// </summary>
        public double BrightValue = 50;

        /// <summary>
        /// The hue value default 50
        /// </summary>
        public double _hueValue = 50;

        /// <summary>
        /// Not initialized here, so it stays null until it is assigned.
        /// </summary>
        public SolidColorBrush[] StageButtonColor;

        public string TrebleBass;

        public int SystemVitalMode;

        public int SystemVitalPreset;

        public KeyboardLightingConsts.ColorPicker BasicAdvMode;

        /// <summary>
        /// Off by default.
        /// </summary>
        public bool EnableMouseLeftUpCommand = false;
    }
}
