/*
 * Builds the WPF pieces of a four-zone keyboard lighting page: mode menu items, the keyboard
 * background picture, clickable zone buttons, colour picker buttons and slider defaults. It is a
 * ResourceDictionary, so its button styles can route mouse events back into this instance. Every
 * button it creates carries a Prism DelegateCommand with its meaning in MenuData, and the click
 * handler parses that string back into an enum or a brush. The result goes out through a
 * FourZoneEvents<T> publisher for view models to act on. Layout and choice of picture depend on
 * CurrentDevice, and colour, Fn+F4 and storage work is handed to FourZoneHelper.
 */
namespace IXVEVO.Omen.FourZoneModule.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Core.Common;
    using Core.Model.DataStructure.Structs;
    using Core.Model.Device.Enums;
    using Core.Model.Device.Models;
    using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
    using Core.UI.Common.Models;
    using Properties;
    using Prism.Events;
    using MenuItem = Core.UI.Common.Models.MenuItem;
    using static FourZoneKeyboardConsts;
    using static Core.UI.Common.Models.ColorPickerConsts;
    using static FourZoneConsts;
    using static System.Windows.Application;

    /// <summary>
    /// FourZoneModel Resource
    /// </summary>
    /// <seealso cref="ResourceDictionary" />
    [SuppressMessage("ReSharper", "Unity.UnknownResource", Justification = "Property used within UI resources.")]
    [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse", Justification = "set from other dll model")]
    [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "REVIEWED")]
    [SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "REVIEWED")]
    public partial class FourZoneModel : ResourceDictionary, IFourZoneModel
    {
        /// <summary>
        /// Loads the button styles of FourZoneStyles.xaml, whose EventSetters call this instance.
        /// </summary>
        public FourZoneModel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Component resource paths into this module's assembly, so these pictures load from
        /// embedded resources and not from disk.
        /// </summary>
        private const string FOURZONE_MARLINS_KB_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/keyboard-blank-marlins.png";
        private const string FOURZONE_PIRATES_KB_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/keyboard-pirates-blank.png";
        private const string FOURZONE_GAMORA_KB_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/keyboard-blank-gamora.png";
        private const string FOURZONE_STARMADE_KB_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/keyboard-blank-gamora.png";
        private const string COLOR_PICKER_CANCEL_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/closeX.png";
        private const string COLOR_PICKER_NOCOLOR_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/no-color.png";
        private const string COLOR_PICKER_HUE_SLIDER_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/hue-gradient.png";
        private const string COLOR_PICKER_BRIGHTNESS_SLIDER_IMG = "/IXVEVO.Omen.FourZoneModule;component/Assets/brightness-gradient.png";
        /// <summary>
        /// Returned unchanged by GetSaticModeBroderWidth and GetSaticModeBroderHeight to space the
        /// hue and brightness sliders from their labels.
        /// </summary>
        private const double HUE_BRIGHTNESS_SPACE_WIDTH = 48d;
        private const double LABEL_SLIDER_SPACE_HEIGHT = 21d;
        /// <summary>
        /// Used by GetHueThumbColor and GetBrightThumbColor, which both parse this string through
        /// BrushConverter; the value 50 is the starting position of both sliders.
        /// </summary>
        private const string HUE_BRIGHTNESS_DEFAULT_COLOR = "#02ff20";
        private const int HUE_BRIGHTNESS_DEFAULT_VALUE = 50;
        /// <summary>
        /// Width and height of each keyboard picture; GetDojoKbMenuItem and the Voco branch use
        /// literal sizes instead of these.
        /// </summary>
        private const double FOURZONE_MARLINS_KB_IMG_WIDTH = 758d;
        private const double FOURZONE_MARLINS_KB_IMG_HEIGHT = 328d;
        private const double FOURZONE_PIRATES_KB_IMG_WIDTH = 728d;
        private const double FOURZONE_PIRATES_KB_IMG_HEIGHT = 328d;
        private const double FOURZONE_GAMORA_KB_IMG_WIDTH = 691d;
        private const double FOURZONE_GAMORA_KB_IMG_HEIGHT = 280d;
        private const double FOURZONE_STARMADE_KB_IMG_WIDTH = 691d;
        private const double FOURZONE_STARMADE_KB_IMG_HEIGHT = 280d;

        /// <summary>
        /// Left and top offsets of the keyboard picture; right and bottom are zero.
        /// </summary>
        private readonly Thickness FOURZONE_MARLINS_KB_IMG_MARGIN = new Thickness(137d, 64d, 0d, 0d);
        private readonly Thickness FOURZONE_PIRATES_KB_IMG_MARGIN = new Thickness(158d, 64d, 0d, 0d);
        private readonly Thickness FOURZONE_GAMORA_KB_IMG_MARGIN = new Thickness(171d, 80d, 0d, 0d);
        private readonly Thickness FOURZONE_STARMADE_KB_IMG_MARGIN = new Thickness(171d, 80d, 0d, 0d);
        /// <summary>
        /// Positions of the extra enter-key button added for JP layouts, in the same coordinate
        /// space as the zone lists; GetJpEnterKey subtracts ZoneButtonOffset from them just as it
        /// is subtracted from the zone buttons.
        /// </summary>
        private readonly Point FOURZONE_MARLINS_KB_JP_ENTER_KEY = new Point(669d, 168d);
        private readonly Point FOURZONE_PIRATES_KB_JP_ENTER_KEY = new Point(646d, 167d);
        private readonly Point FOURZONE_STARMADE_KB_JP_ENTER_KEY = new Point(683d, 170d);
        private readonly Point FOURZONE_STARMADE_KB_NUMPAD_JP_ENTER_KEY = new Point(665d, 168d);
        private readonly Point FOURZONE_CYBUG_KB_JP_ENTER_KEY = new Point(782.4, 165.4);

        /// <summary>
        /// Application style key shared by the Marlins, Pirates, Gamora and Starmade pictures; Voco
        /// and Dojo look up FourZoneKbBlankImgV3 instead.
        /// </summary>
        private string KeyBoardyStyle = "FourZoneKbBlankImgV2";
        /// <summary>
        /// One converter serves every hex string to brush conversion here; ConvertFromString throws
        /// on a string it cannot parse.
        /// </summary>
        private BrushConverter _brushConverter = new BrushConverter();

        /// <summary>
        /// CurrentFourZoneModeSetting is stamped onto every colour picker event;
        /// LastFourZoneModeSetting lets FourZoneModeMenuClick publish a mode change only when the
        /// mode actually differs.
        /// </summary>
        public FourZoneConsts.FourZoneModeSetting CurrentFourZoneModeSetting { get; set; }
        public FourZoneConsts.FourZoneModeSetting LastFourZoneModeSetting { get; set; }
        /// <summary>
        /// Set by ColorPickerClick and read by IsAdvancedColor.
        /// </summary>
        public FourZoneConsts.ColorPicker CurrColorPicker { get; set; }
        /// <summary>
        /// Static, so the last defaults loaded by InitialColorSettings are shared by every instance
        /// of this dictionary.
        /// </summary>
        private static FourZoneDefaultData _lightingDefaultData;
        /// <summary>
        /// Null until ZoneButtonOffset is first read, then holds the offset for the rest of this
        /// instance's life.
        /// </summary>
        private Point? _zoneButtonOffset;
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
        /// <summary>
        /// Virtual and not cached, so each call asks DeviceModel again; a subclass can override it
        /// to choose a device.
        /// </summary>
        public virtual DeviceEnums.DeviceType CurrentDevice => DeviceModel.Instance.GetDevice();
        /// <summary>
        /// Amount subtracted from every zone and JP enter key position, so the same coordinate
        /// tables can sit on a picture that is placed differently.
        /// </summary>
        public Point ZoneButtonOffset
        {
            get
            {
                // The device is read only on the first access; a later change of CurrentDevice
                // does not move the buttons of this instance.
                if (!_zoneButtonOffset.HasValue)
                {
                    // Example: on Cybug a zone listed at (100, 50) is drawn at (10, 45); devices
                    // not named here use (0, 0) and keep the table values.
                    switch (CurrentDevice)
                    {
                        case DeviceEnums.DeviceType.Cybug:
                            _zoneButtonOffset = new Point(90d, 5d);
                            break;
                        case DeviceEnums.DeviceType.CyclopsLite:
                            _zoneButtonOffset = new Point(55d, 0d);
                            break;
                        default:
                            _zoneButtonOffset = new Point(0d, 0d);
                            break;
                    }
                }

                return _zoneButtonOffset.Value;
            }
        }

        #region Common
        public IMenuItem GetModuleHeader()
        {
            return new MenuItem { MenuName = Resources.Text_Lighting };
        }

        public string GetModeMenuLabel()
        {
            return Resources.Text_Mode;
        }

        /// <summary>
        /// Static comes before Off, and neither item starts checked, so the view must choose the
        /// initial selection.
        /// </summary>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetStaticMenuItem(),
                GetOffMenuItem()
            };
        }

        /// <summary>
        /// MenuData holds the enum name as text; FourZoneModeMenuClick parses it back with
        /// Enum.Parse, so it must stay an exact member name.
        /// </summary>
        private IMenuItem GetOffMenuItem()
        {
            return new FourZoneMenuItem
            {
                MenuName = Resources.Text_Off,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(FourZoneModeMenuClick),
                MenuData = FourZoneConsts.FourZoneModeSetting.Off.ToString(),
                MenuStyle = Current?.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = "FourZoneMode",
                MenuChecked = false,
                MenuAutomationId = "OffMode"
            };
        }

        private IMenuItem GetStaticMenuItem()
        {
            return new FourZoneMenuItem
            {
                MenuName = Resources.Text_Static,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(FourZoneModeMenuClick),
                MenuData = FourZoneConsts.FourZoneModeSetting.Static.ToString(),
                MenuStyle = Current?.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = "FourZoneMode",
                MenuChecked = false,
                MenuAutomationId = "StaticMode"
            };
        }

        /// <summary>
        /// Shared by both mode menu items; obj is the MenuData string of the clicked item.
        /// </summary>
        private void FourZoneModeMenuClick(string obj)
        {
            // Enum.Parse throws on a string that is not a member name or a number.
            var fourZoneSetting = (FourZoneConsts.FourZoneModeSetting)System.Enum.Parse(typeof(FourZoneConsts.FourZoneModeSetting), obj);
            CurrentFourZoneModeSetting = fourZoneSetting;
            // The mode is written to storage on every click, even when it is the same as before.
            FourZoneHelper.WriteModeToStorage((int)CurrentFourZoneModeSetting);
            // Only a real change is published; clicking Static twice in a row writes storage twice
            // but raises one event.
            if (LastFourZoneModeSetting != CurrentFourZoneModeSetting)
            {
                LastFourZoneModeSetting = CurrentFourZoneModeSetting;
                FourZoneEvents<FourZoneConsts.FourZoneModeSetting>.Instance.Publish(CurrentFourZoneModeSetting);
            }
        }

        /// <summary>
        /// Each call creates new view instances, keyed by the mode whose settings panel they show.
        /// </summary>
        public Dictionary<FourZoneConsts.FourZoneModeSetting, UIElement> GetFourZoneSettingControlList()
        {
            return new Dictionary<FourZoneConsts.FourZoneModeSetting, UIElement>
            {
                { FourZoneConsts.FourZoneModeSetting.Static, new Views.FourZoneStaticControl()},
                { FourZoneConsts.FourZoneModeSetting.Off, new Views.FourZoneOffControl()}
            };
        }
        #endregion

        #region Keyboard UI
        /// <summary>
        /// Picks the blank keyboard picture, its size, margin and style from CurrentDevice.
        /// </summary>
        public FourZoneKbMenuItem GetKeyboardBlankImage()
        {
            // Every branch below, the default included, replaces this item, so the instance built
            // here is never returned.
            var image = new FourZoneKbMenuItem();

            switch (CurrentDevice)
            {
                // Pirates series keyboard picture
                case DeviceEnums.DeviceType.Pirates:
                    image = GetPiratesKbMenuItem();
                    break;

                // Marlins series keyboard picture
                case DeviceEnums.DeviceType.Marlins:
                    image = GetMarlinsKbMenuItem();
                    break;

                // Starmade series keyboard picture
                case DeviceEnums.DeviceType.Starmade:
                // Each of these devices, Cybug among them, gets the Starmade picture settings,
                // which use the Gamora image path with the Starmade size and margin.
                case DeviceEnums.DeviceType.NorthStar2023:
                case DeviceEnums.DeviceType.DauntlessDrave2023:
                case DeviceEnums.DeviceType.VengefulVader2023:
                case DeviceEnums.DeviceType.BountyBell2023:
                case DeviceEnums.DeviceType.Cybug:
                case DeviceEnums.DeviceType.Witch:
                case DeviceEnums.DeviceType.Papelbon:
                case DeviceEnums.DeviceType.APLillet:
                case DeviceEnums.DeviceType.Baghera:
                case DeviceEnums.DeviceType.BaggyShorts2023:
                case DeviceEnums.DeviceType.ChillBlast2023:
                case DeviceEnums.DeviceType.DoveEye:
                case DeviceEnums.DeviceType.Magpie:
                case DeviceEnums.DeviceType.MagpieB:
                case DeviceEnums.DeviceType.FuturePenguin2023:
                case DeviceEnums.DeviceType.Blackfin2023:
                    image = GetStarmadeKbMenuItem();
                    break;

                // Voco uses the Gamora picture narrowed to 575 wide with the Starmade margin and
                // the V3 style, built inline with no helper.
                case DeviceEnums.DeviceType.Voco:
                    image = new FourZoneKbMenuItem
                    {
                        MenuImage = FOURZONE_GAMORA_KB_IMG,
                        MenuWidth = 575d,
                        MenuHeight = 280d,
                        MenuMargin = FOURZONE_STARMADE_KB_IMG_MARGIN,
                        MenuStyle = Current.Resources["FourZoneKbBlankImgV3"] as Style
                    };
                    break;

                // CyclopsLite and Dojo share GetDojoKbMenuItem, which is the only picture that
                // sets IsUseBorderBackground.
                case DeviceEnums.DeviceType.CyclopsLite:
                case DeviceEnums.DeviceType.Dojo:
                    image = GetDojoKbMenuItem();
                    break;
                // Any device not named above falls back to the Gamora picture settings.
                default:
                    image = GetGamoraKbMenuItem();
                    break;
            }

            return image;
        }

        /// <summary>
        /// Builds one FourZoneGroups per zone, each holding one button per rectangle of that zone,
        /// with colours and cursor chosen by mode.
        /// </summary>
        public ObservableCollection<FourZoneGroups> GetZoneButtonGroupCollection(FourZoneConsts.FourZoneModeSetting mode, List<List<List<double>>> customZoneList = null)
        {
            var output = new ObservableCollection<FourZoneGroups>();
            // Writes the static KbType as a side effect, so later readers of
            // FourZoneKeyboardConsts see the layout of the device used in this call.
            FourZoneKeyboardConsts.KbType = GetLocalizationCode();
            // A caller-supplied list takes precedence; otherwise the shared ZoneList is used,
            // which is assumed to follow the layout just stored in KbType.
            var zoneList = customZoneList ?? FourZoneKeyboardConsts.ZoneList;

            // With no list at all the method returns null and not an empty collection, so callers
            // have to check for null.
            if (zoneList == null)
            {
                return null;
            }

            SolidColorBrush[] zoneDefaultColors;
            Cursor hand;
            // Static mode shows the default zone colours and a hand cursor; any other mode gets
            // the off colours and an arrow.
            if (mode == FourZoneConsts.FourZoneModeSetting.Static)
            {
                zoneDefaultColors = FourZoneConsts.ZoneDefaultColorsStaticMode;
                hand = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                zoneDefaultColors = FourZoneConsts.ZoneColorsOffMode;
                hand = System.Windows.Input.Cursors.Arrow;
            }
            // The outer list index is the zone index; it picks the colour and becomes each
            // button's MenuData, so the colour array needs at least as many entries as there are
            // zones.
            for (var index = 0; index < zoneList.Count; index++)
            {
                var fourZoneGroupItem = new FourZoneGroups
                {
                    ZoneButtonCollection = new ObservableCollection<FourZoneMenuItem>()
                };

                foreach (var fourZoneCoordinateList in zoneList[index])
                {
                    // Each inner list is read as left, top, width, height. Example on CyclopsLite
                    // (offset 55, 0) with [100, 40, 30, 20]: left 45, top 40, width 38, height 28,
                    // since 8 is added to both sizes.
                    var fourZoneItem = new FourZoneMenuItem
                    {
                        MenuLeft = fourZoneCoordinateList[0] - ZoneButtonOffset.X,
                        MenuTop = fourZoneCoordinateList[1] - ZoneButtonOffset.Y,
                        MenuWidth = fourZoneCoordinateList[2] + 8,
                        MenuHeight = fourZoneCoordinateList[3] + 8,
                        MenuBrush = zoneDefaultColors[index],
                        MenuHand = hand,
                        MenuCommand = new Prism.Commands.DelegateCommand<string>(ZoneButtonClick),
                        MenuData = index.ToString(),
                        MenuBorderBrush = Current.Resources["Transparent"] as SolidColorBrush,
                        MenuStyle = Current.Resources["FourZoneButtonStyle"] as Style
                    };
                    // Reference comparison with the first inner list, so only the first button of
                    // each zone gets an automation id; the rest keep none.
                    if (fourZoneCoordinateList == zoneList[index].First())
                    {
                        fourZoneItem.MenuAutomationId = GetZoneAutomationId(fourZoneItem.MenuData);
                    }

                    fourZoneGroupItem.ZoneButtonCollection.Add(fourZoneItem);
                }

                output.Add(fourZoneGroupItem);
            }

            // JP layouts get one more button, added to the first group and coloured with the first
            // zone's colour; it is added only when GetJpEnterKey knows a position for this device.
            if (FourZoneKeyboardConsts.KbType == FourZoneKeyboardConsts.SKU_CONFIG.JP)
            {
                var jpEnterKey = GetJpEnterKey(zoneDefaultColors[0], hand);
                if (jpEnterKey != null)
                {
                    output[0].ZoneButtonCollection.Add(jpEnterKey);
                }
            }
            return output;
        }

        /// <summary>
        /// Called from every zone button with its MenuData; the zone index string is parsed as a
        /// FourZoneGroup, since Enum.Parse also accepts numeric text.
        /// </summary>
        private void ZoneButtonClick(string obj)
        {
            // Example: a button from zone index 2 sends "2", which becomes the FourZoneGroup whose
            // value is 2.
            var zoneGroup = (FourZoneConsts.FourZoneGroup)System.Enum.Parse(typeof(FourZoneConsts.FourZoneGroup), obj);
            var responseObject = new ZoneButtonEventObject()
            {
                Type = FourZoneConsts.ZoneButtonEventType.Click,
                Data = zoneGroup,
            };

            FourZoneEvents<ZoneButtonEventObject>.Instance.Publish(responseObject);
        }

        /// <summary>
        /// The four helpers below differ only in picture, size and margin; all use the
        /// KeyBoardyStyle key.
        /// </summary>
        private FourZoneKbMenuItem GetMarlinsKbMenuItem()
        {
            return new FourZoneKbMenuItem
            {
                MenuImage = FOURZONE_MARLINS_KB_IMG,
                MenuWidth = FOURZONE_MARLINS_KB_IMG_WIDTH,
                MenuHeight = FOURZONE_MARLINS_KB_IMG_HEIGHT,
                MenuMargin = FOURZONE_MARLINS_KB_IMG_MARGIN,
                MenuStyle = Current.Resources[KeyBoardyStyle] as Style
            };
        }

        private FourZoneKbMenuItem GetPiratesKbMenuItem()
        {
            return new FourZoneKbMenuItem
            {
                MenuImage = FOURZONE_PIRATES_KB_IMG,
                MenuWidth = FOURZONE_PIRATES_KB_IMG_WIDTH,
                MenuHeight = FOURZONE_PIRATES_KB_IMG_HEIGHT,
                MenuMargin = FOURZONE_PIRATES_KB_IMG_MARGIN,
                MenuStyle = Current.Resources[KeyBoardyStyle] as Style
            };
        }

        private FourZoneKbMenuItem GetGamoraKbMenuItem()
        {
            return new FourZoneKbMenuItem
            {
                MenuImage = FOURZONE_GAMORA_KB_IMG,
                MenuWidth = FOURZONE_GAMORA_KB_IMG_WIDTH,
                MenuHeight = FOURZONE_GAMORA_KB_IMG_HEIGHT,
                MenuMargin = FOURZONE_GAMORA_KB_IMG_MARGIN,
                MenuStyle = Current.Resources[KeyBoardyStyle] as Style
            };
        }

        private FourZoneKbMenuItem GetStarmadeKbMenuItem()
        {
            return new FourZoneKbMenuItem
            {
                MenuImage = FOURZONE_GAMORA_KB_IMG,
                MenuWidth = FOURZONE_STARMADE_KB_IMG_WIDTH,
                MenuHeight = FOURZONE_STARMADE_KB_IMG_HEIGHT,
                MenuMargin = FOURZONE_STARMADE_KB_IMG_MARGIN,
                MenuStyle = Current.Resources[KeyBoardyStyle] as Style
            };
        }

        /// <summary>
        /// Dojo uses the Gamora image at 656 by 230 with the Starmade margin and the V3 style, and
        /// sets IsUseBorderBackground.
        /// </summary>
        private FourZoneKbMenuItem GetDojoKbMenuItem()
        {
            return new FourZoneKbMenuItem
            {
                MenuImage = FOURZONE_GAMORA_KB_IMG,
                MenuWidth = 656d,
                MenuHeight = 230d,
                MenuMargin = FOURZONE_STARMADE_KB_IMG_MARGIN,
                MenuStyle = Current.Resources["FourZoneKbBlankImgV3"] as Style,
                IsUseBorderBackground = true
            };
        }

        /// <summary>
        /// Mouse handler reached from the button styles this dictionary loads; it forwards hover
        /// changes on a zone button as ZoneButtonEventObject events.
        /// </summary>
        private void Key_MouseEvent(object sender, MouseEventArgs e)
        {
            var button = sender as Button;
            var menuItem = button?.DataContext as FourZoneMenuItem;

            // The routed event name decides the type, so one handler serves both MouseEnter and
            // MouseLeave.
            string eventName = e.RoutedEvent.Name;
            ZoneButtonEventObject responseObject = new ZoneButtonEventObject();

            switch (eventName)
            {
                case "MouseEnter":
                    responseObject.Type = FourZoneConsts.ZoneButtonEventType.MouseEnter;
                    break;

                case "MouseLeave":
                    responseObject.Type = FourZoneConsts.ZoneButtonEventType.MouseLeave;
                    break;

                default:
                    responseObject.Type = FourZoneConsts.ZoneButtonEventType.Unknown;
                    break;
            }

            // send data to view model
            if (responseObject.Type != FourZoneConsts.ZoneButtonEventType.Unknown)
            {
                // The zone comes from the MenuData on the button's DataContext, the same string
                // ZoneButtonClick parses; events other than enter and leave publish nothing.
                responseObject.Data = (FourZoneConsts.FourZoneGroup)System.Enum.Parse(typeof(FourZoneConsts.FourZoneGroup), menuItem.MenuData);
                FourZoneEvents<ZoneButtonEventObject>.Instance.Publish(responseObject);
            }
        }

        /// <summary>
        /// Returns null for any device not listed below, and GetZoneButtonGroupCollection then adds
        /// no extra key.
        /// </summary>
        public FourZoneMenuItem GetJpEnterKey(SolidColorBrush brush, Cursor hand)
        {
            Point? jpEnterKey = null;
            FourZoneMenuItem output = null;
            Style style = null;
            switch (CurrentDevice)
            {
                case DeviceEnums.DeviceType.Marlins:
                    jpEnterKey = FOURZONE_MARLINS_KB_JP_ENTER_KEY;
                    style = Current.Resources["FourZoneJpEnterButtonStyle"] as Style;
                    break;

                case DeviceEnums.DeviceType.Pirates:
                    jpEnterKey = FOURZONE_PIRATES_KB_JP_ENTER_KEY;
                    style = Current.Resources["FourZoneJpEnterButtonStyle"] as Style;
                    break;

                case DeviceEnums.DeviceType.Starmade:
                case DeviceEnums.DeviceType.NorthStar2023:
                case DeviceEnums.DeviceType.DauntlessDrave2023:
                case DeviceEnums.DeviceType.VengefulVader2023:
                case DeviceEnums.DeviceType.BountyBell2023:
                case DeviceEnums.DeviceType.Witch:
                case DeviceEnums.DeviceType.Papelbon:
                case DeviceEnums.DeviceType.Baghera:
                case DeviceEnums.DeviceType.BaggyShorts2023:
                case DeviceEnums.DeviceType.ChillBlast2023:
                case DeviceEnums.DeviceType.DoveEye:
                case DeviceEnums.DeviceType.Magpie:
                case DeviceEnums.DeviceType.MagpieB:
                case DeviceEnums.DeviceType.FuturePenguin2023:
                case DeviceEnums.DeviceType.Blackfin2023:
                    // Starmade-family keyboards use one of two positions, depending on the
                    // lighting type StarmadeKeyboardHelper reports: NumPad106ISO and
                    // AlphaExtShort103ANSI take the numpad position, all other types take the
                    // plain one.
                    jpEnterKey = (StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.NumPad106ISO)
                    || (StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.AlphaExtShort103ANSI) ?
                    FOURZONE_STARMADE_KB_NUMPAD_JP_ENTER_KEY : FOURZONE_STARMADE_KB_JP_ENTER_KEY;
                    style = Current.Resources["StarmadeJpEnterButtonStyle"] as Style;
                    break;

                case DeviceEnums.DeviceType.Voco:
                    jpEnterKey = new Point(714d, 169d);
                    // Voco and Cybug each take their own style key; the Starmade family shares
                    // StarmadeJpEnterButtonStyle, and Marlins and Pirates share
                    // FourZoneJpEnterButtonStyle.
                    style = Application.Current.Resources["VocoJpEnterButtonStyle"] as Style;
                    break;

                case DeviceEnums.DeviceType.Cybug:
                    jpEnterKey = FOURZONE_CYBUG_KB_JP_ENTER_KEY;
                    style = Application.Current.Resources["CybugJpEnterButtonStyle"] as Style;
                    break;
            }

            // Unlike the zone buttons, this item gets no width or height here.
            if (jpEnterKey.HasValue)
            {
                // MenuData is the numeric text of Zone1, so a click goes through ZoneButtonClick
                // and is reported exactly as a click on zone 1.
                output = new FourZoneMenuItem
                {
                    MenuLeft = (double)jpEnterKey?.X - ZoneButtonOffset.X,
                    MenuTop = (double)jpEnterKey?.Y - ZoneButtonOffset.Y,
                    MenuBrush = brush,
                    MenuHand = hand,
                    MenuCommand = new Prism.Commands.DelegateCommand<string>(ZoneButtonClick),
                    MenuData = ((int)FourZoneConsts.FourZoneGroup.Zone1).ToString("D"),
                    MenuBorderBrush = Current.Resources["Transparent"] as SolidColorBrush,
                    MenuStyle = style
                };
            }

            return output;
        }
        #endregion


        #region ColorPicker UI
        public string GetColorPickerMenuLabel()
        {
            return Resources.Text_Color;
        }
        public string GetColorPickerDesMenuLabel()
        {
            return Resources.Text_SelectZone;
        }
        /// <summary>
        /// Cancel is sent through ColorPickerButtonClick, which parses MenuData as
        /// FourZoneButtonActions, so the CommonButtons name used here must also be a
        /// FourZoneButtonActions name.
        /// </summary>
        public IMenuItem GetColorPickerCancelButton()
        {
            return new FourZoneMenuItem
            {
                MenuImage = COLOR_PICKER_CANCEL_IMG,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = CommonButtons.Cancel.ToString(),
                MenuStyle = Current.Resources["ColorPickerCancelButtonStyle"] as Style
            };
        }
        /// <summary>
        /// One swatch per ColorList entry in list order, then a final black swatch with the
        /// no-colour picture and its own style.
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            var output = new ObservableCollection<IMenuItem>();
            // MenuData keeps the original string so ColorButtonClick can turn it back into a
            // brush; only four exact hex strings get an automation id.
            foreach (string colorString in ColorList)
            {
                output.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)_brushConverter.ConvertFromString(colorString),
                    MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorButtonClick),
                    MenuData = colorString,
                    MenuStyle = Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = "FourZoneColorBtn",
                    MenuAutomationId = GetColorButtonAutomationId(colorString)
                });
            }

            // This last swatch sends "#000000" like any other colour but gets no automation id.
            output.Add(new ColorPickerMenuItem
            {
                MenuColor = (SolidColorBrush)_brushConverter.ConvertFromString("#000000"),
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorButtonClick),
                MenuData = "#000000",
                MenuStyle = Current.Resources["NoColorButtonStyle"] as Style,
                MenuImage = COLOR_PICKER_NOCOLOR_IMG,
                MenuGroupName = "FourZoneColorBtn"
            });

            return output;
        }

        /// <summary>
        /// Publishes a ColorPickerClickObject whose Data is a brush; ColorPickerButtonClick
        /// publishes the same type with a button action, so subscribers must check the type of
        /// Data.
        /// </summary>
        private void ColorButtonClick(string obj)
        {
            FourZoneEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject
            {
                Mode = CurrentFourZoneModeSetting,
                Data = (SolidColorBrush)_brushConverter.ConvertFromString(obj)
            });
        }

        public IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerClick),
                MenuData = FourZoneConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = "FourZoneBasicAdv",
                MenuAutomationId = "AdvancedSetting"
            };
        }

        public IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerClick),
                MenuData = FourZoneConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = "FourZoneBasicAdv",
                MenuAutomationId = "BasicSetting"
            };
        }

        /// <summary>
        /// Records which picker tab is active, then publishes the ColorPicker value parsed from the
        /// clicked button's name.
        /// </summary>
        private void ColorPickerClick(string obj)
        {
            var colorPicker = (FourZoneConsts.ColorPicker)System.Enum.Parse(typeof(FourZoneConsts.ColorPicker), obj);
            CurrColorPicker = colorPicker;
            FourZoneEvents<ColorPicker>.Instance.Publish(CurrColorPicker);
        }
        public string GetColorPickerBasicColorLabel()
        {
            return Resources.Text_Color;
        }

        public string GetHueLabel()
        {
            return Resources.Text_Hue;
        }

        public string GetBrightLabel()
        {
            return Core.UI.Common.Properties.Resources.Text_Intensity;
        }

        /// <summary>
        /// The two values below are fixed spacing constants and do not depend on the device.
        /// </summary>
        public double GetSaticModeBroderWidth()
        {
            return HUE_BRIGHTNESS_SPACE_WIDTH;
        }
        public double GetSaticModeBroderHeight()
        {
            return LABEL_SLIDER_SPACE_HEIGHT;
        }

        public Visibility GetVisibilityBasic()
        {
            return Visibility.Visible;
        }

        /// <summary>
        /// The hue and brightness thumbs start with the same default colour, and both sliders start
        /// at the same value.
        /// </summary>
        public SolidColorBrush GetHueThumbColor()
        {
            return (SolidColorBrush)_brushConverter.ConvertFromString(HUE_BRIGHTNESS_DEFAULT_COLOR);
        }

        public string GetHueSliderImage()
        {
            return COLOR_PICKER_HUE_SLIDER_IMG;
        }

        public SolidColorBrush GetBrightThumbColor()
        {
            return (SolidColorBrush)_brushConverter.ConvertFromString(HUE_BRIGHTNESS_DEFAULT_COLOR);
        }

        public string GetBrightSliderImage()
        {
            return COLOR_PICKER_BRIGHTNESS_SLIDER_IMG;
        }

        public double GetBrightValue()
        {
            return HUE_BRIGHTNESS_DEFAULT_VALUE;
        }

        public double GetHueValue()
        {
            return HUE_BRIGHTNESS_DEFAULT_VALUE;
        }

        /// <summary>
        /// Static mode shows Restore, Discard and Apply in that order, while Off mode shows only
        /// Apply; all start disabled, so a view model must enable them.
        /// </summary>
        public ObservableCollection<IMenuItem> GetStaticModeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetColorPickerRestoreButton(),
                GetColorPickerDiscardButton(),
                GetColorPickerApplyButton()
            };
        }

        public ObservableCollection<IMenuItem> GetOffModeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetColorPickerApplyButton()
            };
        }
        /// <summary>
        /// Each call returns a new item, so the Apply buttons in the static and off collections are
        /// separate objects.
        /// </summary>
        public IMenuItem GetColorPickerApplyButton()
        {
            return new FourZoneMenuItem
            {
                MenuName = Resources.Text_Apply,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = CommonButtons.Apply.ToString(),
                MenuEnabled = false,
                MenuStyle = Current.Resources["StyleIntelOCButton"] as Style,
                MenuAutomationId = "ApplySetting"
            };
        }
        public IMenuItem GetColorPickerDiscardButton()
        {
            return new FourZoneMenuItem
            {
                MenuName = Resources.Text_Discard,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = CommonButtons.Discard.ToString(),
                MenuEnabled = false,
                MenuStyle = Current.Resources["StyleIntelOCButton"] as Style,
                MenuAutomationId = "DiscardChange"
            };
        }
        public IMenuItem GetColorPickerRestoreButton()
        {
            return new FourZoneMenuItem
            {
                MenuName = Resources.Text_Restore,
                MenuCommand = new Prism.Commands.DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = CommonButtons.Restore.ToString(),
                MenuEnabled = false,
                MenuStyle = Current.Resources["StyleRestoreDefault"] as Style,
                MenuAutomationId = "RestoreDefault"
            };
        }

        /// <summary>
        /// Shared by Apply, Discard, Restore and Cancel; the button name is parsed into
        /// FourZoneButtonActions and published with the current mode.
        /// </summary>
        private void ColorPickerButtonClick(string obj)
        {
            // Enum.Parse throws if a MenuData name has no matching FourZoneButtonActions member.
            var buttonAction = (FourZoneButtonActions)System.Enum.Parse(typeof(FourZoneButtonActions), obj);
            FourZoneEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject
            {
                Mode = CurrentFourZoneModeSetting,
                Data = buttonAction
            });
        }


        public async Task<SolidColorBrush[]> GetColor()
        {
            return await FourZoneHelper.GetColorAsync();
        }
        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions; the colours are applied
        /// first, then handled by mode.
        /// </summary>
        public async void SetColor(SolidColorBrush[] brush)
        {
            // The brushes go to the device first; storing them below happens only after this
            // completes.
            await FourZoneHelper.SetColorAsync(brush);

            // Only Static mode saves the colours and turns Fn+F4 on; in other modes the colours
            // are applied but neither saved nor followed by a Fn+F4 change.
            if (CurrentFourZoneModeSetting == FourZoneConsts.FourZoneModeSetting.Static)
            {
                FourZoneHelper.WriteStaticColor(brush);
                // SetFnF4Status is also async void, so SetColor can finish before the Fn+F4 change
                // does.
                SetFnF4Status(true);
            }
        }

        public async Task<bool> GetFnF4Status()
        {
            return await FourZoneHelper.GetFnF4StatusAsync();
        }

        public async void SetFnF4Status(bool enable)
        {
            await FourZoneHelper.SetFnF4StatusAsync(enable);
        }

        /// <summary>
        /// Decides which layout GetZoneButtonGroupCollection stores in KbType, and so whether a JP
        /// enter key is added.
        /// </summary>
        public FourZoneKeyboardConsts.SKU_CONFIG GetLocalizationCode()
        {
            switch (CurrentDevice)
            {
                // Pirates series: winx zh-TW keyboard unlighting
                case DeviceEnums.DeviceType.Pirates:
                case DeviceEnums.DeviceType.Marlins:

                // Starmade series
                case DeviceEnums.DeviceType.Starmade:
                case DeviceEnums.DeviceType.NorthStar2023:
                case DeviceEnums.DeviceType.DauntlessDrave2023:
                case DeviceEnums.DeviceType.VengefulVader2023:
                case DeviceEnums.DeviceType.BountyBell2023:
                case DeviceEnums.DeviceType.Cybug:
                case DeviceEnums.DeviceType.Witch:
                case DeviceEnums.DeviceType.Papelbon:
                case DeviceEnums.DeviceType.Baghera:
                case DeviceEnums.DeviceType.BaggyShorts2023:
                case DeviceEnums.DeviceType.ChillBlast2023:
                case DeviceEnums.DeviceType.DoveEye:
                case DeviceEnums.DeviceType.Magpie:
                case DeviceEnums.DeviceType.MagpieB:
                case DeviceEnums.DeviceType.Voco:
                case DeviceEnums.DeviceType.FuturePenguin2023:
                case DeviceEnums.DeviceType.Blackfin2023:
                    // Only the devices listed ask the helper for the installed layout; this list
                    // has Voco but not APLillet.
                    return FourZoneHelper.GetLocalizationCode();
                default:
                    // Every other device, including APLillet, CyclopsLite and Dojo, is treated as
                    // US, so they never get the JP enter key.
                    return SKU_CONFIG.US;
            }
        }

        /// <summary>
        /// async void; the defaults are stored in the shared static field before being published,
        /// so subscribers and later reads see the same object.
        /// </summary>
        public async void InitialColorSettings()
        {
            _lightingDefaultData = await FourZoneHelper.InitialColorSettings();
            FourZoneEvents<FourZoneDefaultData>.Instance.Publish(_lightingDefaultData);
        }

        /// <summary>
        /// Returns the text "Yes" only while the Advanced picker is selected, and "No" otherwise,
        /// including before any picker click.
        /// </summary>
        public string IsAdvancedColor()
        {
            if (!CurrColorPicker.Equals(FourZoneConsts.ColorPicker.Advanced))
            {
                return "No";
            }
            return "Yes";
        }
        #endregion

        #region Automation Id
        /// <summary>
        /// Parses the zone index string again to give the first button of each zone a fixed
        /// automation name; any other value gives an empty string.
        /// </summary>
        private string GetZoneAutomationId(string zoneIndex)
        {
            var zone = (FourZoneConsts.FourZoneGroup)System.Enum.Parse(typeof(FourZoneConsts.FourZoneGroup), zoneIndex);
            var automationId = string.Empty;
            switch (zone)
            {
                case FourZoneConsts.FourZoneGroup.Zone1:
                    automationId = "KBRight";
                    break;
                case FourZoneConsts.FourZoneGroup.Zone2:
                    automationId = "KBMid";
                    break;
                case FourZoneConsts.FourZoneGroup.Zone3:
                    automationId = "KBLeft";
                    break;
                case FourZoneConsts.FourZoneGroup.Zone4:
                    automationId = "KBWasd";
                    break;
                default:
                    break;
            }
            return automationId;
        }

        /// <summary>
        /// Matches the exact hex text from ColorList, case and alpha prefix included; any other
        /// string gives an empty id.
        /// </summary>
        private string GetColorButtonAutomationId(string colorString)
        {
            string result = string.Empty;
            switch (colorString)
            {
                case "#FFFF0000":
                    result = "ColorRed";
                    break;
                case "#FF0FFA36":
                    result = "ColorGreen";
                    break;
                case "#FF0F36FA":
                    result = "ColorBlue";
                    break;
                case "#FFFFFFFF":
                    result = "ColorWhite";
                    break;
            }

            return result;
        }
        #endregion
    }
}
