/*
 * Drives a chassis lighting screen for one ChassisModeSetting, held in myMode: five clickable
 * zones, a swatch palette, and a color picker shown while one zone is being edited. The Get*
 * factories build the menu items and collections. Their results must be stored in the matching
 * properties before any handler runs, because the handlers read ZoneButtonCollection,
 * ColorButtonCollection and the Apply buttons through those properties. Zone, swatch and picker
 * button commands do not act directly: they publish on the shared ChassisLightingEvents bus,
 * tagged with the current global mode, and the protected handlers act only when that mode equals
 * myMode. Each zone's color lives in its MenuPolygonBrush, whose alpha is set from Brightness
 * whenever a color is applied, and SendSetColorCMD is the hook that Apply, Apply All and the
 * default-data refresh call.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.PerseusLightingModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    public class ChassisBaseControlViewModel : BindableBase, IChassisLightingColorPickerViewModel
    {
        #region Field
        /// <summary>
        /// Parses color strings such as "#FF0000" into brushes; RefreshColor(string), the palette
        /// factory and ColorButtonClick all share this one converter.
        /// </summary>
        protected BrushConverter brushConverter = new BrushConverter();
        protected IPerseusLightingModel _lightingModel;
        /// <summary>
        /// The mode this instance serves. Handlers compare it with
        /// PerseusLightingControlViewModel.CurrentChassisModeSetting, or with the mode stamped on
        /// an event, so instances for different modes can share the event bus without reacting to
        /// each other.
        /// </summary>
        protected ChassisLightingConsts.ChassisModeSetting myMode;

        private ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        private ObservableCollection<ChassisLightingInfoValue> _zoneButtonCollection;

        private string _colorPickerMenuLabel;
        private string _colorPickerDesMenuLabel;
        private IMenuItem _colorPickerApplyAllButton;
        private IMenuItem _colorPickerApplyButton;
        private IMenuItem _colorPickerCancelButton;
        private ObservableCollection<IMenuItem> _colorButtonCollection;

        /// <summary>
        /// Zone whose color the open picker edits; LightingZoneButtonClick sets it, and swatch
        /// clicks and Cancel write to it.
        /// </summary>
        private LightingZoneMenuItem selectedZoneItem;
        /// <summary>
        /// Color to restore on Cancel: the zone's brush when the picker opened, or the palette
        /// swatch that matched it.
        /// </summary>
        private Brush tempSelectedColor;
        /// <summary>
        /// Last color picked in the picker; Apply All paints every zone with it.
        /// </summary>
        private Brush selectedColor;

        private ChassisLightingConsts.BrightnessSetting _brightness;
        /// <summary>
        /// Alpha bytes used as brightness: Dim makes a zone color 128/255 opaque, about half, and
        /// Bright makes it fully opaque.
        /// </summary>
        private const int brightnessDim = 128;
        private const int brightnessBright = 255;

        /// <summary>
        /// Canvas position of the chassis image returned by GetLightingBackgroundImageCollection.
        /// </summary>
        private readonly Point chassisLightingImgPositionTop = new Point(248, 50);

        /// <summary>
        /// Each zone has a pair of points: where its label button sits and where its lighting
        /// overlay sits. The digit matches the Text_n label that GetZoneButtonCollection gives that
        /// zone.
        /// </summary>
        private readonly Point zoneButtonPosition1 = new Point(480, 75);
        private readonly Point zoneLightingPosition1 = new Point(455, 169);
        private readonly Point zoneButtonPosition2 = new Point(310, 180);
        private readonly Point zoneLightingPosition2 = new Point(386, 201);
        private readonly Point zoneButtonPosition3 = new Point(660, 180);
        private readonly Point zoneLightingPosition3 = new Point(638, 201);
        private readonly Point zoneButtonPosition4 = new Point(310, 410);
        private readonly Point zoneLightingPosition4 = new Point(392, 333);
        private readonly Point zoneButtonPosition5 = new Point(660, 410);
        private readonly Point zoneLightingPosition5 = new Point(632, 333);

        private const string chassisLightingImgTop = "/IXVEVO.Omen.PerseusLightingModule;component/Assets/perseus.png";
        private const string chassisLightingImgIcon = "/IXVEVO.Omen.PerseusLightingModule;component/Assets/OmenIco.png";
        private const string colorPickerXImagePath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_close.png";
        protected const string addSymbol = "+";
        #endregion

        #region Event
        /// <summary>
        /// Raised with true when the picker opens for a zone and with false when it closes; raising
        /// it is null-conditional, so having no subscriber is fine.
        /// </summary>
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;
        #endregion

        #region Constructor
        public ChassisBaseControlViewModel(IPerseusLightingModel lightingModel, ChassisLightingConsts.ChassisModeSetting mode)
        {
            _lightingModel = lightingModel;
            myMode = mode;
            // Every instance subscribes to the same default-data event, which is why
            // RefreshLastSetting checks the mode before doing anything.
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
        }
        #endregion

        #region Public Properity    
        public ObservableCollection<IMenuItem> LightingBackgroundImageCollection
        {
            get => _lightingBackgroundImageCollection;
            set => SetProperty(ref _lightingBackgroundImageCollection, value);
        }

        public ObservableCollection<ChassisLightingInfoValue> ZoneButtonCollection
        {
            get => _zoneButtonCollection;
            set => SetProperty(ref _zoneButtonCollection, value);
        }

        /// <summary>
        /// Only BrightnessChange writes this; RefreshSingleZoneColor reads it to choose the alpha
        /// of every color it applies.
        /// </summary>
        protected ChassisLightingConsts.BrightnessSetting Brightness
        {
            get => _brightness;
            private set => _brightness = value;
        }

        #endregion

        #region Protected Method  
        /// <summary>
        /// When default lighting data is published and this instance's mode is the current one, it
        /// pushes the zones' current colors out again through SendSetColorCMD; otherwise it does
        /// nothing.
        /// </summary>
        protected virtual void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting == myMode)
            {
                SendSetColorCMD();
            }
        }

        /// <summary>
        /// If the current mode has moved to another mode, it closes this instance's picker and
        /// makes all zone buttons visible again. If this mode is still current, the picker is left
        /// as it is.
        /// </summary>
        protected virtual void ModeChange(ChassisLightingConsts.ChassisModeSetting obj)
        {
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting == myMode)
            {
                return;
            }
            HideColorPicker();
        }

        /// <summary>
        /// Stores the new brightness, logs it, and then re-applies every zone's own color so that
        /// only the alpha changes. It does not call SendSetColorCMD, so nothing is pushed until the
        /// next Apply.
        /// </summary>
        protected void BrightnessChange(ChassisLightingConsts.BrightnessSetting obj)
        {
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting != myMode)
            {
                return;
            }
            Brightness = obj;
            HPA_ClickOnBrightnessButton();

            // Snapshots the current brushes by zone index before repainting. For example, a zone
            // at #80FF0000 under Dim becomes #FFFF0000 after a switch to Bright.
            SolidColorBrush[] zoneColorInfo = new SolidColorBrush[ZoneButtonCollection.Count];
            UpdateColorInfo(ref zoneColorInfo);
            RefreshColor(zoneColorInfo);
        }

        /// <summary>
        /// Handles every picker event for this mode. A swatch previews its color on the selected
        /// zone at once. Apply pushes the colors. Apply All copies the picked color to all zones
        /// before pushing. Cancel puts back the color saved when the picker opened.
        /// </summary>
        protected void ColorPickerColorButtonClick(ColorPickerClickObject obj)
        {
            if (obj.Mode != myMode)
            {
                return;
            }
            // Data is a brush when the event comes from ColorButtonClick and a ButtonActions value
            // when it comes from ColorPickerButtonClick.
            if (obj.Data is Brush)
            {
                RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)obj.Data);
                // Keeps the brush already adjusted for brightness rather than the palette brush;
                // its alpha is replaced again whenever it is applied.
                selectedColor = selectedZoneItem.MenuPolygonBrush;
                // Both Apply buttons are disabled when the picker opens, so they become usable
                // only after a swatch has been picked.
                ColorPickerApplyAllButton.MenuEnabled = true;
                ColorPickerApplyButton.MenuEnabled = true;
            }
            else
            {
                ColorPickerConsts.ButtonActions action = (ColorPickerConsts.ButtonActions)obj.Data;

                switch (action)
                {
                    case ColorPickerConsts.ButtonActions.Apply:
                        {
                            HPA_ClickOnApplyButton();
                            SendSetColorCMD();
                        }
                        break;
                    case ColorPickerConsts.ButtonActions.ApplyAll:
                        {
                            // Each zone receives selectedColor, with its alpha reset from the
                            // current Brightness.
                            foreach (var item in ZoneButtonCollection)
                            {
                                RefreshSingleZoneColor(item.ZoneLightingMenuItem, (SolidColorBrush)selectedColor);
                            }

                            HPA_ClickApplyToAllButton();
                            SendSetColorCMD();
                        }
                        break;

                    case ColorPickerConsts.ButtonActions.Cancel:
                        {
                            HPA_CancelAZone();
                            // Restores the zone's color from before editing, at the current
                            // brightness, and pushes nothing.
                            RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)tempSelectedColor);
                        }
                        break;
                }

                // The picker closes after Apply, Apply All or Cancel, but not after a swatch
                // click, which only previews a color.
                HideColorPicker();
            }
        }


        /// <summary>
        /// Opens the picker for one zone. It hides the other zones' label buttons, checks the
        /// swatch that matches the zone's color, disables both Apply buttons until a swatch is
        /// picked, and records the zone as selectedZoneItem.
        /// </summary>
        protected void LightingZoneButtonClick(LightingZoneMenuItem obj)
        {
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting != myMode)
            {
                return;
            }
            foreach (var item in ZoneButtonCollection)
            {
                // Matches by the zone's lighting item reference, so the button of the clicked zone
                // stays visible.
                if (item.ZoneLightingMenuItem != obj)
                {
                    item.ZoneButtonMenuItem.MenuVisibility = false;
                }
            }

            // Checks the palette swatch whose RGB matches the zone's current color, ignoring
            // alpha. If no swatch matches, nothing is checked, selectedColor keeps its earlier
            // value and tempSelectedColor keeps the zone's own color.
            tempSelectedColor = obj.MenuPolygonBrush;
            foreach (ColorPickerMenuItem item in ColorButtonCollection)
            {
                string hitColor = GetHEXColorStringWithoutAlpha(obj.MenuPolygonBrush);
                string buttonColor = GetHEXColorStringWithoutAlpha(item.MenuColor);
                if (hitColor == buttonColor)
                {
                    item.MenuChecked = true;
                    selectedColor = item.MenuColor;
                    tempSelectedColor = item.MenuColor;
                    break;
                }
            }

            ColorPickerApplyAllButton.MenuEnabled = false;
            ColorPickerApplyButton.MenuEnabled = false;

            selectedZoneItem = obj;
            // Raising the event with true asks subscribers to show the picker; HideColorPicker
            // raises it with false.
            ColorPickerVisibilityEvent?.Invoke(true);

        }

        /// <summary>
        /// Raises the hide event and then makes every zone's label button visible again, undoing
        /// what LightingZoneButtonClick did.
        /// </summary>
        protected void HideColorPicker()
        {
            ColorPickerVisibilityEvent?.Invoke(false);
            foreach (var item in ZoneButtonCollection)
            {
                item.ZoneButtonMenuItem.MenuVisibility = true;
            }
        }


        /// <summary>
        /// Paints every zone with one color string, for example "#00FF00", at the current
        /// brightness alpha.
        /// </summary>
        protected void RefreshColor(string colorString)
        {
            var brush = (SolidColorBrush)brushConverter.ConvertFromString(colorString);

            foreach (var item in ZoneButtonCollection)
            {
                RefreshSingleZoneColor(item.ZoneLightingMenuItem, brush);
            }
        }

        /// <summary>
        /// Paints zone i with allZoneColorInfo[i], so the array must be ordered like
        /// ZoneButtonCollection and hold at least Count entries.
        /// </summary>
        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                var zoneInfoValue = ZoneButtonCollection[i];
                var colorString = allZoneColorInfo[i];
                RefreshSingleZoneColor(zoneInfoValue.ZoneLightingMenuItem, colorString);
            }

        }

        /// <summary>
        /// Keeps the brush's RGB and replaces its alpha from Brightness. For example, #FF00FF00
        /// under Dim becomes #8000FF00; a brightness value other than Dim or Bright leaves alpha at
        /// 0, which makes the zone transparent.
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
            // A new brush is built, so the alpha of the incoming brush never carries over.
            brush = new SolidColorBrush(Color.FromArgb((byte)alpha, brush.Color.R, brush.Color.G, brush.Color.B));

            zoneItem.MenuPolygonBrush = brush;
        }

        /// <summary>
        /// Copies each zone's current brush into the caller's array by index; the array must be at
        /// least ZoneButtonCollection.Count long.
        /// </summary>
        protected void UpdateColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                zoneColorInfo[i] = ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush;
            }
        }

        /// <summary>
        /// Empty in this class. Apply, Apply All and RefreshLastSetting call it, so an overriding
        /// class decides what sending the colors means.
        /// </summary>
        protected virtual void SendSetColorCMD()
        {

        }


        /// <summary>
        /// SolidColorBrush.ToString gives "#AARRGGBB", and Substring(3) drops "#" and the alpha
        /// pair. For example, "#80ff0000" becomes "#FF0000", so swatch matching ignores brightness.
        /// </summary>
        protected string GetHEXColorStringWithoutAlpha(Brush brush)
        {
            string hexCode = "#" + brush.ToString().Substring(3).ToUpper();
            return hexCode;
        }
        #endregion

        #region IChassisLightingColorPickerViewModel
        public string ColorPickerMenuLabel
        {
            get => _colorPickerMenuLabel;
            set => SetProperty(ref _colorPickerMenuLabel, value);
        }

        public string ColorPickerDesMenuLabel
        {
            get => _colorPickerDesMenuLabel;
            set => SetProperty(ref _colorPickerDesMenuLabel, value);
        }

        public IMenuItem ColorPickerApplyAllButton
        {
            get => _colorPickerApplyAllButton;
            set => SetProperty(ref _colorPickerApplyAllButton, value);
        }

        public IMenuItem ColorPickerApplyButton
        {
            get => _colorPickerApplyButton;
            set => SetProperty(ref _colorPickerApplyButton, value);
        }

        public IMenuItem ColorPickerCancelButton
        {
            get => _colorPickerCancelButton;
            set => SetProperty(ref _colorPickerCancelButton, value);
        }

        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get => _colorButtonCollection;
            set => SetProperty(ref _colorButtonCollection, value);
        }

        /// <summary>
        /// Builds a one-item collection: the chassis picture placed at
        /// chassisLightingImgPositionTop.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLightingBackgroundImageCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new LightingMenuItem
                {
                    MenuImage = chassisLightingImgTop,
                    MenuLeft = chassisLightingImgPositionTop.X,
                    MenuTop = chassisLightingImgPositionTop.Y
                }
            };
        }

        /// <summary>
        /// The entries are ordered as zones 1, 3, 5, 4, 2, and that order is the index used by
        /// RefreshColor(SolidColorBrush[]) and UpdateColorInfo. Every zone starts with the
        /// "RedColor" resource brush. Zone 1 shows the logo icon, while the other zones use path
        /// styles; the negative X scale mirrors zones 3 and 5 on the right side against zones 2 and
        /// 4 on the left.
        /// </summary>
        public ObservableCollection<ChassisLightingInfoValue> GetZoneButtonCollection()
        {
            return new ObservableCollection<ChassisLightingInfoValue>
            {
                new ChassisLightingInfoValue
                {
                    // The zone's label button fires ZoneButtonClickCommand, which publishes the
                    // clicked item on the event bus.
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName= Properties.Resources.Text_1,
                        MenuLeft = zoneButtonPosition1.X,
                        MenuTop = zoneButtonPosition1.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition1.X,
                        MenuTop = zoneLightingPosition1.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuImage = chassisLightingImgIcon,
                        MenuStyle = Application.Current.Resources["PerseusZoneLightingLogoStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName= Properties.Resources.Text_3,
                        MenuLeft = zoneButtonPosition3.X,
                        MenuTop = zoneButtonPosition3.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition3.X,
                        MenuTop = zoneLightingPosition3.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(-1.05, 1.05),
                        MenuStyle = Application.Current.Resources["PerseusZoneLightingXUpPathStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName= Properties.Resources.Text_5,
                        MenuLeft = zoneButtonPosition5.X,
                        MenuTop = zoneButtonPosition5.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition5.X,
                        MenuTop = zoneLightingPosition5.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(-1.05, 1.05),
                        MenuStyle = Application.Current.Resources["PerseusZoneLightingXDownPathStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName= Properties.Resources.Text_4,
                        MenuLeft = zoneButtonPosition4.X,
                        MenuTop = zoneButtonPosition4.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition4.X,
                        MenuTop = zoneLightingPosition4.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(1.05, 1.05),
                        MenuStyle = Application.Current.Resources["PerseusZoneLightingXDownPathStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName= Properties.Resources.Text_2,
                        MenuLeft = zoneButtonPosition2.X,
                        MenuTop = zoneButtonPosition2.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle = Application.Current.Resources["ZoneButtonStyle"] as Style
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition2.X,
                        MenuTop = zoneLightingPosition2.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = new ScaleTransform(1.05, 1.05),
                        MenuStyle = Application.Current.Resources["PerseusZoneLightingXUpPathStyle"] as Style
                    }
                }
            };
        }

        /// <summary>
        /// Publishes the command parameter as a LightingZoneMenuItem; a parameter of any other type
        /// is published as null.
        /// </summary>
        private void ZoneButtonClick(object obj)
        {
            var value = obj as LightingZoneMenuItem;
            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Publish(value);
        }

        /// <summary>
        /// Each command is created on first access and then reused, so every menu item built by the
        /// factories shares one command instance.
        /// </summary>
        private DelegateCommand<object> _zoneButtonClickCommand;
        private DelegateCommand<string> _colorPickerButtonClickCommand;
        private DelegateCommand<string> _colorButtonClickCommand;

        private DelegateCommand<object> ZoneButtonClickCommand =>
            _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<object>(ZoneButtonClick));

        /// <summary>
        /// Both picker labels come from localized resources.
        /// </summary>
        public string GetColorPickerMenuLabel()
        {
            return Properties.Resources.Text_Color;
        }

        public string GetColorPickerDesMenuLabel()
        {
            return Properties.Resources.Text_SelectZone;
        }

        private DelegateCommand<string> ColorPickerButtonClickCommand =>
            _colorPickerButtonClickCommand ?? (_colorPickerButtonClickCommand = new DelegateCommand<string>(ColorPickerButtonClick));
        private DelegateCommand<string> ColorButtonClickCommand =>
            _colorButtonClickCommand ?? (_colorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick));

        /// <summary>
        /// The Apply All button starts disabled; its MenuData is the enum member name, which
        /// ColorPickerButtonClick parses back into ButtonActions.
        /// </summary>
        public IMenuItem GetColorPickerApplyAllButton()
        {
            return new LightingMenuItem()
            {
                MenuName = Properties.Resources.Text_ApplyAll,
                MenuCommand = ColorPickerButtonClickCommand,
                MenuData = nameof(ColorPickerConsts.ButtonActions.ApplyAll),
                MenuEnabled = false,
                MenuStyle = Application.Current.Resources["ColorPickerApplyAllButtonStyle"] as Style
            };
        }

        public IMenuItem GetColorPickerApplyButton()
        {
            return new LightingMenuItem()
            {
                MenuName = Properties.Resources.Text_Apply,
                MenuCommand = ColorPickerButtonClickCommand,
                MenuData = nameof(ColorPickerConsts.ButtonActions.Apply),
                MenuEnabled = false,
                MenuStyle = Application.Current.Resources["ColorPickerApplyButtonStyle"] as Style
            };
        }

        /// <summary>
        /// The cancel button shows the close icon and carries "Cancel" as its MenuData; unlike the
        /// Apply buttons, it is never disabled.
        /// </summary>
        public MenuItem GetColorPickerCancelButton()
        {
            return new LightingMenuItem()
            {
                MenuImage = colorPickerXImagePath,
                MenuCommand = ColorPickerButtonClickCommand,
                MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                MenuData = nameof(ColorPickerConsts.ButtonActions.Cancel),
                MenuStyle = Application.Current.Resources["ColorPickerCancelButtonStyle"] as Style
            };
        }

        /// <summary>
        /// Builds one swatch for each entry of ColorPickerConsts.ColorList, keeping the color
        /// string as MenuData and automation name. All swatches share the group name
        /// "ChassisColorBtn".
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            var result = new ObservableCollection<IMenuItem>();
            foreach (var item in ColorPickerConsts.ColorList)
            {
                result.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)brushConverter.ConvertFromString(item),
                    MenuCommand = ColorButtonClickCommand,
                    MenuData = item,
                    MenuStyle = Application.Current.Resources["ColorButtonStyle"] as Style,
                    MenuGroupName = "ChassisColorBtn",
                    AutomationPropertyName = item,
                });
            }
            return result;
        }

        /// <summary>
        /// Converts the swatch's color string back into a brush and publishes it with the current
        /// global mode, so only the instance for that mode handles it.
        /// </summary>
        private void ColorButtonClick(string obj)
        {
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject()
            {
                Mode = PerseusLightingControlViewModel.CurrentChassisModeSetting,
                Data = (SolidColorBrush)brushConverter.ConvertFromString(obj)
            });
        }

        private void ColorPickerButtonClick(string obj)
        {
            // Enum.Parse throws ArgumentException for a string that names no ButtonActions member;
            // the factories always pass nameof values.
            ColorPickerConsts.ButtonActions enu = (ColorPickerConsts.ButtonActions)Enum.Parse(typeof(ColorPickerConsts.ButtonActions), obj);
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Publish(new ColorPickerClickObject()
            {
                Mode = PerseusLightingControlViewModel.CurrentChassisModeSetting,
                Data = enu
            });
        }
        #endregion

        #region Omen Analytics
        /// <summary>
        /// Logs a brightness click. Mode and brightness are each mapped to a label by using their
        /// enum's integer value as an index into a two-element array. One GUID ties the custom
        /// dimensions, the tracked event and the App Center message together.
        /// </summary>
        public void HPA_ClickOnBrightnessButton()
        {
            string[] brightness = new string[2] { "Dim", "Bright" };
            string[] mode = new string[2] { "StaticColor", "ColorLoop" };


            string TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, mode[(int)myMode]);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "BrightnessClicked", brightness[(int)Brightness], PerseusLightingControlViewModel.HpaDefaultEventValue);

            // appcenter analytics
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", Category=LightingPerseus, Action=BrightnessClicked");
        }

        /// <summary>
        /// Logs an Apply All click with the current mode label, and sends the matching App Center
        /// event under the same track ID.
        /// </summary>
        public void HPA_ClickApplyToAllButton()
        {
            string[] mode = new string[2] { "StaticColor", "ColorLoop" };

            string TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, mode[(int)myMode]);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "ApplyToAllClicked", mode[(int)myMode], PerseusLightingControlViewModel.HpaDefaultEventValue);

            //appcenter analytics
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", Category=LightingPerseus, Action=ApplyToAllClicked");
        }

        /// <summary>
        /// Logs an Apply click in the same way as the Apply All logger, differing only in the
        /// action name.
        /// </summary>
        public void HPA_ClickOnApplyButton()
        {
            string[] mode = new string[2] { "StaticColor", "ColorLoop" };

            string TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, mode[(int)myMode]);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "ApplyClicked", mode[(int)myMode], PerseusLightingControlViewModel.HpaDefaultEventValue);

            // appcenter analytics
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", Category=LightingPerseus, Action=ApplyClicked");
        }

        /// <summary>
        /// Logs the cancellation of a zone edit in the same way as the Apply logger, using the
        /// action name "CancelZone".
        /// </summary>
        public void HPA_CancelAZone()
        {
            string[] mode = new string[2] { "StaticColor", "ColorLoop" };

            string TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, mode[(int)myMode]);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "CancelZone", mode[(int)myMode], PerseusLightingControlViewModel.HpaDefaultEventValue);

            //appcenter analytics
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + TrackID + ", Category=LightingPerseus, Action=CancelZone");
        }
        #endregion
    }
}
