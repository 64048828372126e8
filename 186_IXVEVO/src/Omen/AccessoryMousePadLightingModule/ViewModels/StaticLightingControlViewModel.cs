/*
 * Drives the static-color lighting editor for the mouse pad. It keeps one ARGB string per LED zone
 * in the model's cached settings and mirrors the selected zone's color into preset buttons, hue
 * and brightness sliders and an RGB text input. While the control is visible, it publishes the
 * cached color and a button-state event over pub/sub. The constructor seeds the applied and cached
 * dictionaries for each zone, then loads saved or factory settings. It then shows the basic picker
 * only if the applied color equals a preset. Color edits go through UpdateColorPickers or the
 * slider handlers, which write the cached ARGB and then publish. Programmatic picker updates clear
 * two flags so that the slider callbacks that follow skip one cache write.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Events;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Views;
using Prism.Commands;
using Prism.Events;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{

    public class StaticLightingControlViewModel : KBLightingBaseViewModelV2, IBaseSubViewModel
    {
        /// <summary>
        /// While false, the next SetCachedColorBySlider call for that channel skips writing the
        /// cache; that call sets the flag back to true.
        /// </summary>
        private bool _setHueValueBySlider = true;
        private bool _setBrightValueBySlider = true;

        /// <summary>
        /// Steps run in order: build the picker buttons, seed the dictionaries, load settings, then
        /// pick the basic or advanced picker from the applied color.
        /// </summary>
        public StaticLightingControlViewModel(IAnalyticsService analyticsService, IAccessoryMousePadLightingControlModel model) : base(analyticsService)
        {
            _model = model;
            this.ColorPickerBasicColorLabel = Properties.Resources.Text_Color;
            this.ColorPickerBasicBtn = Models.Utilities.GetColorPickerBasicBtn(BasicAdvancedButtonCommand);
            this.ColorPickerAdvancedBtn = Models.Utilities.GetColorPickerAdvancedBtn(BasicAdvancedButtonCommand);
            this.ColorButtonCollection = Models.Utilities.GetColorButtonCollection(StaticBasicColorCommand);
            BasicBorderHeight = 26;
            BorderWidth = 64;
            BorderHeight = 10;
            LabelHue = Properties.Resources.Text_Color;
            LabelBright = Properties.Resources.Text_Intensity;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            GridWidth = 1200;
            GridHeight = 240;
            // Dictionary.Add throws if a zone key already exists, so the model's dictionaries must
            // not already hold these zones when this runs.
            foreach (var item in Consts.ZoneList)
            {
                _model.GetAppliedSettings<StaticLightingSettings>().Add(item, new StaticLightingSettings());
                _model.GetCachedSettings<StaticLightingSettings>().Add(item, new StaticLightingSettings());
            }
            // Passing true tries the registry first and falls back to factory settings.
            InitUserSettings(true);

            // The match is an exact string comparison, so a preset whose MenuData is "#FFFF0000"
            // does not match an applied "#ffff0000"; with no match, the advanced picker is shown.
            var basicButtonFound = false;
            foreach (var basicButton in ColorButtonCollection)
            {
                if (((MiniColorPickerMenuItem)basicButton).MenuData ==
                _model.GetAppliedSettings<StaticLightingSettings>()[_model.SelectedZone].ARGB)
                {
                    basicButtonFound = true;
                    break;
                }
            }
            SetVisibilityBasic(basicButtonFound ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// With loadFromRegistry false, the pickers are only refreshed from the current cached
        /// settings of the selected zone.
        /// </summary>
        public void InitUserSettings(bool loadFromRegistry)
        {
            if (loadFromRegistry)
            {
                if (!_model.RegLoadSettings<StaticLightingSettings>())
                {
                    _model.LoadFactorySettings<StaticLightingSettings>();
                }
            }
            UpdateSettings(_model.GetCachedSettings<StaticLightingSettings>());
        }

        /// <summary>
        /// Sends an empty CommonButtonData as a signal, but only while the control is visible.
        /// </summary>
        private void PublishCommonButtonData()
        {
            if (IsControlVisible)
            {
                ((PubSubEvent<CommonButtonData>)OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<CommonButtonData>, CommonButtonData>.Instance).Publish(new CommonButtonData());
            }
        }

        /// <summary>
        /// Gets or sets if the control is visible in the control panel
        /// </summary>
        public bool IsControlVisible
        {
            get => this._isControlVisible;
            // SetProperty runs first, so the publish calls inside InitUserSettings already see the
            // new visibility. Each set to true refreshes the pickers, but only a false-to-true
            // change reaches the extra publish below.
            set
            {
                var lastValue = this._isControlVisible;
                this.SetProperty(ref _isControlVisible, value);
                if (value)
                {
                    InitUserSettings(false);
                    // If it was just changed from false to true, publish the data
                    if (!lastValue)
                    {
                        PublishLightingData();
                    }
                }
            }
        }

        /// <summary>
        /// The zone argument is used only to read that zone's mode; UpdateSettings reads the
        /// model's SelectedZone. Nothing happens unless the mode is Static.
        /// </summary>
        public void SetSelectedZone(LedZone zone)
        {
            var mode = _model.GetCachedSettings<MainSettings>()[zone].Mode;
            if (mode == LightingMode.Static)
            {
                UpdateSettings(_model.GetCachedSettings<StaticLightingSettings>());
            }
        }

        /// <summary>
        /// Shows the applied color in the pickers, then publishes the cached data for the selected
        /// zone if visible.
        /// </summary>
        public void UpdateSettingsAndPreview()
        {
            UpdateSettings(_model.GetAppliedSettings<StaticLightingSettings>());
            PublishLightingData();
        }

        /// <summary>
        /// Only the selected zone is compared; other zones are not checked.
        /// </summary>
        public bool CompareAppliedAndCachedSettings()
        {
            var applied = _model.GetAppliedSettings<StaticLightingSettings>()[_model.SelectedZone];
            var cached = _model.GetCachedSettings<StaticLightingSettings>()[_model.SelectedZone];
            return _model.CompareSettings<StaticLightingSettings>(applied, cached);
        }

        /// <summary>
        /// Compares the selected zone's applied settings against the shared factory constant.
        /// </summary>
        public bool CompareAppliedAndFactorySettings()
        {
            var applied = _model.GetAppliedSettings<StaticLightingSettings>()[_model.SelectedZone];
            return _model.CompareSettings<StaticLightingSettings>(applied, Consts.StaticLightingFactorySettings);
        }

        //full view mode setup
        public virtual int GridWidth
        {
            get => this._gridWidth;
            set => this.SetProperty(ref this._gridWidth, value);
        }
        public virtual int GridHeight
        {
            get => this._gridHeight;
            set => this.SetProperty(ref this._gridHeight, value);
        }

        private bool _isControlVisible;
        private int _gridWidth;
        private int _gridHeight;
        private DelegateCommand<string> _basicAdvancedButtonCommand;
        private DelegateCommand<string> _staticBasicColorCommand;
        private UIElement _staticLightingContent;
        private ColorInputControlViewModel _rgbColorInput;
        private IAccessoryMousePadLightingControlModel _model;


        //Basic/Advanced button
        private DelegateCommand<string> BasicAdvancedButtonCommand
        {
            get
            {
                if (_basicAdvancedButtonCommand == null)
                {
                    _basicAdvancedButtonCommand = new DelegateCommand<string>(BasicAdvancedButtonClick);
                }
                return _basicAdvancedButtonCommand;
            }
        }

        private void BasicAdvancedButtonClick(string param)
        {
            // Enum.Parse throws if param is not a ColorPicker name. Basic shows the basic picker,
            // and any other parsed value shows the advanced one.
            var basicBtnClicked = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), param) == KeyboardLightingConsts.ColorPicker.Basic;
            SetVisibilityBasic(basicBtnClicked ? Visibility.Visible : Visibility.Collapsed);
        }

        //Color preset button
        private DelegateCommand<string> StaticBasicColorCommand
        {
            get
            {
                if (_staticBasicColorCommand == null)
                {
                    _staticBasicColorCommand = new DelegateCommand<string>(StaticBasicColorClick);
                }
                return _staticBasicColorCommand;
            }
        }

        /// <summary>
        /// A preset click sets the sliders, RGB box and cache but leaves the preset check marks
        /// unchanged (updateBasicColor is false).
        /// </summary>
        private void StaticBasicColorClick(string param)
        {
            UpdateColorPickers(param);
        }

        #region Event Handler
        //Hue Slider
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> param)
        {
            // In advanced mode, the preset check marks follow the thumb color, so a drag that
            // lands exactly on a preset color checks that preset.
            base.OnHueValueChanged(param);
            this.LogInfo($"[MPL] OnHueValueChanged: NewValue={param.NewValue}, HueThumbColor={HueThumbColor.Color}", nameof(OnHueValueChanged));
            if (this.VisibilityBasic != Visibility.Visible) 
            { 
                UpdateStaticBasicColor(HueThumbColor.Color.ToString()); 
            }
            SetCachedColorBySlider(HueThumbColor, SharedLightingConsts.HSL.Hue);
        }
        //Brightness Slider
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> param)
        {
            // Same flow as the hue handler, but for the brightness thumb and the Brightness flag.
            base.OnBrightValueChanged(param);
            this.LogInfo($"[MPL] OnBrightValueChanged: NewValue={param.NewValue}, BrightThumbColor={BrightThumbColor.Color}", nameof(OnBrightValueChanged));
            if (this.VisibilityBasic != Visibility.Visible) 
            { 
                UpdateStaticBasicColor(BrightThumbColor.Color.ToString()); 
            }
            SetCachedColorBySlider(BrightThumbColor, SharedLightingConsts.HSL.Brightness);
        }
        #endregion

        /// <summary>
        /// The view is created once and the same element is returned afterward.
        /// </summary>
        public UIElement StaticLightingContent
        {
            get
            {
                if (_staticLightingContent == null)
                {
                    _staticLightingContent = new StaticLightingControlColorPicker();
                }
                return _staticLightingContent;
            }
        }

        /// <summary>
        /// Reads only the selected zone; a dictionary without that key throws KeyNotFoundException.
        /// </summary>
        private void UpdateSettings(Dictionary<LedZone, StaticLightingSettings> settings)
        {
            UpdateStaticAdvancedColor(settings[_model.SelectedZone].ARGB);
            UpdateStaticBasicColor(settings[_model.SelectedZone].ARGB);
        }

        /// <summary>
        /// UpdateStaticAdvancedColor publishes before the cache is written here, so the publish
        /// calls after the write are the ones that carry the new color.
        /// </summary>
        private void UpdateColorPickers(string colorString, bool updateBasicColor = false)
        {
            UpdateStaticAdvancedColor(colorString);
            if (updateBasicColor)
            {
                UpdateStaticBasicColor(colorString);
            }
            _model.GetCachedSettings<StaticLightingSettings>()[_model.SelectedZone].ARGB = colorString;
            PublishLightingData();
            PublishCommonButtonData();
        }

        public ColorInputControlViewModel RGBColorInput
        {
            get
            {
                if (_rgbColorInput == null)
                {
                    // Created lazily with OnRGBColorInput as its callback, so typed colors flow
                    // back into UpdateColorPickers.
                    _rgbColorInput = new ColorInputControlViewModel(OnRGBColorInput, Orientation.Horizontal);
                }
                return _rgbColorInput;
            }
            set => this.SetProperty(ref this._rgbColorInput, value);
        }

        private void OnRGBColorInput(Color color)
        {
            // Typed colors also refresh the preset check marks, unlike preset clicks.
            UpdateColorPickers(color.ToString(), true);
        }

        /// <summary>
        /// Used for every change made in this view model; it always targets the selected zone and
        /// is silent while hidden.
        /// </summary>
        private void PublishLightingData()
        {
            if (IsControlVisible)
            {
                PublishCachedLightingData(_model.SelectedZone);
            }
        }
        /// <summary>
        /// Publishes for any zone, whether or not the control is visible; brightness comes from the
        /// cached MainSettings of the same zone.
        /// </summary>
        public void PublishCachedLightingData(LedZone zone)
        {
            ((PubSubEvent<StaticLightingData>)OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<StaticLightingData>, StaticLightingData>.Instance).Publish(new StaticLightingData
            {
                Brightness = _model.GetCachedSettings<MainSettings>()[zone].Brightness,
                Zone = zone,
                Settings = _model.GetCachedSettings<StaticLightingSettings>()[zone]
            });
        }
        /// <summary>
        /// Applied counterpart of PublishCachedLightingData, reading brightness and color from the
        /// applied dictionaries.
        /// </summary>
        public void PublishAppliedLightingData(LedZone zone)
        {
            ((PubSubEvent<StaticLightingData>)OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<StaticLightingData>, StaticLightingData>.Instance).Publish(new StaticLightingData
            {
                Brightness = _model.GetAppliedSettings<MainSettings>()[zone].Brightness,
                Zone = zone,
                Settings = _model.GetAppliedSettings<StaticLightingSettings>()[zone]
            });
        }

        #region color picker update

        /// <summary>
        /// Basic mode checks the basic button and hides the RGB text box; advanced mode does the
        /// reverse.
        /// </summary>
        private void SetVisibilityBasic(Visibility visibility)
        {
            this.VisibilityBasic = visibility;
            this.ColorPickerBasicBtn.MenuChecked = visibility == Visibility.Visible ? true : false;
            this.ColorPickerAdvancedBtn.MenuChecked = visibility == Visibility.Visible ? false : true;
            RGBColorInput.IsRGBTextBoxVisible = visibility == Visibility.Visible ? false : true;
        }

        private void UpdateStaticBasicColor(string stringColor)
        {
            // Every preset is re-evaluated, so at most the exact string matches stay checked and
            // all others are cleared.
            foreach (var basicButton in this.ColorButtonCollection)
            {
                MenuItem basicMenu = (MiniColorPickerMenuItem)basicButton;
                basicMenu.MenuChecked = basicMenu.MenuData == (string)stringColor;
            }
        }

        private void UpdateStaticAdvancedColor(string stringColor)
        {
            SolidColorBrush brush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(stringColor);
            // Both thumbs share the same brush instance.
            HueThumbColor = BrightThumbColor = brush;
            RGBColorInput.UpdateRGBTextBox(brush);

            // Flags are cleared before HueValue and BrightValue are set, so slider callbacks
            // raised by this programmatic update do not write the cache. For example, loading a
            // zone's color must not be echoed back as a user edit.
            HotfixConvertRGBtoHSL();
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Brightness);

            PublishLightingData();
            PublishCommonButtonData();
        }

        private void HotfixConvertRGBtoHSL()
        {
            _setHueValueBySlider = false;
            _setBrightValueBySlider = false;
        }

        /// <summary>
        /// Writes the thumb color to the selected zone's cache only if the channel's flag is set,
        /// then re-arms that flag. Trace: after UpdateStaticAdvancedColor both flags are false, so
        /// the first hue callback skips the write and sets the hue flag true, and the next hue drag
        /// writes.
        /// </summary>
        private void SetCachedColorBySlider(SolidColorBrush brush, SharedLightingConsts.HSL hsl)
        {
            if ((hsl == SharedLightingConsts.HSL.Hue && _setHueValueBySlider) ||
                (hsl == SharedLightingConsts.HSL.Brightness && _setBrightValueBySlider))
            {
                RGBColorInput.UpdateRGBTextBox(brush);
                _model.GetCachedSettings<StaticLightingSettings>()[_model.SelectedZone].ARGB = brush.Color.ToString();
                PublishLightingData();
                PublishCommonButtonData();
            }

            if (hsl == SharedLightingConsts.HSL.Hue)
            {
                _setHueValueBySlider = true;
            }
            else if (hsl == SharedLightingConsts.HSL.Brightness)
            {
                _setBrightValueBySlider = true;
            }
        }
        #endregion
    }
}
