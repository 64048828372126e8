/*
 * Base view model for a chassis lighting page. It keeps a list of zone entries, each pairing a
 * clickable zone button with a coloured zone shape, and a colour picker made of palette buttons
 * plus Apply, Apply All and Cancel. Clicking a zone button remembers that zone's colour, checks
 * the matching palette button and opens the picker, hiding the other zones' controls. A palette
 * click recolours the selected zone at once; Apply sends the colours, Apply All copies the chosen
 * colour to every zone and sends, and Cancel restores the remembered colour. Each of these then
 * hides the picker and tracks an analytics event. Brightness is stored as the alpha of every zone
 * brush, so each recolour goes through RefreshSingleZoneColor. Subclasses supply SendSetColorCMD
 * and RefreshLastSetting, and they must fill ZoneButtonCollection and the picker properties before
 * any click or brightness change arrives.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// Subclasses fill ZoneButtonCollection, the three picker buttons and ColorButtonCollection,
    /// usually with the Get... factory methods below; the methods here dereference those members
    /// without null checks.
    /// </summary>
    public class ChassisBaseControlViewModel : BindableBase, IChassisLightingColorPickerViewModel
    {
        /// <summary>
        /// Source of IsSupportInternalLighting, which is copied once in the constructor, and of
        /// IsInitializeFinish, which gates analytics for brightness changes.
        /// </summary>
        protected ITyphonLightingModel _lightingModel;
        /// <summary>
        /// The lighting mode this instance serves. It is compared with
        /// TyphonLightingHelper.CurrentMode to decide whether brightness changes apply and whether
        /// the picker closes, and it is sent as an analytics value.
        /// </summary>
        protected LightingMode myMode;
        protected IAnalyticsService AnalyticsService { get; private set; }

        private ObservableCollection<ChassisLightingInfoValue> _zoneButtonCollection;

        private bool _isSupportInternalLighting;
        /// <summary>
        /// One shared converter parses colour strings, both palette entries and the argument of
        /// RefreshColor(string), into brushes.
        /// </summary>
        protected BrushConverter brushConverter = new BrushConverter();

        /// <summary>
        /// Category is both the analytics event category and the module-name dimension value.
        /// hpaDefaultEventValue0 is the numeric value sent with every tracked event.
        /// </summary>
        protected const string Category = "LightingTyphon";
        protected const string Label = "/lighting";
        protected const int hpaDefaultEventValue0 = 0;

        private IMenuItem _colorPickerApplyAllButton;
        private IMenuItem _colorPickerApplyButton;
        private IMenuItem _colorPickerCancelButton;
        private ObservableCollection<IMenuItem> _colorButtonCollection;
        /// <summary>
        /// The zone whose picker is open. It is set at the end of ShowColorPicker and read by
        /// palette clicks, Cancel and the AudioPulse label lookup.
        /// </summary>
        protected LightingZoneMenuItem selectedZoneItem;
        /// <summary>
        /// The colour Cancel puts back on selectedZoneItem. LightingZoneButtonClick captures it
        /// before the picker opens.
        /// </summary>
        private Brush tempSelectedColor;
        /// <summary>
        /// The last colour picked from the palette, with alpha already applied. Apply All copies
        /// this value to every zone.
        /// </summary>
        private Brush selectedColor;
        /// <summary>
        /// RefreshSingleZoneColor maps this value to an alpha. Any value other than Dim or Bright,
        /// including the default before the first UpdateBrightness, leaves alpha at 0.
        /// </summary>
        protected ChassisLightingConsts.BrightnessSetting Brightness { get; private set; }

        /// <summary>
        /// Alpha bytes for the two brightness settings: Dim gives half opacity (128 of 255) and
        /// Bright gives full opacity.
        /// </summary>
        private const int brightnessDim = 128;
        private const int brightnessBright = 255;

        /// <summary>
        /// Created lazily, so every zone button built by Get9ZoneButtonCollection shares one
        /// command instance. Its parameter is the zone's LightingZoneMenuItem.
        /// </summary>
        private DelegateCommand<object> _zoneButtonClickCommand;
        protected DelegateCommand<object> ZoneButtonClickCommand =>
            _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<object>(LightingZoneButtonClick));

        /// <summary>
        /// Receives the MenuData string of the Apply, Apply All or Cancel button ("Apply",
        /// "ApplyAll" or "Cancel").
        /// </summary>
        private DelegateCommand<string> _colorPickerCommonBtnClickCommand;
        private DelegateCommand<string> ColorPickerCommonBtnClickCommand =>
            _colorPickerCommonBtnClickCommand ?? (_colorPickerCommonBtnClickCommand = new DelegateCommand<string>(ColorPickerCommonButtonClick));

        /// <summary>
        /// Receives the MenuData of a palette button, which is the colour string from
        /// ColorPickerConsts.ColorList.
        /// </summary>
        private DelegateCommand<string> _colorButtonClickCommand;
        private DelegateCommand<string> ColorButtonClickCommand =>
            _colorButtonClickCommand ?? (_colorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick));

        /// <summary>
        /// Stores its dependencies and takes the internal-lighting flag from the model. It also
        /// subscribes to the default-data event, so the RefreshLastSetting override runs each time
        /// that event is published.
        /// </summary>
        public ChassisBaseControlViewModel(ITyphonLightingModel lightingModel, LightingMode mode,
                                          IAnalyticsService analyticsService)
        {
            AnalyticsService = analyticsService;
            _lightingModel = lightingModel;
            myMode = mode;
            // This is copied once, and Get9ZoneButtonCollection chooses its layout from it, so it
            // must be set before that method runs.
            IsSupportInternalLighting = _lightingModel.IsSupportInternalLighting;

            // 订阅默认参数更新事件
            IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>
                .Instance.Subscribe(RefreshLastSetting);
        }

        #region 属性
        /// <summary>
        /// Index order is significant. RefreshColor(SolidColorBrush[]) and UpdateColorInfo pair
        /// entry i with array slot i, and the AudioPulse analytics label depends on the zone's
        /// index.
        /// </summary>
        public ObservableCollection<ChassisLightingInfoValue> ZoneButtonCollection
        {
            get { return _zoneButtonCollection; }
            set { SetProperty(ref _zoneButtonCollection, value); }
        }

        public bool IsSupportInternalLighting
        {
            get { return _isSupportInternalLighting; }
            set { SetProperty(ref _isSupportInternalLighting, value); }
        }

        #region event
        /// <summary>
        /// Raised with true when the picker opens and false when it closes. The view uses it to
        /// show or hide the picker panel.
        /// </summary>
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;
        #endregion
        #endregion

        #region 虚方法

        /// <summary>
        /// Hook run on every default-data event. The base does nothing; overrides apply the
        /// published defaults to the zones.
        /// </summary>
        protected virtual void RefreshLastSetting(ChassisLightingDefaultData obj) { }
        #endregion

        #region 公共方法
        /// <summary>
        /// Closes the picker only when the globally current mode is some other mode, so a picker
        /// opened on this page does not stay up after the user switches modes.
        /// </summary>
        protected virtual void ModeChange(LightingMode obj)
        {
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                return;
            }
            HideColorPicker();
        }

        /// <summary>
        /// Ignored unless this instance's mode is the current one. Otherwise it re-applies alpha to
        /// every zone, sends the colours, and tracks an event only once the model reports its
        /// initialisation finished.
        /// </summary>
        protected void BrightnessChange(ChassisLightingConsts.BrightnessSetting obj)
        {
            if (TyphonLightingHelper.CurrentMode != myMode)
            {
                return;
            }
            UpdateBrightness(obj);
            SendSetColorCMD();

            if (_lightingModel.IsInitializeFinish)
            {
                var customDimensions = new CustomDimensionsForSingleCall(AnalyticsService);
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, Category));
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd75_LightingMode, myMode.ToString()));
                CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, "BrightnessClicked", Brightness.ToString(), hpaDefaultEventValue0, customDimensions, false);
            }
        }

        /// <summary>
        /// Reads every zone's current brush into an array, then writes each one back through
        /// RefreshSingleZoneColor so that only alpha changes. Example: a zone at ARGB(255,255,0,0)
        /// becomes ARGB(128,255,0,0) after switching to Dim.
        /// </summary>
        protected void UpdateBrightness(ChassisLightingConsts.BrightnessSetting obj)
        {
            Brightness = obj;
            // The array is sized to the zone count because UpdateColorInfo and RefreshColor both
            // index it by zone position.
            SolidColorBrush[] brushes = new SolidColorBrush[ZoneButtonCollection.Count];
            UpdateColorInfo(ref brushes);
            RefreshColor(brushes);
        }

        /// <summary>
        /// Handles two kinds of argument. A Brush is a palette pick that previews on the selected
        /// zone; anything else is cast to a picker button action.
        /// </summary>
        protected virtual void ColorPickerColorButtonClick(object obj)
        {
            if (obj is Brush)
            {
                // The zone is recoloured immediately as a preview. selectedColor takes the zone's
                // brush after the alpha rewrite, not the raw palette brush.
                RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)obj);
                selectedColor = selectedZoneItem.MenuPolygonBrush;
                // Apply and Apply All become usable only after a palette pick.
                // LightingZoneButtonClick disables them each time a zone is opened.
                ColorPickerApplyAllButton.MenuEnabled = true;
                ColorPickerApplyButton.MenuEnabled = true;
            }
            else
            {
                // Only ColorPickerCommonButtonClick reaches this branch in the shown code, and it
                // passes an already parsed ButtonActions value.
                var action = (ColorPickerConsts.ButtonActions)obj;
                string evenAction = string.Empty;

                switch (action)
                {
                    case ColorPickerConsts.ButtonActions.Apply:
                        SendSetColorCMD();
                        evenAction = "ApplyClicked";
                        break;

                    case ColorPickerConsts.ButtonActions.ApplyAll:
                        // Every zone, including the selected one, receives selectedColor. A second
                        // alpha rewrite uses the same Brightness, so the result is unchanged.
                        for (int i = 0; i < ZoneButtonCollection.Count; i++)
                        {
                            RefreshSingleZoneColor(ZoneButtonCollection[i].ZoneLightingMenuItem, (SolidColorBrush)selectedColor);
                        }
                        SendSetColorCMD();
                        evenAction = "ApplyToAllClicked";
                        break;

                    case ColorPickerConsts.ButtonActions.Cancel:
                        // Cancel only restores the preview colour locally; unlike Apply and Apply
                        // All, nothing is sent to the device.
                        RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)tempSelectedColor);
                        evenAction = "CancelZone";
                        break;
                }
                // The picker closes for every action before the analytics event is built.
                HideColorPicker();

                CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(AnalyticsService);
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, Category));
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, myMode.ToString()));
                // In AudioPulse mode the event label names the selected zone's position: index 0
                // gives "Treble", any other index gives "Bass", and an empty string is sent if the
                // zone is not in the collection.
                if (myMode == LightingMode.AudioPulse)
                {
                    string eventLabelString = string.Empty;
                    for (int i = 0; i < ZoneButtonCollection.Count; i++)
                    {
                        if (selectedZoneItem == ZoneButtonCollection[i].ZoneLightingMenuItem)
                        {
                            eventLabelString = i == 0 ? "Treble" : "Bass";
                            break;
                        }
                    }
                    CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, evenAction, eventLabelString, hpaDefaultEventValue0, customDimensions, false);
                }
                else
                {
                    CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, evenAction, myMode.ToString(), hpaDefaultEventValue0, customDimensions, false);
                }
            }
        }

        /// <summary>
        /// The command parameter is the clicked zone's LightingZoneMenuItem. The method records its
        /// colour for Cancel, pre-checks the matching palette button, disables the apply buttons
        /// and opens the picker.
        /// </summary>
        protected virtual void LightingZoneButtonClick(object obj)
        {
            var zone = obj as LightingZoneMenuItem;
            // zone comes from an "as" cast, so a command parameter that is not a
            // LightingZoneMenuItem makes zone null and the brush access below throws.
            tempSelectedColor = zone.MenuPolygonBrush;
            // Each palette item is cast to ColorPickerMenuItem, which GetColorButtonCollection
            // produces. Colours are compared without alpha, so a dimmed zone still matches its
            // palette colour: zone #80FF0000 and palette #FFFF0000 both become "#FF0000".
            foreach (ColorPickerMenuItem colorButton in ColorButtonCollection)
            {
                string zoneColorString = GetHEXColorStringWithoutAlpha(zone.MenuPolygonBrush);
                string colorString = GetHEXColorStringWithoutAlpha(colorButton.MenuColor);

                // Only the first matching palette button is checked. If no palette colour matches,
                // selectedColor keeps its value from the previous zone, and tempSelectedColor
                // keeps the zone's own colour for Cancel.
                if (zoneColorString == colorString)
                {
                    colorButton.MenuChecked = true;
                    selectedColor = colorButton.MenuColor;
                    tempSelectedColor = colorButton.MenuColor;
                    break;
                }
            }

            // Apply stays disabled until a palette colour is picked, so the user cannot re-send an
            // unchanged colour.
            ColorPickerApplyAllButton.MenuEnabled = false;
            ColorPickerApplyButton.MenuEnabled = false;
            ShowColorPicker(zone);
        }

        /// <summary>
        /// Hides the button and label of every zone except the one opened, and hides the percentage
        /// labels of all zones. It then raises the visibility event and records the selected zone.
        /// </summary>
        protected void ShowColorPicker(LightingZoneMenuItem zone)
        {
            foreach (var item in ZoneButtonCollection)
            {
                if (item.ZoneLightingMenuItem != zone)
                {
                    item.ZoneButtonMenuItem.MenuVisibility = false;
                    if (item.ZoneLabelMenuItem != null)
                    {
                        item.ZoneLabelMenuItem.MenuVisibility = false;
                    }
                }

                if (item.ZonePercentageLabelMenuItem != null)
                {
                    item.ZonePercentageLabelMenuItem.MenuVisibility = false;
                }
            }

            ColorPickerVisibilityEvent?.Invoke(true);
            // This is assigned after the event fires, so handlers of ColorPickerVisibilityEvent
            // still see the previously selected zone.
            selectedZoneItem = zone;
        }

        /// <summary>
        /// Raises the event with false first, then restores visibility of every zone's button,
        /// label and percentage label, undoing ShowColorPicker.
        /// </summary>
        protected virtual void HideColorPicker()
        {
            ColorPickerVisibilityEvent?.Invoke(false);

            foreach (var item in ZoneButtonCollection)
            {
                item.ZoneButtonMenuItem.MenuVisibility = true;
                if (item.ZoneLabelMenuItem != null)
                {
                    item.ZoneLabelMenuItem.MenuVisibility = true;
                }

                if (item.ZonePercentageLabelMenuItem != null)
                {
                    item.ZonePercentageLabelMenuItem.MenuVisibility = true;
                }
            }
        }

        /// <summary>
        /// Parses the string once and applies it to every zone. Any alpha in the string is replaced
        /// by the current brightness alpha.
        /// </summary>
        protected void RefreshColor(string colorString)
        {
            var brush = (SolidColorBrush)brushConverter.ConvertFromString(colorString);
            foreach (var zone in ZoneButtonCollection)
            {
                RefreshSingleZoneColor(zone.ZoneLightingMenuItem, brush);
            }
        }

        /// <summary>
        /// The array must hold at least as many entries as ZoneButtonCollection; entry i colours
        /// zone i.
        /// </summary>
        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                var zone = ZoneButtonCollection[i];
                RefreshSingleZoneColor(zone.ZoneLightingMenuItem, allZoneColorInfo[i]);
            }
        }

        /// <summary>
        /// Keeps the incoming RGB and replaces alpha from Brightness. A new brush is always built,
        /// so the passed brush, for example the shared "RedColor" application resource, is never
        /// modified.
        /// </summary>
        protected void RefreshSingleZoneColor(LightingZoneMenuItem zoneItem, SolidColorBrush brush)
        {
            int alpha = 0;
            switch (Brightness)
            {
                case ChassisLightingConsts.BrightnessSetting.Dim:
                    alpha = brightnessDim;
                    break;

                case ChassisLightingConsts.BrightnessSetting.Bright:
                    alpha = brightnessBright;
                    break;
            }

            brush = new SolidColorBrush(Color.FromArgb((byte)alpha, brush.Color.R, brush.Color.G, brush.Color.B));
            zoneItem.MenuPolygonBrush = brush;
        }

        /// <summary>
        /// Fills the caller's array with references to each zone's current brush, by index. The
        /// array must already be at least as long as the collection.
        /// </summary>
        protected void UpdateColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                zoneColorInfo[i] = ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush;
            }
        }

        /// <summary>
        /// Hook that sends the zone colours to the device. It is called after a brightness change,
        /// Apply and Apply All; the base does nothing.
        /// </summary>
        protected virtual void SendSetColorCMD()
        {
        }

        /// <summary>
        /// SolidColorBrush.ToString yields "#AARRGGBB". Substring(3) drops the "#" and the two
        /// alpha digits, and the "#" is then re-added: "#80ff0000" becomes "#FF0000".
        /// </summary>
        protected string GetHEXColorStringWithoutAlpha(Brush brush)
        {
            return "#" + brush.ToString().ToUpper().Substring(3);
        }

        /// <summary>
        /// MenuData must equal a ButtonActions member name ("Apply", "ApplyAll", "Cancel").
        /// Enum.Parse throws for any other string.
        /// </summary>
        private void ColorPickerCommonButtonClick(string obj)
        {
            ColorPickerConsts.ButtonActions action = (ColorPickerConsts.ButtonActions)Enum.Parse(typeof(ColorPickerConsts.ButtonActions), obj);
            ColorPickerColorButtonClick(action);
        }

        /// <summary>
        /// Turns the palette button's colour string back into a brush and treats it as a palette
        /// pick.
        /// </summary>
        private void ColorButtonClick(string obj)
        {
            ColorPickerColorButtonClick((SolidColorBrush)brushConverter.ConvertFromString(obj));
        }

        /// <summary>
        /// Builds zones 1 to 9, plus a tenth zone when internal lighting is supported. All zone
        /// colours start from the "RedColor" application resource. The internal-lighting layout
        /// swaps in its own coordinates, scale and button and logo styles.
        /// </summary>
        protected ObservableCollection<ChassisLightingInfoValue> Get9ZoneButtonCollection()
        {
            Point button1Point = new Point(230, 74);
            Point zone1Point = new Point(153, 53);
            Point button2Point = new Point(405, 243);
            Point zone2Point = new Point(469, 372);
            Point button3Point = new Point(231, 416);
            Point zone3Point = new Point(360, 482);
            Point button4Point = new Point(56, 242);
            Point zone4Point = new Point(44, 162);
            Point button5Point = new Point(232, 189);
            Point zone5Point = new Point(360, 257);
            Point button6Point = new Point(286, 243);
            Point zone6Point = new Point(371, 372);
            Point button7Point = new Point(231, 297);
            Point zone7Point = new Point(153, 278);
            Point button8Point = new Point(176, 243);
            Point zone8Point = new Point(141, 162);
            Point button9Point = new Point(291, 358);
            Point zone9Point = new Point(224, 349);
            Point button10Point = new Point(505, 156);
            Point zone10Point = new Point(508, 157);

            // The group applies the scale first, then a 180-degree rotation. Zones 2, 3, 5 and 6
            // use the group; zones 1, 4, 7 and 8 use the scale alone.
            ScaleTransform myscaleTR1 = new ScaleTransform(0.72, 0.78);
            RotateTransform myRotateTR1 = new RotateTransform(180);
            TransformGroup myTransformGroup1 = new TransformGroup();
            myTransformGroup1.Children.Add(myscaleTR1);
            myTransformGroup1.Children.Add(myRotateTR1);

            string styleButtonKey = "TyphonZoneButton1Style";
            string styleLogoKey = "TyphonZoneLightingLogoStyle";

            // This layout replaces every position, the scale and both style keys. Button 10 and
            // zone 10 keep the same coordinates in both layouts.
            if (IsSupportInternalLighting)
            {
                button1Point = new Point(184, 114);
                zone1Point = new Point(121, 101);
                button2Point = new Point(323, 248);
                zone2Point = new Point(377, 349);
                button3Point = new Point(184, 386);
                zone3Point = new Point(289, 435);
                button4Point = new Point(45, 248);
                zone4Point = new Point(34, 187);
                button5Point = new Point(185, 204);
                zone5Point = new Point(289, 258);
                button6Point = new Point(228, 248);
                zone6Point = new Point(298, 349);
                button7Point = new Point(184, 291);
                zone7Point = new Point(122, 278);
                button8Point = new Point(140, 248);
                zone8Point = new Point(113, 187);
                button9Point = new Point(232, 340);
                zone9Point = new Point(179, 332);
                button10Point = new Point(505, 156);
                zone10Point = new Point(508, 157);

                myscaleTR1 = new ScaleTransform(0.58, 0.6);
                // The group is rebuilt so that it holds the new scale; the rotation object is
                // reused.
                myTransformGroup1 = new TransformGroup();
                myTransformGroup1.Children.Add(myscaleTR1);
                myTransformGroup1.Children.Add(myRotateTR1);

                styleButtonKey = "TyphonZoneButton2Style";
                styleLogoKey = "TyphonZoneLightingLogo2Style";
            }
            // The order of entries here fixes each zone's index for RefreshColor, UpdateColorInfo
            // and the AudioPulse label.
            var zoneButtonCollection = new ObservableCollection<ChassisLightingInfoValue>()
                {
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_1,
                            MenuLeft = button1Point.X,
                            MenuTop = button1Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone1Point.X,
                            MenuTop = zone1Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myscaleTR1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterUpDownStyle"] as Style
                        }
                    }, // 1
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_2,
                            MenuLeft = button2Point.X,
                            MenuTop = button2Point.Y,
                            MenuVisibility = true,
                            MenuStyle =TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone2Point.X,
                            MenuTop = zone2Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myTransformGroup1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterLeftRightStyle"] as Style
                        }
                    }, // 2
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_3,
                            MenuLeft = button3Point.X,
                            MenuTop = button3Point.Y,
                            MenuVisibility = true,
                            MenuStyle =TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone3Point.X,
                            MenuTop = zone3Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myTransformGroup1,
                            MenuStyle =TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterUpDownStyle"] as Style
                        }
                    }, // 3
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_4,
                            MenuLeft = button4Point.X,
                            MenuTop = button4Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone4Point.X,
                            MenuTop = zone4Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myscaleTR1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterLeftRightStyle"] as Style
                        }
                    }, // 4
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_5,
                            MenuLeft = button5Point.X,
                            MenuTop = button5Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone5Point.X,
                            MenuTop = zone5Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myTransformGroup1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerUpDownStyle"] as Style
                        }
                    }, // 5
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_6,
                            MenuLeft = button6Point.X,
                            MenuTop = button6Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone6Point.X,
                            MenuTop = zone6Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myTransformGroup1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerLeftRightStyle"] as Style
                        }
                    }, // 6
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_7,
                            MenuLeft = button7Point.X,
                            MenuTop = button7Point.Y,
                            MenuVisibility = true,
                            MenuStyle =TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone7Point.X,
                            MenuTop = zone7Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myscaleTR1,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerUpDownStyle"] as Style
                        }
                    }, // 7
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_8,
                            MenuLeft = button8Point.X,
                            MenuTop = button8Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone8Point.X,
                            MenuTop = zone8Point.Y,
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuRenderTransform = myscaleTR1,
                            MenuStyle =TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerLeftRightStyle"] as Style
                        }
                    }, // 8
                    new ChassisLightingInfoValue
                    {
                        ZoneButtonMenuItem = new LightingMenuItem()
                        {
                            MenuName = Properties.Resources.Text_9,
                            MenuLeft = button9Point.X,
                            MenuTop = button9Point.Y,
                            MenuVisibility = true,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                            MenuLightingCommand = ZoneButtonClickCommand
                        },
                        ZoneLightingMenuItem = new LightingZoneMenuItem()
                        {
                            MenuLeft = zone9Point.X,
                            MenuTop = zone9Point.Y,
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraLogoGray.png",
                            MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                            MenuStyle = TyphonLightingHelper.ResourceDictionary[styleLogoKey] as Style
                        },
                        ZIndex = -1
                    }, // 9
                };

            // Only models with internal lighting get the tenth zone, so the collection holds 9 or
            // 10 entries and callers must not assume either count.
            if (IsSupportInternalLighting)
            {
                zoneButtonCollection.Add(new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem()
                    {
                        MenuName = Properties.Resources.Text_10,
                        MenuLeft = button10Point.X,
                        MenuTop = button10Point.Y,
                        MenuVisibility = true,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary[styleButtonKey] as Style,
                        MenuLightingCommand = ZoneButtonClickCommand
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem()
                    {
                        MenuLeft = zone10Point.X,
                        MenuTop = zone10Point.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraLogoGray.png",
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["ZoneLightingInternalStyle"] as Style
                    }
                }); // 10
            }

            return zoneButtonCollection;
        }

        /// <summary>
        /// Starts disabled; ColorPickerColorButtonClick enables it after a palette pick, and
        /// LightingZoneButtonClick disables it again.
        /// </summary>
        protected IMenuItem GetColorPickerApplyAllButton()
        {
            return new LightingMenuItem()
            {
                MenuName = Properties.Resources.Text_ApplyAll,
                MenuCommand = ColorPickerCommonBtnClickCommand,
                MenuData = "ApplyAll",
                MenuEnabled = false,
                MenuStyle = Application.Current.Resources["ColorPickerApplyAllButtonStyle"] as Style
            };
        }

        protected IMenuItem GetColorPickerApplyButton()
        {
            return new LightingMenuItem()
            {
                MenuName = Properties.Resources.Text_Apply,
                MenuCommand = ColorPickerCommonBtnClickCommand,
                MenuData = "Apply",
                MenuEnabled = false,
                MenuStyle = Application.Current.Resources["ColorPickerApplyButtonStyle"] as Style
            };
        }

        /// <summary>
        /// MenuEnabled is not set here, so Cancel keeps the LightingMenuItem default and is not
        /// toggled by the zone or palette handlers.
        /// </summary>
        protected IMenuItem GetColorPickerCancelButton()
        {
            return new LightingMenuItem()
            {
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_close.png",
                MenuCommand = ColorPickerCommonBtnClickCommand,
                MenuData = "Cancel",
                MenuStyle = Application.Current.Resources["ColorPickerCancelButtonStyle"] as Style
            };
        }

        /// <summary>
        /// One palette button per ColorPickerConsts.ColorList entry, in list order. MenuData holds
        /// the original colour string, which ColorButtonClick parses again, and every button gets
        /// the same group name.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            ObservableCollection<IMenuItem> itemCollection = new ObservableCollection<IMenuItem>();
            foreach (var color in ColorPickerConsts.ColorList)
            {
                itemCollection.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)brushConverter.ConvertFromString(color),
                    MenuCommand = ColorButtonClickCommand,
                    MenuData = color,
                    MenuStyle = Application.Current.Resources["ColorButtonStyle"] as Style,
                    MenuGroupName = groupName
                });
            }

            return itemCollection;
        }
        #endregion

        #region Color Picker 控件绑定属性

        /// <summary>
        /// Localised label with a setter that discards the value, so a binding can write to it
        /// without changing it.
        /// </summary>
        public string ColorPickerMenuLabel
        {
            get { return Properties.Resources.Text_Color; }
            set { }
        }

        public string ColorPickerDesMenuLabel
        {
            get { return Properties.Resources.Text_SelectZone; }
            set { }
        }

        /// <summary>
        /// The three picker buttons are exposed through change-notifying properties so a subclass
        /// can assign them from the Get... factories and the view updates.
        /// </summary>
        public IMenuItem ColorPickerApplyAllButton
        {
            get { return _colorPickerApplyAllButton; }
            set { SetProperty(ref _colorPickerApplyAllButton, value); }
        }

        public IMenuItem ColorPickerApplyButton
        {
            get { return _colorPickerApplyButton; }
            set { SetProperty(ref _colorPickerApplyButton, value); }
        }

        public IMenuItem ColorPickerCancelButton
        {
            get { return _colorPickerCancelButton; }
            set { SetProperty(ref _colorPickerCancelButton, value); }
        }

        /// <summary>
        /// Palette buttons that LightingZoneButtonClick scans to check the button matching the
        /// opened zone's colour.
        /// </summary>
        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get { return _colorButtonCollection; }
            set { SetProperty(ref _colorButtonCollection, value); }
        }
        #endregion
    }
}
