/*
 * Builds the WPF content for a chassis lighting page: a mode menu, eight zone buttons with
 * lighting shapes at fixed canvas spots, background images, a color palette with picker buttons,
 * phase buttons and one settings control per mode. Click handlers turn the command parameter into
 * a typed value and publish it on the ChassisLightingEvents singleton for that payload type, so
 * listeners subscribe by type rather than to this class. The only state kept is the current mode.
 * A mode menu click sets it, and every color-picker event carries it. The Set methods map UI
 * choices to numbers and hand them to ChassisLightingHelper, first applying them through Set calls
 * and then storing them through Write calls. The collection and button getters create new objects
 * on every call and read their styles from Application.Current resources, so the application
 * resources must be loaded first.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.DragonLightingModule.Properties;
using IXVEVO.Omen.DragonLightingModule.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// The model class of the chassis lighting
    /// </summary>
    public class ChassisLightingModel : IChassisLightingModel
    {
        #region Private Members
        /// <summary>
        /// Component paths into this assembly's Assets folder. GetLightingBackgroundImageCollection
        /// uses the first three, and the icon is the image of zone 1's lighting item.
        /// </summary>
        private const string chassisLightingImgTop = "/IXVEVO.Omen.DragonLightingModule;component/Assets/exteriorTop.png";
        private const string chassisLightingImgBack = "/IXVEVO.Omen.DragonLightingModule;component/Assets/exteriorBack.png";
        private const string chassisLightingImgInside = "/IXVEVO.Omen.DragonLightingModule;component/Assets/exteriorInside.png";
        private const string chassisLightingImgIcon = "/IXVEVO.Omen.DragonLightingModule;component/Assets/OmenIco.png";

        /// <summary>
        /// Canvas positions for the three background images, used as MenuLeft (X) and MenuTop (Y).
        /// Each one pairs with the image constant of the same name.
        /// </summary>
        private readonly Point chassisLightingImgPositionTop = new Point(43, 76);
        private readonly Point chassisLightingImgPositionBack = new Point(43, 443);
        private readonly Point chassisLightingImgPositionInside = new Point(533, 78);

        /// <summary>
        /// Each zone has a button position and a lighting-shape position. GetZoneButtonCollection
        /// reads a pair by its number into MenuLeft/MenuTop, so moving a zone means editing both
        /// points of that number.
        /// </summary>
        private readonly Point zoneButtonPosition1 = new Point(240, 82);
        private readonly Point zoneLightingPosition1 = new Point(238, 161);
        private readonly Point zoneButtonPosition2 = new Point(77, 179);
        private readonly Point zoneLightingPosition2 = new Point(192, 208);
        private readonly Point zoneButtonPosition3 = new Point(404, 179);
        private readonly Point zoneLightingPosition3 = new Point(354, 208);
        private readonly Point zoneButtonPosition4 = new Point(77, 311);
        private readonly Point zoneLightingPosition4 = new Point(191, 288);
        private readonly Point zoneButtonPosition5 = new Point(404, 311);
        private readonly Point zoneLightingPosition5 = new Point(355, 288);
        private readonly Point zoneButtonPosition6 = new Point(77, 432);
        private readonly Point zoneLightingPosition6 = new Point(138, 444);
        private readonly Point zoneButtonPosition7 = new Point(591, 82);
        private readonly Point zoneLightingPosition7 = new Point(551, 123);
        private readonly Point zoneButtonPosition8 = new Point(826, 82);
        private readonly Point zoneLightingPosition8 = new Point(711, 121);

        /// <summary>
        /// mode enum of the chassis lighting
        /// </summary>
        private ChassisLightingConsts.ChassisModeSetting _currentChassisModeSetting;//for lighting page
        /// <summary>
        /// Color converter
        /// </summary>
        private BrushConverter brushConverter = new BrushConverter();

        /// <summary>
        /// add symbol
        /// </summary>
        private const string addSymbol = "+";
        /// <summary>
        /// Image shown on the Cancel button built in GetColorPickerCancelButton.
        /// </summary>
        private const string colorPickerXImagePath = "/IXVEVO.Omen.DragonLightingModule;component/Assets/closeX.png";
        #endregion
        #region Public Members
        /// <summary>
        /// A fixed component path into the shared UI library's assets, not into this module.
        /// </summary>
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
        /// <summary>
        /// mode enum of the chassis lighting
        /// </summary>
        public ChassisLightingConsts.ChassisModeSetting CurrentChassisModeSetting
        {
            get
            {
                return _currentChassisModeSetting;
            }
            // The setter only stores the value; it neither writes the mode nor publishes an event.
            // ChassisModeMenuClick is the path that does both, so setting the property directly
            // leaves the device and the listeners unchanged.
            set
            {
                _currentChassisModeSetting = value;

            }
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetModeMenuLabel()
        {
            // The label getters here and below return localized strings from the module resources
            // and keep no state.
            return Resources.Text_Mode;
        }
        /// <summary>
        /// The order here is the order shown: Static Color, Color Loop, Off. All three share the
        /// group name "ChassisMode" and start unchecked, so none shows as selected until something
        /// else checks one.
        /// </summary>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetStaticColorMenuItem(),
                GetColorLoopMenuItem(),
                GetOffMenuItem(),
            };
        }

        /// <summary>
        /// MenuData holds the enum member's name as a string, and ChassisModeMenuClick parses it
        /// back. Renaming an enum member stays consistent because ToString and Parse both use the
        /// name.
        /// </summary>
        private IMenuItem GetOffMenuItem()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Off,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.Off.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetColorLoopMenuItem()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_ColorLoop,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.ColorLoop.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetStaticColorMenuItem()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_StaticColor,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingConsts.ChassisModeSetting.StaticColor.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        /// <summary>
        /// Runs for any of the three mode items, told apart only by the string in MenuData. The
        /// order matters: the field is set first so later color-picker events read the new mode,
        /// then the mode is written, then the event is published.
        /// </summary>
        private void ChassisModeMenuClick(string obj)
        {
            // Enum.Parse throws ArgumentException for a string that is not a member name, and
            // ArgumentNullException for null, so the parameter must be one of the MenuData
            // strings.
            var chassisLightingMode = Enum.Parse(typeof(ChassisLightingConsts.ChassisModeSetting), obj);

            CurrentChassisModeSetting = (ChassisLightingConsts.ChassisModeSetting)chassisLightingMode;

            // Writes the enum's underlying integer, so reordering or renumbering
            // ChassisModeSetting members changes the value that gets stored.
            ChassisLightingHelper.WriteModeReg((int)CurrentChassisModeSetting);
            // Subscribers get the mode in the payload, so they do not need a reference to this
            // model.
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Publish(CurrentChassisModeSetting);
        }
        /// <summary>
        /// Collection of zone's menu item
        /// </summary>
        public ObservableCollection<ChassisLightingInfoValue> GetZoneButtonCollection()
        {
            // Eight zones listed in the order 1, 3, 5, 4, 2, 7, 6, 8, not in numeric order; each
            // entry pairs one zone's button with its lighting shape under the same number. Every
            // shape starts with the RedColor brush. Zones 3 and 5 use ScaleTransform(-1.05, 1.05),
            // which scales by 1.05 and flips horizontally, while zones 4 and 2 scale by 1.05
            // without flipping, so the right-hand shapes reuse the left-hand path styles as mirror
            // images. Zone 1 shows the icon image instead of a path.
            return new ObservableCollection<ChassisLightingInfoValue>
            {
                new ChassisLightingInfoValue
                {
                    // Every zone button shares ZoneButtonClick. It receives whatever the view
                    // binds as the command parameter, not this item, and that parameter must be a
                    // LightingZoneMenuItem for the event to carry a zone.
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_1,
                        MenuLeft = zoneButtonPosition1.X,
                        MenuTop = zoneButtonPosition1.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition1.X,
                        MenuTop = zoneLightingPosition1.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuImage = chassisLightingImgIcon,
                        MenuStyle = Application.Current.Resources["ZoneLightingLogoStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_3,
                        MenuLeft = zoneButtonPosition3.X,
                        MenuTop = zoneButtonPosition3.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition3.X,
                        MenuTop = zoneLightingPosition3.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(-1.05, 1.05),
                        MenuStyle = Application.Current.Resources["ZoneLightingXUpPathStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_5,
                        MenuLeft = zoneButtonPosition5.X,
                        MenuTop = zoneButtonPosition5.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition5.X,
                        MenuTop = zoneLightingPosition5.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(-1.05, 1.05),
                        MenuStyle = Application.Current.Resources["ZoneLightingXDownPathStyle"] as Style,
                    },
                },
                    new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_4,
                        MenuLeft = zoneButtonPosition4.X,
                        MenuTop = zoneButtonPosition4.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition4.X,
                        MenuTop = zoneLightingPosition4.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(1.05, 1.05),
                        MenuStyle = Application.Current.Resources["ZoneLightingXDownPathStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_2,
                        MenuLeft = zoneButtonPosition2.X,
                        MenuTop = zoneButtonPosition2.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition2.X,
                        MenuTop = zoneLightingPosition2.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(1.05, 1.05),
                        MenuStyle = Application.Current.Resources["ZoneLightingXUpPathStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_7,
                        MenuLeft = zoneButtonPosition7.X,
                        MenuTop = zoneButtonPosition7.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition7.X,
                        MenuTop = zoneLightingPosition7.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuStyle = Application.Current.Resources["ZoneLightingPowerPathStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_6,
                        MenuLeft = zoneButtonPosition6.X,
                        MenuTop = zoneButtonPosition6.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition6.X,
                        MenuTop = zoneLightingPosition6.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuStyle = Application.Current.Resources["ZoneLightingBackPathStyle"] as Style,
                    },
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Resources.Text_8,
                        MenuLeft = zoneButtonPosition8.X,
                        MenuTop = zoneButtonPosition8.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = new DelegateCommand<object>(ZoneButtonClick),
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style,
                    },
                        ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition8.X,
                        MenuTop = zoneLightingPosition8.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuStyle = Application.Current.Resources["ZoneLightingOmenStyle"] as Style,
                    },
                },
            };
        }

        /// <summary>
        /// Static pictures placed on the same canvas as the zones. They have no command or style,
        /// only an image and a position.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLightingBackgroundImageCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new LightingMenuItem
                {
                    MenuImage = chassisLightingImgTop,
                    MenuLeft = chassisLightingImgPositionTop.X,
                    MenuTop = chassisLightingImgPositionTop.Y,
                },
                new LightingMenuItem
                {
                    MenuImage = chassisLightingImgBack,
                    MenuLeft = chassisLightingImgPositionBack.X,
                    MenuTop = chassisLightingImgPositionBack.Y,
                },
                new LightingMenuItem
                {
                    MenuImage = chassisLightingImgInside,
                    MenuLeft = chassisLightingImgPositionInside.X,
                    MenuTop = chassisLightingImgPositionInside.Y,
                },
            };
        }

        /// <summary>
        /// Zone button click handler
        /// </summary>
        private void ZoneButtonClick(object obj)
        {
            // The as cast gives null when the parameter is not a LightingZoneMenuItem, and that
            // null is still published, so subscribers must allow a null payload.
            var zoneButton = obj as LightingZoneMenuItem;
            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Publish(zoneButton);
        }

        /// <summary>
        /// Setting controls of chassis lighting modes
        /// </summary>
        public Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement> GetChassisLightingSettingControlList()
        {
            // Keys cover the same three modes as the mode menu, so a listener can look up the
            // control for any published mode. New controls are created on every call, so callers
            // should keep one dictionary rather than calling again.
            return new Dictionary<ChassisLightingConsts.ChassisModeSetting, UIElement>
            {
                {ChassisLightingConsts.ChassisModeSetting.StaticColor, new ChassisStaticColorControl() },
                {ChassisLightingConsts.ChassisModeSetting.ColorLoop, new ChassisColorLoopControl() },
                {ChassisLightingConsts.ChassisModeSetting.Off, new ChassisOffControl() },
            };
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetColorPickerMenuLabel()
        {
            // The remaining label getters follow the same pattern: each returns one resource
            // string unchanged.
            return Resources.Text_Color;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetColorPickerDesMenuLabel()
        {
            return Resources.Text_SelectZone;
        }
        /// <summary>
        /// Color Picker page - Apply All button
        /// </summary>
        public IMenuItem GetColorPickerApplyAllButton()
        {
            // Apply All, Apply and Cancel all route to ColorPickerButtonClick and are told apart
            // only by MenuData. Apply All and Apply start disabled, and this class never enables
            // them.
            return new LightingMenuItem
            {
                MenuName = Resources.Text_ApplyAll,
                MenuCommand = new DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = ColorPickerConsts.ButtonActions.ApplyAll.ToString(),
                MenuEnabled = false,//set false firstly
                MenuStyle = Application.Current.Resources["ColorPickerApplyAllButtonStyle"] as Style,
            };
        }
        /// <summary>
        /// Color Picker page - Apply button
        /// </summary>
        public IMenuItem GetColorPickerApplyButton()
        {
            // Same shape as Apply All but with the Apply action name and its own style; it also
            // starts disabled.
            return new LightingMenuItem
            {
                MenuName = Resources.Text_Apply,
                MenuCommand = new DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = ColorPickerConsts.ButtonActions.Apply.ToString(),
                MenuEnabled = false, //set false firstly
                MenuStyle = Application.Current.Resources["ColorPickerApplyButtonStyle"] as Style,
            };
        }
        /// <summary>
        /// Color Picker page - Cancel button
        /// </summary>
        public IMenuItem GetColorPickerCancelButton()
        {
            // MenuEnabled is not set here, so Cancel keeps the item's default, unlike the two
            // Apply buttons.
            return new LightingMenuItem
            {
                MenuImage = colorPickerXImagePath,
                MenuCommand = new DelegateCommand<string>(ColorPickerButtonClick),
                MenuData = ColorPickerConsts.ButtonActions.Cancel.ToString(),
                MenuStyle = Application.Current.Resources["ColorPickerCancelButtonStyle"] as Style,
            };
        }

        /// <summary>
        /// Color Picker page - Color Palette
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            // One palette button per string in ColorPickerConsts.ColorList, in list order. The
            // string is converted to a brush for display and also kept as MenuData, so
            // ColorButtonClick converts it again. A string BrushConverter cannot parse throws, and
            // the palette is not built.
            var colorCollection = new ObservableCollection<IMenuItem>();

            foreach (var item in ColorPickerConsts.ColorList)
            {
                // The shared group name "ChassisColorBtn" ties every palette button into one
                // group.
                colorCollection.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)brushConverter.ConvertFromString(item),
                    MenuCommand = new DelegateCommand<string>(ColorButtonClick),
                    MenuData = item,
                    MenuStyle = Application.Current.Resources["ColorButtonStyle"] as Style,
                    MenuGroupName = "ChassisColorBtn",
                });
            }

            return colorCollection;
        }

        private void ColorButtonClick(string obj)
        {
            // The payload carries the mode at click time, so a listener can tell which mode's
            // color was picked. Here Data is a SolidColorBrush, while ColorPickerButtonClick sends
            // a ButtonActions value on the same event type, so subscribers must check Data's
            // runtime type.
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject
            {
                Mode = CurrentChassisModeSetting,
                Data = (SolidColorBrush)brushConverter.ConvertFromString(obj),
            });
        }

        private void ColorPickerButtonClick(string obj)
        {
            // Turns the MenuData name back into Apply, ApplyAll or Cancel. A string that is not a
            // member name throws ArgumentException.
            var inputData = (ColorPickerConsts.ButtonActions)Enum.Parse(typeof(ColorPickerConsts.ButtonActions), obj);

            ChassisLightingEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject
            {
                Mode = CurrentChassisModeSetting,
                Data = inputData,
            });
        }
        /// <summary>
        /// Phase page - Phase1 - Phase6
        /// </summary>
        public string GetPhaseLabel()
        {
            return Resources.Text_Phase;
        }
        /// <summary>
        /// Five items: phases 1 to 4 and a "+" add button. Only phases 3 and 4 get an
        /// XButtonCommand, so phases 1 and 2 have no delete action. Phase 1 hides its dot. The add
        /// button starts collapsed with MenuChecked set to null rather than false.
        /// </summary>
        public ObservableCollection<ChassisPhaseMenuItem> GetPhaseButtonCollection()
        {
            return new ObservableCollection<ChassisPhaseMenuItem>
            {
                new ChassisPhaseMenuItem
                {
                    // The number buttons pass a 1-based phase number as their parameter, which
                    // PhaseButtonClick and DeletePhaseButtonClick convert to a 0-based index.
                    MenuName = Resources.Text_1,
                    NumberButtonCommand = new DelegateCommand<object>(PhaseButtonClick),
                    MenuDotVisibility = Visibility.Collapsed,
                },
                new ChassisPhaseMenuItem
                {
                    MenuName = Resources.Text_2,
                    NumberButtonCommand = new DelegateCommand<object>(PhaseButtonClick),
                },
                new ChassisPhaseMenuItem
                {
                    MenuName = Resources.Text_3,
                    NumberButtonCommand = new DelegateCommand<object>(PhaseButtonClick),
                    XButtonCommand = new DelegateCommand<object>(DeletePhaseButtonClick),
                },
                new ChassisPhaseMenuItem
                {
                    MenuName = Resources.Text_4,
                    NumberButtonCommand = new DelegateCommand<object>(PhaseButtonClick),
                    XButtonCommand = new DelegateCommand<object>(DeletePhaseButtonClick),
                },
                new ChassisPhaseMenuItem
                {
                    MenuName = addSymbol,
                    MenuChecked = null,
                    NumberButtonCommand = new DelegateCommand<object>(AddPhaseButtonClick),
                    MenuVisibility = Visibility.Collapsed,
                },
            };
        }

        /// <summary>
        /// The parameter is ignored and no Index is set, so the listener decides where the new
        /// phase goes.
        /// </summary>
        private void AddPhaseButtonClick(object obj)
        {
            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject
            {
                Action = ChassisLightingConsts.PhaseButtonAction.Add,
            });
        }
        /// <summary>
        /// Publishes a Delete action with a 0-based index; the listener removes the phase.
        /// </summary>
        private void DeletePhaseButtonClick(object obj)
        {
            // The parameter's text is parsed as the 1-based phase number. For example, "3" becomes
            // index 2. Text that is not a number throws FormatException, and a null parameter
            // fails on ToString.
            int index = int.Parse(obj.ToString());
            index = index - 1;
            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject
            {
                Action = ChassisLightingConsts.PhaseButtonAction.Delete,
                Index = index,
            });
        }

        /// <summary>
        /// Same conversion as DeletePhaseButtonClick, but it publishes Select. For example,
        /// clicking phase "1" publishes index 0.
        /// </summary>
        private void PhaseButtonClick(object obj)
        {
            int index = int.Parse(obj.ToString());
            index = index - 1;

            ChassisLightingEvents<PhaseClickObject>.Instance.Publish(new PhaseClickObject
            {
                Action = ChassisLightingConsts.PhaseButtonAction.Select,
                Index = index,
            });
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetBrightnessMenuLabel()
        {
            return Resources.Text_Brightness;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetBrightMenuLabel()
        {
            return Resources.Text_Bright;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetDimMenuLabel()
        {
            return Resources.Text_Dim;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetDurationMenuLabel()
        {
            return Resources.Text_Duration;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetShortMenuLabel()
        {
            return Resources.Text_Short;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetMediumMenuLabel()
        {
            return Resources.Text_Medium;
        }
        /// <summary>
        /// menu name
        /// </summary>
        public string GetLongMenuLabel()
        {
            return Resources.Text_Long;
        }
        /// <summary>
        /// Set color of static color mode method
        /// </summary>
        public void SetColor(ChassisLightingConsts.ChassisModeSetting mode, SolidColorBrush[] brush)
        {
            // The color is always applied, but it is stored only in Static Color mode. For
            // example, a call in Color Loop mode changes the live color and leaves the stored
            // static color unchanged.
            ChassisLightingHelper.SetColor(brush);
            if (mode == ChassisLightingConsts.ChassisModeSetting.StaticColor)
            {
                ChassisLightingHelper.WriteStaticColor(brush);
            }
        }
        /// <summary>
        /// Set color of color loop mode method
        /// </summary>
        public void SetColorLoop(List<SolidColorBrush[]> brushList, ChassisLightingConsts.DurationSetting duration)
        {
            // Maps the duration setting to a number: Short to 1, Medium to 3, Long to 6, and any
            // other value to 1. For example, Medium passes 3 to both SetColorLoop and
            // WriteDuration.
            var durationInt = 0;
            switch (duration)
            {
                case ChassisLightingConsts.DurationSetting.Short:
                    durationInt = 1;
                    break;
                case ChassisLightingConsts.DurationSetting.Medium:
                    durationInt = 3;
                    break;
                case ChassisLightingConsts.DurationSetting.Long:
                    durationInt = 6;
                    break;
                default:
                    durationInt = 1;
                    break;
            }
            // Applies the loop first, then stores the color list and the duration in two separate
            // writes.
            ChassisLightingHelper.SetColorLoop(brushList, durationInt);

            ChassisLightingHelper.WriteColorLoop(brushList);
            ChassisLightingHelper.WriteDuration(durationInt);
        }
        /// <summary>
        /// Set brightness method
        /// </summary>
        public void SetBrightness(ChassisLightingConsts.ChassisModeSetting mode, ChassisLightingConsts.BrightnessSetting brightness)
        {
            // Maps brightness to a byte: Dim to 50, Bright to 100, and any other value to 100.
            // SetBrightness gets only the value, while WriteBrightness also gets the mode, so the
            // stored value goes with that mode.
            byte valueBrightness = 0;
            switch (brightness)
            {
                case ChassisLightingConsts.BrightnessSetting.Dim:
                    valueBrightness = 50;
                    break;
                case ChassisLightingConsts.BrightnessSetting.Bright:
                    valueBrightness = 100;
                    break;
                default:
                    valueBrightness = 100;
                    break;
            }

            ChassisLightingHelper.SetBrightness(valueBrightness);
            ChassisLightingHelper.WriteBrightness(mode, valueBrightness);
        }
        #endregion
    }
}
