/*
 * Backs a keyboard lighting page whose zones are grouped into buttons, for one lighting mode per
 * instance. A zone-button click selects a group, outlines it and shows the colour picker. A
 * colour-picker click then either recolours the selected group or runs a common button action
 * (Restore, Discard, Apply, Cancel). In advanced mode, the hue and brightness sliders rebuild the
 * colour through HSL. State shared across the handlers is the selected group, the group collection
 * (whose first button's MenuBrush holds each zone's colour), and this instance's mode, which
 * several handlers compare with the model's current mode so that events for other modes are
 * ignored. Derived classes supply sending, reverting and default-restoring of colours through the
 * empty virtual hooks.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.FourZoneModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.FourZoneModule.ViewModels
{
    /// <summary>
    /// Base view model for one lighting mode's page; the mode given to the constructor decides
    /// which zone and refresh events this instance acts on, and whether Off-mode index shifting
    /// applies to its common buttons.
    /// </summary>
    public class FourZoneBaseControlViewModel : BindableBase, IFourZoneColorPickerViewModel, IKBBasicAdvBtnControlViewModel, IKBBasicAdvColorPickerControlViewModel
    {
        /// <summary>
        /// Raised with true or false to show or hide the picker; DisplayColorPicker decides whether
        /// a request is forwarded, based on the number of zone groups.
        /// </summary>
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;
        
        /// <summary>
        /// Both slider commands end in SliderValueChangedProcess, each pairing its slider's new
        /// value with the other slider's bound value.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged { get; set; }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged { get; set; }

        public bool IsAnimation { get; set; } = true;

        /// <summary>
        /// Stays false while UpdateHueBrightnessSlider writes HueValue and BrightValue, so slider
        /// commands caused by those writes do not rebuild the colour; it also starts false, so the
        /// sliders do nothing until a zone colour has been loaded into them.
        /// </summary>
        private bool _isUpdateDone = false;
        /// <summary>
        /// Read for its current mode in the mode checks and for IsAdvancedColor in analytics.
        /// </summary>
        protected IFourZoneModel _fourZoneModel;
        /// <summary>
        /// The mode this instance serves; compared with the model's current mode in
        /// RefreshLastSetting, ModeChange and LightingZoneButtonEventHandler, and checked for Off
        /// when indexing common buttons.
        /// </summary>
        protected FourZoneConsts.FourZoneModeSetting _lightingMode;
        /// <summary>
        /// None means no group is selected; GetZoneColor and GetZoneButtonCollection return null
        /// for None, so colour and border updates then do nothing.
        /// </summary>
        private FourZoneConsts.FourZoneGroup _selectedZoneGroup = FourZoneConsts.FourZoneGroup.None;

        /// <summary>
        /// The instance of <see cref="LightStudioHelper" />
        /// </summary>
        public LightStudioHelper LightStudioHelper { get; private set; }

        /// <summary>
        /// The instance of <see cref="WindowsLightingHelper" />
        /// </summary>
        public WindowsLightingHelper  WindowsLightingHelper { get; private set; }
        /// <summary>
        /// The helpers are created after the commands and the subscription; both receive
        /// SharedConfigsChangedHandler as their callback.
        /// </summary>
        public FourZoneBaseControlViewModel(IFourZoneModel fourZoneModel, FourZoneConsts.FourZoneModeSetting mode)
        {
            _fourZoneModel = fourZoneModel;
            _lightingMode = mode;            
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
            // Whenever default data is published, RefreshLastSetting runs, but only the instance
            // whose mode is the model's current one resends its colours.
            OmenPubSubEventBase< FourZoneEvents< FourZoneDefaultData>, FourZoneDefaultData>.Instance.Subscribe(RefreshLastSetting);
            this.LightStudioHelper = new LightStudioHelper("FourZoneKb", this.SharedConfigsChangedHandler);
            this.WindowsLightingHelper = new WindowsLightingHelper("FourZoneKb", this.SharedConfigsChangedHandler);
        }
        private ObservableCollection<FourZoneGroups> _zoneButtonGroupCollection;
        /// <summary>
        /// Indexed by the integer value of FourZoneGroup; in each group, the first button's
        /// MenuBrush is treated as that zone's colour.
        /// </summary>
        public ObservableCollection<FourZoneGroups> ZoneButtonGroupCollection
        {
            get
            {
                return _zoneButtonGroupCollection;
            }
            set
            {
                SetProperty(ref _zoneButtonGroupCollection, value);
            }
        }
        protected FourZoneConsts.FourZoneColorPickerSetting _colorPickerMode = FourZoneConsts.FourZoneColorPickerSetting.None;
        private string _colorPickerMenuLabel;
        private string _colorPickerDesMenuLabel;
        private IMenuItem _colorPickerCancelButton;
        public string ColorPickerMenuLabel
        {
            get
            {
                return _colorPickerMenuLabel;
            }
            set
            {
                SetProperty(ref _colorPickerMenuLabel, value);
            }
        }
        public string ColorPickerDesMenuLabel
        {
            get
            {
                return _colorPickerDesMenuLabel;
            }
            set
            {
                SetProperty(ref _colorPickerDesMenuLabel, value);
            }
        }
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        /// <summary>
        /// Indexed by the CommonButtons value, shifted down by two in Off mode (see
        /// DisplayCommonButton).
        /// </summary>
        public virtual ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get
            {
                return _commonButtonCollection;
            }
            set
            {
                SetProperty(ref _commonButtonCollection, value);
            }
        }
        public IMenuItem ColorPickerCancelButton
        {
            get
            {
                return _colorPickerCancelButton;
            }
            set
            {
                SetProperty(ref _colorPickerCancelButton, value);
            }
        }
        private ObservableCollection<IMenuItem> _colorButtonCollection;
        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get
            {
                return _colorButtonCollection;
            }
            set
            {
                SetProperty(ref _colorButtonCollection, value);
            }
        }
        private FourZoneKbMenuItem _keyboardBlankImage;
        public FourZoneKbMenuItem KeyboardBlankImage
        {
            get
            {
                return _keyboardBlankImage;
            }
            set
            {
                SetProperty(ref _keyboardBlankImage, value);
            }
        }
        private IMenuItem _basicBtn;
        private IMenuItem _colorPickerAdvancedBtn;

        /// <summary>
        /// Gets or sets the Basic Color Button
        /// </summary>
        public IMenuItem ColorPickerBasicBtn
        {
            get
            {
                return _basicBtn;
            }
            set
            {
                this.SetProperty(ref _basicBtn, value, nameof(ColorPickerBasicBtn));
            }
        }

        /// <summary>
        /// Gets or sets the Advanced Color Button
        /// </summary>
        public IMenuItem ColorPickerAdvancedBtn
        {
            get
            {
                return _colorPickerAdvancedBtn;
            }
            set
            {
                this.SetProperty(ref _colorPickerAdvancedBtn, value, nameof(ColorPickerAdvancedBtn));
            }
        }
        private string _basiccolorPickerMenuLabel;
        private string _labelHue;
        private string _labelBright;
        private double _borderHeight;
        private double _borderWidth;
        /// <summary>
        /// Visible means the basic swatches are shown; any other value means advanced mode, which
        /// is when the hue and brightness sliders are kept in sync with the selected zone.
        /// </summary>
        private Visibility _visibilityBasic;
        private SolidColorBrush _hueThumbColor;
        private SolidColorBrush _brightThumbColor;
        private string _hueSliderImage;
        private string _brightSliderImage;
        /// <summary>
        /// SliderValueChangedProcess divides this value by 100, so 50 becomes lightness 0.5.
        /// </summary>
        private double _brightValue;
        /// <summary>
        /// SliderValueChangedProcess rounds this value to a whole number before converting it to
        /// RGB.
        /// </summary>
        private double _hueValue;

        /// <summary>
        /// Gets or sets the HueValue
        /// </summary>
        public double HueValue
        {
            get
            {
                return _hueValue;

            }
            set
            {
                this.SetProperty(ref _hueValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the BrightValue
        /// </summary>
        public double BrightValue
        {
            get
            {
                return _brightValue;
            }
            set
            {
                this.SetProperty(ref _brightValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the BrightSliderImage
        /// </summary>
        public string BrightSliderImage
        {
            get
            {
                return _brightSliderImage;
            }
            set
            {
                this.SetProperty(ref _brightSliderImage, value);
            }
        }


        /// <summary>
        /// Gets or sets the HueSliderImage
        /// </summary>
        public string HueSliderImage
        {
            get
            {
                return _hueSliderImage;
            }
            set
            {
                this.SetProperty(ref _hueSliderImage, value);
            }
        }


        /// <summary>
        /// Gets or sets the HueThumbColor
        /// </summary>
        public SolidColorBrush HueThumbColor
        {
            get
            {
                return _hueThumbColor;
            }
            set
            {
                this.SetProperty(ref _hueThumbColor, value);
            }
        }

        /// <summary>
        /// Gets or sets the BrightThumbColor
        /// </summary>
        public SolidColorBrush BrightThumbColor
        {
            get
            {
                return _brightThumbColor;
            }
            set
            {
                this.SetProperty(ref _brightThumbColor, value);
            }
        }
        public Visibility VisibilityBasic
        {
            get
            {
                return _visibilityBasic;
            }
            set
            {
                this.SetProperty(ref _visibilityBasic, value);
            }
        }

        /// <summary>
        /// Gets or sets the BorderWidth
        /// </summary>
        public double BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                this.SetProperty(ref _borderWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets the BorderHeight
        /// </summary>
        public double BorderHeight
        {
            get
            {
                return _borderHeight;
            }
            set
            {
                this.SetProperty(ref _borderHeight, value);
            }
        }


        /// <summary>
        /// Gets or sets the LabelBright
        /// </summary>
        public string LabelBright
        {
            get
            {
                return _labelBright;
            }
            set
            {
                this.SetProperty(ref _labelBright, value);
            }
        }


        /// <summary>
        /// Gets or sets the LabelHue
        /// </summary>
        public string LabelHue
        {
            get
            {
                return _labelHue;
            }
            set
            {
                this.SetProperty(ref _labelHue, value);
            }
        }


        /// <summary>
        /// Gets or sets the ColorPickerBasicColorLabel
        /// </summary>
        public string ColorPickerBasicColorLabel
        {
            get
            {
                return _basiccolorPickerMenuLabel;
            }
            set
            {
                this.SetProperty(ref _basiccolorPickerMenuLabel, value);
            }
        }
        private bool _hueFocusable = true;
        public bool HueFocusable
        {
            get
            {
                return _hueFocusable;
            }
            set
            {
                SetProperty(ref _hueFocusable, value);
            }
        }
        private bool _brightFocusable = true;
        public bool BrightFocusable
        {
            get
            {
                return _brightFocusable;
            }
            set
            {
                SetProperty(ref _brightFocusable, value);
            }
        }
        /// <summary>
        /// Changing this also changes which events this instance responds to, because the handlers
        /// compare the model's current mode with this value.
        /// </summary>
        public FourZoneConsts.FourZoneModeSetting LightingMode
        {
            get
            {
                return _lightingMode;
            }
            set
            {
                SetProperty(ref _lightingMode, value);
            }
        }
        /// <summary>
        /// Called for every published FourZoneDefaultData; the payload is not used, and only the
        /// instance matching the model's current mode pushes its colours.
        /// </summary>
        protected virtual void RefreshLastSetting(FourZoneDefaultData obj)
        {
            if(_fourZoneModel.CurrentFourZoneModeSetting == _lightingMode)
            {
                SendSetColorCMD();
            }
        }
        /// <summary>
        /// Does nothing while the model's current mode is this instance's own; otherwise, a switch
        /// to Off hides the picker, which also removes the selection border and disables Discard
        /// and Apply.
        /// </summary>
        protected virtual void ModeChange(FourZoneConsts.FourZoneModeSetting obj)
        {
            if (_fourZoneModel.CurrentFourZoneModeSetting == _lightingMode)
            {
                return;
            }
            if (obj == FourZoneConsts.FourZoneModeSetting.Off)
            {
                DisplayColorPicker(false);
            }
        }
        /// <summary>
        /// Discard and Cancel both revert through RestoreZoneColorInfo and differ only in the
        /// analytics event they report; Restore and Apply both persist the mode and publish
        /// ProfileSettingsSavedEvent.
        /// </summary>
        private void DoButtonAction(FourZoneConsts.CommonButtons action)
        {
            switch (action)
            {
                case FourZoneConsts.CommonButtons.Restore:                
                    RestoreDefaultZoneColor();
                    // Once the defaults are back in place, Restore has nothing left to undo, so it
                    // is disabled.
                    DisplayCommonButton(FourZoneConsts.CommonButtons.Restore, false);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    FourZoneHelper.WriteDefaultModeToStorage((int)_lightingMode);
                    this.HPA_StaticModeRestore();
                    break;
                case FourZoneConsts.CommonButtons.Discard:
                    RestoreZoneColorInfo();                    
                    this.HPA_StaticModeDiscard();
                    break;
                case FourZoneConsts.CommonButtons.Apply:
                    // If there's a different behavior for each mode, move this to the individual derived classes
                    FourZoneHelper.WriteDefaultModeToStorage((int)_lightingMode);
                    SendSetColorCMD();
                    // Restore is enabled only when the applied colours differ from the static-mode
                    // defaults; this branch never disables it.
                    if (!IsDefaultColors())
                    {
                        DisplayCommonButton(FourZoneConsts.CommonButtons.Restore, true);
                    }
                    // Any mode other than Static is reported as an Off-mode apply.
                    if (_lightingMode == FourZoneConsts.FourZoneModeSetting.Static)
                    {
                        this.HPA_StaticModeApply();
                    }
                    else
                    {
                        this.HPA_OffModeApply();
                    }
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                case FourZoneConsts.CommonButtons.Cancel:
                    RestoreZoneColorInfo();
                    this.HPA_StaticModeCancel();
                    break;
            }
            return;
        }
        /// <summary>
        /// obj.Data is either a Brush (a colour swatch) or a value whose string form names a
        /// CommonButtons member; clicks tagged with another mode are ignored.
        /// </summary>
        protected void ColorPickerColorButtonClick(ColorPickerClickObject obj)
        {
            // Abort when the received mode doesn't match our own
            if (obj.Mode != _lightingMode)
            {
                return;
            }
            if (obj.Data is Brush)
            {
                // Must run before RefreshSingleZoneColor, because it compares the new brush with
                // the zone's current colour; after recolouring the two would match and Discard
                // would not be enabled.
                UpdateDiscardButton((SolidColorBrush)obj.Data);
                // Update the selected zone with this color. Otherwise, nothing will change
                RefreshSingleZoneColor(_selectedZoneGroup, (SolidColorBrush)obj.Data);
            }
            else
            {
                // Enum.Parse throws ArgumentException when the string is not a CommonButtons
                // member name.
                FourZoneConsts.CommonButtons action = (FourZoneConsts.CommonButtons)Enum.Parse(typeof(FourZoneConsts.CommonButtons), obj.Data.ToString());
                DoButtonAction(action);
                // Every button action ends by hiding the picker; with more than one group, this
                // also clears the selection.
                DisplayColorPicker(false);
                //if there's only one group, don't reset the selected group (but not when there's a cancel back to OFF)
                if (ZoneButtonGroupCollection?.Count == 1 && _selectedZoneGroup != FourZoneConsts.FourZoneGroup.None)
                {
                    //update the selections
                    UpdateColorPickerWithNearestColor(GetZoneColor(_selectedZoneGroup).Color);
                    //Display the correct brightness colors if we're in advanced mode
                    if (VisibilityBasic != Visibility.Visible)
                    {
                        // Re-syncs the sliders from the zone's colour, which Discard, Cancel or
                        // Restore may just have changed.
                        UpdateHueBrightnessSlider(_selectedZoneGroup);
                    }
                }
            }
        }
        /// <summary>
        /// Events arrive for every mode's page, so those outside the current mode and those of
        /// Unknown type are dropped; a click selects a group, while hover only toggles a border.
        /// </summary>
        protected void LightingZoneButtonEventHandler(ZoneButtonEventObject eventObject)
        {
            if (_fourZoneModel.CurrentFourZoneModeSetting != _lightingMode)
            {
                // Abort !
                return;
            }
            if (eventObject.Type == FourZoneConsts.ZoneButtonEventType.Unknown)
            {
                return;
            }
            if (eventObject.Type == FourZoneConsts.ZoneButtonEventType.Click)
            {
                LightingZoneButtonClickProcess(eventObject);
            }
            else if (eventObject.Type == FourZoneConsts.ZoneButtonEventType.MouseEnter || eventObject.Type == FourZoneConsts.ZoneButtonEventType.MouseLeave)
            {
                LightingZoneButtonHoverProcess(eventObject);
            }
        }
        /// <summary>
        /// Takes the new hue from the Slider that raised the event and keeps the current
        /// BrightValue.
        /// </summary>
        private void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            Slider slider = obj.Source as Slider;
            SliderValueChangedProcess(slider.Value, BrightValue);
        }
        /// <summary>
        /// Takes the new brightness from the Slider that raised the event and keeps the current
        /// HueValue.
        /// </summary>
        private void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            Slider slider = obj.Source as Slider;
            SliderValueChangedProcess(HueValue, slider.Value);
        }
        /// <summary>
        /// Saturation is captured from the zone colour in UpdateHueBrightnessSlider and reused
        /// unchanged when the sliders rebuild a colour, so the sliders change only hue and
        /// lightness; it starts at 1 before any zone is loaded.
        /// </summary>
        protected double _saturationValue = 1;
        /// <summary>
        /// Used by RefreshColor(string) to turn a colour string into a brush.
        /// </summary>
        protected BrushConverter _brushConverter = new BrushConverter();
        /// <summary>
        /// Switching to Advanced loads the selected zone's colour into the sliders; Basic and any
        /// unrecognised value show the basic swatches.
        /// </summary>
        protected virtual void ColorPickerSelChanged(FourZoneConsts.ColorPicker obj)
        {
            switch (obj)
            {
                case FourZoneConsts.ColorPicker.Basic:
                    VisibilityBasic = Visibility.Visible;
                    break;
                case FourZoneConsts.ColorPicker.Advanced:
                    VisibilityBasic = Visibility.Collapsed;
                    UpdateHueBrightnessSlider(_selectedZoneGroup);
                    break;
                default:
                    VisibilityBasic = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// The enum value is used directly as the list index. In Off mode it is reduced by 2, so a
        /// button with value 3 uses index 1, and buttons whose shifted value falls below 0 are
        /// skipped because they have no entry in that mode's list.
        /// </summary>
        protected void DisplayCommonButton(FourZoneConsts.CommonButtons button, bool isShow)
        {
            if (_lightingMode == FourZoneConsts.FourZoneModeSetting.Off)
            {
                button = button - 2;    // Restore and Apply are second in the list for the Off mode
            }
            int index = (int)button;
            if (index >= 0)
            {
                CommonButtonCollection[index].MenuEnabled = isShow;
            }
        }
        /// <summary>
        /// Visibility requests are forwarded when there are several groups, or when there is one
        /// group and the picker is being shown, so with a single group a hide request leaves the
        /// picker visible. Hiding still removes the border and disables Discard and Apply; showing
        /// enables only Apply.
        /// </summary>
        protected void DisplayColorPicker(bool isShow)
        {
            if (ColorPickerVisibilityEvent != null)
            {
                //Display the color picker only if there is more than one button
                //or the color picker is being displayed
                 
                if (ZoneButtonGroupCollection?.Count > 1 || (ZoneButtonGroupCollection?.Count == 1 & isShow))
                {
                    ColorPickerVisibilityEvent(isShow);
                }
            }
            if (!isShow)
            {
                // The border is removed before the selection is cleared, so it is removed from the
                // group that actually had it.
                DisplayZoneGroupBorder(_selectedZoneGroup, false);
                //reset the group if there's more than one
                if (ZoneButtonGroupCollection.Count > 1)
                {
                    _selectedZoneGroup = FourZoneConsts.FourZoneGroup.None;
                }
                // With a single group the selection is kept, but Discard and Apply are still
                // disabled.
                DisplayCommonButton(FourZoneConsts.CommonButtons.Discard, false);
                DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, false);
            }
            else
            {
                DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, true);
            }
        }
        /// <summary>
        /// The border colour comes from application resources by key; with zero or one group,
        /// Transparent is always used, so a lone group never shows a border.
        /// </summary>
        protected void DisplayZoneGroupBorder(FourZoneConsts.FourZoneGroup group, bool isShow)
        {
            // Don't display border when !isShow
            var colorString = "Transparent";
            //Only display the border when there's more than one group
            if (ZoneButtonGroupCollection?.Count > 1)
            {
                colorString = isShow ? "WhiteColor" : colorString;
            }

            // Null for None, or when there are no groups, in which case no border changes.
            var menuList = GetZoneButtonCollection(group);
            if (menuList != null)
            {
                foreach (var item in menuList)
                {
                    item.MenuBorderBrush = Application.Current.Resources[colorString] as SolidColorBrush;
                }
            }
            return;
        }
        /// <summary>
        /// Converts the string once and applies the same brush to zones 0 through ZONE_NUM minus 1.
        /// </summary>
        protected void RefreshColor(string colorString)
        {
            SolidColorBrush brush = (SolidColorBrush)_brushConverter.ConvertFromString(colorString);
            for (int i = 0; i < FourZoneConsts.ZONE_NUM; i++)
            {
                RefreshSingleZoneColor((FourZoneConsts.FourZoneGroup)i, brush);
            }
            return;
        }
        /// <summary>
        /// The array must hold at least ZONE_NUM brushes; entry i goes to the group whose value is
        /// i.
        /// </summary>
        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < FourZoneConsts.ZONE_NUM; i++)
            {
                RefreshSingleZoneColor((FourZoneConsts.FourZoneGroup)i, allZoneColorInfo[i]);
            }
            return;
        }
        /// <summary>
        /// Every button in the group receives one shared, freshly built brush; the None group and a
        /// missing collection leave everything unchanged.
        /// </summary>
        protected void RefreshSingleZoneColor(FourZoneConsts.FourZoneGroup group, SolidColorBrush brush)
        {
            var menuList = GetZoneButtonCollection(group);
            if (menuList != null)
            {
                //convert the hue adjusted brush so it can be used going forward
                brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(brush.Color.R, brush.Color.G, brush.Color.B));
                foreach (var item in menuList)
                {
                    item.MenuBrush = brush;
                }
            }
            return;
        }
        /// <summary>
        /// Fills the caller's array, which must hold ZONE_NUM entries, with the current zone
        /// brushes. Because RefreshSingleZoneColor always assigns new brush objects rather than
        /// changing existing ones, this snapshot keeps the earlier colours after later edits.
        /// </summary>
        protected void UpdateZoneColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < FourZoneConsts.ZONE_NUM; i++)
            {
                zoneColorInfo[i] = GetZoneColor((FourZoneConsts.FourZoneGroup)i);
            }
            return;
        }
        /// <summary>
        /// Empty in this class; runs on Apply and when default data is published for the current
        /// mode, so derived classes put the device write here.
        /// </summary>
        public virtual void SendSetColorCMD()
        {
        }
        /// <summary>
        /// Called by Discard and Cancel to revert the zones; empty here.
        /// </summary>
        protected virtual void RestoreZoneColorInfo()
        {
        }
        /// <summary>
        /// Called by Restore to load default colours; empty here.
        /// </summary>
        protected virtual void RestoreDefaultZoneColor()
        {
        }
        /// <summary>
        /// A SolidColorBrush prints as "#AARRGGBB", so Substring(3) drops the hash and the two
        /// alpha digits; "#FF12AB34" becomes "#12AB34".
        /// </summary>
        protected string GetHEXColorStringWithoutAlpha(Brush brush)
        {
            string colorString = "#" + brush.ToString().Substring(3).ToUpper();
            return colorString;
        }
        /// <summary>
        /// Compares each zone with the static-mode defaults whatever this instance's mode is; it
        /// stops at the first mismatch, and a null zone colour (no groups loaded) counts as not
        /// default.
        /// </summary>
        protected bool IsDefaultColors()
        {
            var defaultColors = FourZoneConsts.ZoneDefaultColorsStaticMode;
            bool isDefault = true;
            for (int i = 0; i < FourZoneConsts.ZONE_NUM; i++)
            {
                var curColor = GetZoneColor((FourZoneConsts.FourZoneGroup)i);
                if (curColor == null || CompareSolidBrush(curColor, defaultColors[i]) == false)
                {
                    isDefault = false;
                    break;
                }
            }
            return isDefault;
        }
        private bool CompareSolidBrush(SolidColorBrush color1, SolidColorBrush color2)
        {
            // Both the colour, including alpha, and the brush Opacity must match.
            return color1.Color == color2.Color && color1.Opacity == color2.Opacity;
        }
        /// <summary>
        /// The clicked group's border is shown before the old group's border is hidden, so clicking
        /// the already selected group leaves its border in place.
        /// </summary>
        protected void LightingZoneButtonClickProcess(ZoneButtonEventObject eventObject)
        {
            
            FourZoneConsts.FourZoneGroup zoneGroup = (FourZoneConsts.FourZoneGroup)eventObject.Data;
            //Update the ColorPicker selection
            UpdateColorPickerWithNearestColor(GetZoneColor(zoneGroup).Color);
            DisplayZoneGroupBorder(zoneGroup, true);
            if (zoneGroup != _selectedZoneGroup)
            {
                DisplayZoneGroupBorder(_selectedZoneGroup, false);
                _selectedZoneGroup = zoneGroup;
            }
            
            //Update the brightness slider if in advanced mode
            if (VisibilityBasic != Visibility.Visible)
            {
                UpdateHueBrightnessSlider(zoneGroup);
            }

            // Showing the picker also enables Apply.
            DisplayColorPicker(true);
        }
        /// <summary>
        /// On MouseLeave the selected group keeps its border, so only non-selected groups lose
        /// their outline when the mouse leaves them.
        /// </summary>
        private void LightingZoneButtonHoverProcess(ZoneButtonEventObject eventObject)
        {
            FourZoneConsts.FourZoneGroup zoneGroup = (FourZoneConsts.FourZoneGroup)eventObject.Data;
            FourZoneConsts.ZoneButtonEventType eventType = eventObject.Type;
            if (eventType == FourZoneConsts.ZoneButtonEventType.MouseEnter)
            {
                DisplayZoneGroupBorder(zoneGroup, true);
            }
            else if (eventType == FourZoneConsts.ZoneButtonEventType.MouseLeave)
            {
                if (zoneGroup != _selectedZoneGroup)
                {
                    DisplayZoneGroupBorder(zoneGroup, false);
                }
            }
        }
        /// <summary>
        /// Both thumbs share the zone's brush. Saturation is read first, and the hue and brightness
        /// writes are guarded by _isUpdateDone so that slider movement caused by these writes does
        /// not recolour the zone.
        /// </summary>
        private void UpdateHueBrightnessSlider(FourZoneConsts.FourZoneGroup group)
        {
            var zoneColor = GetZoneColor(group);
            if (zoneColor == null)
            {
                return;
            }
            HueThumbColor = BrightThumbColor = zoneColor;
            var color = HueThumbColor.Color;
            _isUpdateDone = false;
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(color.R, color.G, color.B, SharedLightingConsts.HSL.Brightness);
            _isUpdateDone = true;
        }
        private void SliderValueChangedProcess(double hValue, double lValue)
        {
            if (!_isUpdateDone)
                return;
            // Negative slider values are clamped to 0 before conversion.
            if (hValue < 0)
                hValue = 0;
            if (lValue < 0)
                lValue = 0;
            // Hue becomes a whole number, for example 123.6 becomes 124.
            double h = Convert.ToDouble((int)Math.Round(hValue, 0));
            // Slider brightness on a 0 to 100 scale becomes lightness on a 0 to 1 scale, for
            // example 42 becomes 0.42.
            double l = lValue / 100;
            Math.Round(l, 2);
            var str = KBAdvColorConverter.ConvertHSLtoRGB(h, _saturationValue, l);
            // The converter returns hex digits without a leading hash, so the hash is added before
            // parsing into a brush.
            var newColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#" + str);


            BrightThumbColor = newColor;

            HueThumbColor = newColor;

            // The picker is updated first, then Discard is checked against the still unchanged
            // zone colour, and only then is the zone recoloured.
            UpdateColorPickerWithNearestColor(newColor.Color);

            // Display the Discard button if needed
            UpdateDiscardButton(newColor);
            RefreshSingleZoneColor(_selectedZoneGroup, newColor);
        }
        /// <summary>
        /// Larger than the greatest possible RGB distance, about 441 (the square root of 3 times
        /// 255 squared), so the first swatch always qualifies.
        /// </summary>
        const int INIT_COLOR_DISTANCE = 500;
        /// <summary>
        /// Each swatch at least as close as every earlier one gets MenuChecked set to true, so the
        /// nearest swatch is the last one checked, and on a tie the later swatch wins; this method
        /// never sets MenuChecked to false.
        /// </summary>
        private void UpdateColorPickerWithNearestColor(Color newColor)
        {
            int minDistance = INIT_COLOR_DISTANCE;
            foreach (ColorPickerMenuItem colorPickerMenuItem in ColorButtonCollection)
            {
                SolidColorBrush buttonColor = (SolidColorBrush)colorPickerMenuItem.MenuColor;
                int curDistance = GetColorDiff(buttonColor.Color, newColor);
                if (curDistance <= minDistance)
                {
                    minDistance = curDistance;
                    colorPickerMenuItem.MenuChecked = true;
                }
            }
        }
        /// <summary>
        /// Euclidean RGB distance truncated to an integer; for example, (10,20,30) against
        /// (13,24,30) gives the square root of 9 plus 16, which is 5, and pure red against black
        /// gives 255.
        /// </summary>
        private int GetColorDiff(Color c1, Color c2)
        {
            double x1 = Math.Pow(Convert.ToDouble((c1.R - c2.R)), 2);
            double x2 = Math.Pow(Convert.ToDouble((c1.G - c2.G)), 2);
            double x3 = Math.Pow(Convert.ToDouble((c1.B - c2.B)), 2);
            return (int)Math.Sqrt(x1 + x2 + x3);
        }
        /// <summary>
        /// Enables Discard only when the new brush differs from the selected zone's current colour,
        /// and never disables it; with no selection the zone colour is null and nothing happens.
        /// With a single group, Apply is enabled here as well.
        /// </summary>
        private void UpdateDiscardButton(SolidColorBrush brush)
        {
            SolidColorBrush currentColorBrush = GetZoneColor(_selectedZoneGroup);
            SolidColorBrush curBrush = brush;
            if (currentColorBrush != null && CompareSolidBrush(currentColorBrush, curBrush) == false)
            {
                DisplayCommonButton(FourZoneConsts.CommonButtons.Discard, true);
                //Since there will be no need to select a new color if there's only one zone, we can show the apply button here
                if (ZoneButtonGroupCollection?.Count == 1)
                {
                    DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, true);
                }
            }
        }
        /// <summary>
        /// The group value is the index into ZoneButtonGroupCollection; None or a missing
        /// collection yields null.
        /// </summary>
        public ObservableCollection<FourZoneMenuItem> GetZoneButtonCollection(FourZoneConsts.FourZoneGroup group)
        {
            ObservableCollection<FourZoneMenuItem> collection = null;
            if (ZoneButtonGroupCollection != null && group != FourZoneConsts.FourZoneGroup.None)
            {
                collection = ZoneButtonGroupCollection[(int)group].ZoneButtonCollection;
            }
            return collection;
        }
        /// <summary>
        /// The zone's colour is its first button's brush, so every group is expected to hold at
        /// least one button.
        /// </summary>
        public SolidColorBrush GetZoneColor(FourZoneConsts.FourZoneGroup group)
        {
            SolidColorBrush zoneColor = null;
            if (ZoneButtonGroupCollection != null && group != FourZoneConsts.FourZoneGroup.None)
            {
                zoneColor = ZoneButtonGroupCollection[(int)group].ZoneButtonCollection[0].MenuBrush;
            }
            return zoneColor;
        }
        /// <summary>
        /// A fresh identifier per event ties the custom dimensions, the tracked event and the log
        /// line together; Apply and Cancel also attach the model's IsAdvancedColor result, which
        /// Restore and Discard do not.
        /// </summary>
        public void HPA_StaticModeApply()
        {
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "Lighting4Zone", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, "Static", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 43, _fourZoneModel.IsAdvancedColor(), false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Lighting4Zone", "ApplyClicked", "Static", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Lighting4Zone, Action=ApplyClicked");
        }
        public void HPA_StaticModeCancel()
        {
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "Lighting4Zone", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, "Static", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 43, _fourZoneModel.IsAdvancedColor(), false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Lighting4Zone", "CancelZone", "Static", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Lighting4Zone, Action=CancelZone");
        }
        public void HPA_StaticModeRestore()
        {
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "Lighting4Zone", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, "Static", false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Lighting4Zone", "RestoreDefaults", "Static", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Lighting4Zone, Action=RestoreDefaults");
        }
        public void HPA_StaticModeDiscard()
        {
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "Lighting4Zone", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, "Static", false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Lighting4Zone", "DiscardChanges", "Static", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Lighting4Zone, Action=DiscardChanges");
        }
        /// <summary>
        /// Follows the same pattern as the static-mode apply, labelled Off and without the
        /// advanced-colour value.
        /// </summary>
        public void HPA_OffModeApply()
        {
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 19, "Lighting4Zone", false);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, 31, "Off", false);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "Lighting4Zone", "ApplyClicked", "Off", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=Lighting4Zone, Action=ApplyClicked");
        }
        /// <summary>
        /// Empty virtual hook that derived classes can override for work when the picker control
        /// loads.
        /// </summary>
        public virtual void ColorPickerControlLoaded()
        {
        }

        /// <summary>
        /// Passed as the callback to both lighting helpers; its body is empty, so their
        /// notifications cause no change in this class.
        /// </summary>
        public void SharedConfigsChangedHandler()
        {

        }
    }
}
