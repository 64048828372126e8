/*
 * Builds the data contexts for the headset lighting controls. ControlContentDataContext creates a
 * static-color context and an animation context that share one lighting model. StaticDataContext
 * edits the single static color held in the model's SaveData. Preset buttons and the hue and
 * brightness sliders both feed UpdateAdvanceColor, and slider changes then run SetSaveData, which
 * writes the color back, refreshes the common buttons, may preview it on the device and redraws
 * the GUI animation. UpdateGUIControl works the other way, loading the saved color into the
 * controls, and the _isCodeUpdateHue flag separates code-driven slider updates from user edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Ioc;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using System.Linq;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Converter;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using System.Windows.Controls;
using System.Windows;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;

using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    public class ControlContentDataContext
    {
        public StaticDataContext StaticControl { get; set; }
        public AnimationDataContext AnimationControl { get; set; }

        /// <summary>
        /// Both contexts receive the same model instance, so edits made through one are visible to
        /// the other through the model's SaveData.
        /// </summary>
        public ControlContentDataContext(IAnalyticsService analyticsService, IAccessoryHeadsetLightingControlModel _accModel)
        {
            StaticControl = new StaticDataContext(analyticsService, _accModel);
            AnimationControl = new AnimationDataContext(analyticsService, _accModel);
        }
    }
    public class StaticDataContext : KBLightingBaseViewModel
    {
        /// <summary>
        /// Spacing values in WPF device-independent units, applied to BorderHeight and BorderWidth
        /// in the constructor.
        /// </summary>
        const double LabelSliderSpaceHeightStaticMode = 21;

        const double HueBrightSpaceWidthStaticMode = 48;


        private IAccessoryHeadsetLightingControlModel _headsetModel = null;
        private bool _isAllowPreview = false;
        private DelegateCommand<string> _colorPickerClickCommand;
        /// <summary>
        /// Commands are created on first access and reused after that; basic and advanced picker
        /// clicks go to the base class handler.
        /// </summary>
        private DelegateCommand<string> ColorPickerClickCommand => _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(base.ColorPickerSelChanged));
        private DelegateCommand<string> _ColorButtonClickCommand;
        private DelegateCommand<string> ColorButtonClickCommand => _ColorButtonClickCommand ?? (_ColorButtonClickCommand = new DelegateCommand<string>(OnBasicColorButtonClick));

        private bool _datacontextVisible;
        public bool DatacontextVisible
        {
            get => _datacontextVisible;
            set
            {
                SetProperty(ref _datacontextVisible, value);
            }
        }
        private SelectedZoneMenuItem _defaultZoneItem;

        public BaseGUILightingAnimation GUIAnimation { get; set; } = null;

        public IMenuItem ResetToDefault { get; set; } = null;

        public StaticDataContext(IAnalyticsService analyticsService, IAccessoryHeadsetLightingControlModel _accModel) : base(analyticsService, Orientation.Vertical)
        {
            this._headsetModel = _accModel;

            // Group names include the headset type, so each headset type's buttons form separate
            // groups, for example AccessoryBasicAdvOMEN_EARBUDS.
            var groupName = $"AccessoryBasicAdv{_accModel.HeadseInfo.HeadsetType.ToString()}";
            var colorGroupName = $"AccessoryStaticColorBtn{_accModel.HeadseInfo.HeadsetType.ToString()}";

            ColorPickerBasicBtn = GetColorPickerBasicBtn(groupName);
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn(groupName);
            ColorPickerBasicColorLabel = Properties.Resources.Text_Color;
            ColorButtonCollection = GetColorButtonCollection(colorGroupName);

            BorderHeight = LabelSliderSpaceHeightStaticMode;
            BorderWidth = HueBrightSpaceWidthStaticMode;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            LabelHue = Properties.Resources.Text_Hue;
            LabelBright = Properties.Resources.Text_Brightness;
        }
        /// <summary>
        /// zoneItem must be a SelectedZoneMenuItem; any other type makes the cast yield null and
        /// the brush copy below throw NullReferenceException.
        /// </summary>
        public void SetDefaultStatic(IMenuItem zoneItem)
        {
            selectedZoneItem = zoneItem as SelectedZoneMenuItem;
            // _defaultZoneItem keeps the starting brush, while selectedZoneItem is the live item
            // whose brush later edits replace.
            _defaultZoneItem = new SelectedZoneMenuItem();
            _defaultZoneItem.MenuBackgroundBrush = (zoneItem as SelectedZoneMenuItem).MenuBackgroundBrush;
            SetSelectZoneItem(selectedZoneItem);
        }

        public void UpdateGUIControl()
        {
            // LEDColors must hold a non-empty List of HeadSetRGBColor: another collection type
            // makes the cast null, and an empty list makes First throw.
            var FirstItem = (_headsetModel.SaveData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors as List<Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.HeadSetRGBColor>).First();
            var nowColor = Color.FromRgb(FirstItem.R, FirstItem.G, FirstItem.B);
            var brushItem = new SolidColorBrush(nowColor);

            // safeUpdate is false here, so _isCodeUpdateHue is left as it is and any SetSaveData
            // run by the slider updates treats them as user edits.
            UpdateAdvanceColor(brushItem, false);
            selectedZoneItem.MenuBackgroundBrush = brushItem;

            // A preset is checked only when its parsed color equals the saved one exactly, alpha
            // included; FromRgb gives alpha 255, so "#FF0000" matches a saved 255,0,0.
            foreach (var ColorItem in ColorButtonCollection)
            {
                Color Itemcolor = (Color)((object)ColorConverter.ConvertFromString(ColorItem.MenuData));
                ColorItem.MenuChecked = (Itemcolor == nowColor);
            }
        }

        private void SetSelectZoneItem(SelectedZoneMenuItem zoneItem)
        {
            // Both the picker's value and the sliders are taken from the zone's current brush.
            UpdateColorPickerValue(zoneItem.MenuBackgroundBrush.ToString());
            UpdateAdvanceColor(zoneItem.MenuBackgroundBrush);

        }
        private IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };
        }

        private IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }

        private ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            var collection = new ObservableCollection<IMenuItem>();
            try
            {
                // Adds one button per entry of ColorPickerConsts.ColorList, each carrying its
                // color string as MenuData for the click handler.
                foreach (var color in ColorPickerConsts.ColorList)
                {
                    collection.Add((IMenuItem)new ColorPickerMenuItem()
                    {
                        MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color),
                        MenuCommand = ColorButtonClickCommand,
                        MenuData = color,
                        MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as System.Windows.Style,
                        MenuGroupName = groupName
                    });
                }
            }
            catch (Exception ex)
            {
                // On an exception the error is logged and the buttons added so far are returned,
                // so the list may be short or empty.
                this.LogInfo($"GetColorButtonCollection: Exception={ex.Message}", nameof(GetColorButtonCollection));
            }

            return collection;
        }
        /// <summary>
        /// After the base class handles a slider move, the resulting color is written to SaveData.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            SetSaveData();
        }

        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            SetSaveData();
        }

        bool _isCodeUpdateHue = false;
        private void SetSaveData()
        {
            // Code-driven updates leave the zone brush alone; user edits make it follow the hue
            // thumb color.
            if (_isCodeUpdateHue == false)
                selectedZoneItem.MenuBackgroundBrush = HueThumbColor;

            // The static color list is replaced with one entry converted from HueThumbColor.
            _headsetModel.SaveData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors = new List<Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.HeadSetRGBColor>() {
                AudioDeviceCommandHelper.BrushToHeadSetRGBColor(HueThumbColor)
            };
            // Update the Common Button (enable disable status)
            UpdateCommonBtnStatus();
            // Preview LED Status 
            if (_isAllowPreview && _isCodeUpdateHue == false)
            {
                // The device is written only when preview is allowed and the change came from the
                // user; the returned task is not awaited.
                _headsetModel.SetHeadsetLED(_headsetModel.SaveData.HeadsetLightingDatas[HeadsetLightingEnum.Static]);
            }
            UpdateGUIAnimation();
        }

        public void UpdateGUIAnimation()
        {
            // With no GUIAnimation assigned nothing happens; otherwise the current hue thumb color
            // is shown as a steady single-color effect.
            if (GUIAnimation == null)
                return;

            GUIAnimation.AnimationVisibility = true;
            GUIAnimation.AnimationColorList = new List<string>() { HueThumbColor.Color.ToString() };
            GUIAnimation.AnimationEffectType = Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType.LIGHTING_EFFECT_TYPE_STEADY;
            GUIAnimation.StartAnimation();
        }
        private void UpdateCommonBtnStatus()
        {
            // Only the first and last common buttons are switched, both to the model's status.
            var IsLocal = _headsetModel.GetCommonBtnStatus();
            CommonButtonCollection.First().MenuEnabled = IsLocal;
            CommonButtonCollection.Last().MenuEnabled = IsLocal;
        }
        private void OnBasicColorButtonClick(string obj)
        {
            // Color picker Basic event
            var selectColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            // The preset string becomes the zone brush and drives the sliders; any SetSaveData
            // triggered inside UpdateAdvanceColor sees _isCodeUpdateHue set and skips the preview.
            selectedZoneItem.MenuBackgroundBrush = selectColor;
            UpdateAdvanceColor(selectColor);

        }

        private void UpdateAdvanceColor(SolidColorBrush newColor, bool safeUpdate = true)
        {
            // With safeUpdate true the flag is raised around the assignments, so SetSaveData calls
            // they trigger neither overwrite the zone brush nor preview; with false the caller's
            // flag state stays.
            if (safeUpdate)
                _isCodeUpdateHue = true;
            // Saturation, hue and brightness are each derived from the same RGB through
            // ConvertRGBtoHSL; saturation goes straight to the field, bypassing any property
            // setter.
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Brightness);
            // Both slider thumbs take the same brush.
            HueThumbColor = BrightThumbColor = newColor;
            if (safeUpdate)
                _isCodeUpdateHue = false;
        }
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            // After the base class switches between the basic and advanced pickers, the picker
            // value is refreshed.
            UpdateColorPickerValue();
        }
    }
}
