/*
 * Holds the shared view-model logic for the chassis lighting modes. Each instance is built for one
 * ChassisLightingMode and acts only while the static
 * Lumiere2LightingControlViewModel.CurrentChassisMode equals that mode. The constructor reads the
 * current color through ChassisLightingHSAClient.BiosWmiCmd_GetColor and subscribes
 * RefreshLastSetting to the ChassisLightingDefaultData event, which in turn calls the overridable
 * SendSetColorCMD. Subclasses fill ZoneButtonCollection and LightingBackgroundImageCollection from
 * the builder methods. Those builders place one zone button and one zone image at fixed
 * coordinates and take their styles from ChassisLightingHelper.ResourceDictionary. Clicking the
 * zone button publishes the clicked item as a LightingZoneMenuItem event.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Lumiere2LightingModule.ViewModels
{
    public class ChassisBaseControlViewModel : BindableBase
    {
        /// <summary>
        /// Lighting model that subclasses send their SetLighting calls to when their mode is
        /// current.
        /// </summary>
        protected ILumiere2LightingControlModel _lightingModel;
        protected ChassisAnimationType _animationType;
        /// <summary>
        /// The constructor always overwrites this Animation initializer with the mode it is given,
        /// so each instance holds the mode its subclass passed in.
        /// </summary>
        protected ChassisLightingMode _lightingMode = ChassisLightingMode.Animation;
        protected BrushConverter brushConverter = new BrushConverter();
        private ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        private ObservableCollection<ChassisLightingInfoValue> _zoneButtonCollection;
        /// <summary>
        /// Read once in the constructor; CreateLinearGradientBrush compares against this value, so
        /// a brush reflects the color as it was at construction.
        /// </summary>
        protected System.Drawing.Color _lightingColor;

        private const string ChassisLightingImgTop = @"/IXVEVO.Omen.Lumiere2LightingModule;component/Assets/00_OMEN_Pavilion_Top.png";//底图Top资源位置
        private const string ChassisLightingImgIcon = @"/IXVEVO.Omen.Lumiere2LightingModule;component/Assets/OmenIco.png";//底图Icon资源位置
        /// <summary>
        /// Fixed canvas coordinates shared by the on and off zone collections, so both layouts draw
        /// the zone in the same place.
        /// </summary>
        private readonly Point ChassisLightingImgPositionTop = new Point(504, 16);//底图Top坐标
        private readonly Point zoneButtonPosition1 = new Point(562, 248);
        private readonly Point zoneLightingPosition1 = new Point(520, 336);

        public ChassisBaseControlViewModel(ILumiere2LightingControlModel lightingModel, ChassisLightingMode mode)
        {
            _lightingModel = lightingModel;
            _lightingMode = mode;
            _lightingColor = ChassisLightingHSAClient.BiosWmiCmd_GetColor();

            // RefreshLastSetting is virtual, so this subscription reaches a subclass override even
            // though it is registered in the base constructor.
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
        }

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

        protected virtual void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // Every mode's instance receives the event, but only the one matching the current mode
            // pushes its color; for example, the Off instance does nothing while Static is
            // current.
            if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
            {
                SendSetColorCMD();
            }
        }

        protected virtual void ModeChange(ChassisLightingMode obj)
        {
            var chassisCurrentLightingMode = Lumiere2LightingControlViewModel.CurrentChassisMode;
            if (chassisCurrentLightingMode != _lightingMode)
            {
                return;
            }
        }

        #region 目前除了ZoneButton，并没有其他按钮，暂时不提出直接根据Mode分别写逻辑，而是统一处理
        private DelegateCommand<object> _zoneButtonClickCommand;

        #region 普通色彩变化

        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                var E = ZoneButtonCollection[i];
            }
        }

        protected void UpdateColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
            }
        }

        #endregion

        #endregion

        protected virtual void SendSetColorCMD()
        {
        }

        /// <summary>
        /// Builds a vertical gradient from top (0,0) to bottom (0,1) that runs from an opaque color
        /// to a transparent color at half intensity.
        /// </summary>
        protected LinearGradientBrush CreateLinearGradientBrush()
        {
            LinearGradientBrush perkeySecondBrush = new LinearGradientBrush();
            perkeySecondBrush.StartPoint = new Point(0, 0);
            perkeySecondBrush.EndPoint = new Point(0, 1);
            // Exact ARGB match: only opaque pure green (255,0,255,0) selects the green stops. Any
            // other value, even (255,0,254,0), falls through to violet.
            if (_lightingColor == System.Drawing.Color.FromArgb(255, 0, 255, 0))
            {
                perkeySecondBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(255, 15, 250, 54), 0));
                // Bottom stop is the top color with alpha 0 and halved channels: 15,250,54 becomes
                // 8,125,27.
                perkeySecondBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(0, 8, 125, 27), 1));
            }
            else
            {
                // Violet 238,130,238 at the top, fading to 119,65,119 with alpha 0 at the bottom.
                perkeySecondBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(255, 238, 130, 238), 0));
                perkeySecondBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(0, 119, 65, 119), 1));
            }
            return perkeySecondBrush;
        }

        #region Initial Ctrl
        /// <summary>
        /// One background image placed at (504, 16); every caller gets a fresh collection instance.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLightingBackgroundImageCollection()
        {
            var collection = new ObservableCollection<IMenuItem>()
            {
                new LightingMenuItem()
                {
                    MenuImage = ChassisLightingImgTop,
                    MenuLeft = ChassisLightingImgPositionTop.X,
                    MenuTop = ChassisLightingImgPositionTop.Y
                },
            };
            return collection;
        }

        public ObservableCollection<ChassisLightingInfoValue> GetZoneButtonCollection()
        {
            // Queries the color again when the method is called, rather than reusing
            // _lightingColor captured in the constructor.
            var zoneColor = ChassisLightingHSAClient.BiosWmiCmd_GetColor();
            // Uses the same full-intensity ARGB 0,255,0 comparison as CreateLinearGradientBrush,
            // so the zone style and the gradient brush agree on green.
            string zoneLightingStyleKey = zoneColor == System.Drawing.Color.FromArgb(255, 0, 255, 0) ? "Lumiere2ZoneLightingGreenStyle" : "Lumiere2ZoneLightingPurpleStyle";
            var zoneButtonMenuItem = new ObservableCollection<ChassisLightingInfoValue>()
            {
               new ChassisLightingInfoValue
               {
                    // The single zone is named "1" and shares the cached ZoneButtonClickCommand
                    // with every other collection that is built.
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = "1",
                        MenuLeft = zoneButtonPosition1.X,
                        MenuTop = zoneButtonPosition1.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle =  ChassisLightingHelper.ResourceDictionary["Lumiere2ZoneButtonStyle"] as Style,
                    },
                    ZoneLightingMenuItem =  new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition1.X,
                        MenuTop = zoneLightingPosition1.Y,
                        MenuImage = ChassisLightingImgIcon,
                        MenuStyle =  ChassisLightingHelper.ResourceDictionary[zoneLightingStyleKey] as Style,
                    }
                },
            };
            return zoneButtonMenuItem;
        }

        /// <summary>
        /// Variant for the Off mode: same positions and icon, but the button is hidden, the zone
        /// polygon uses the application's RedColor brush, and the off style is applied.
        /// </summary>
        public ObservableCollection<ChassisLightingInfoValue> GetOffZoneButtonCollection()
        {
            var zoneButtonMenuItem = new ObservableCollection<ChassisLightingInfoValue>()
            {
               new ChassisLightingInfoValue
               {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = "1",
                        MenuLeft = zoneButtonPosition1.X,
                        MenuTop = zoneButtonPosition1.Y,
                        MenuVisibility = false,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuStyle =  ChassisLightingHelper.ResourceDictionary["Lumiere2ZoneButtonStyle"] as Style,
                    },
                    ZoneLightingMenuItem =  new LightingZoneMenuItem
                    {
                        MenuLeft = zoneLightingPosition1.X,
                        MenuTop = zoneLightingPosition1.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuImage = ChassisLightingImgIcon,
                        MenuStyle =  ChassisLightingHelper.ResourceDictionary["Lumiere2ZoneLightingOffStyle"] as Style,
                    }
                },
            };
            return zoneButtonMenuItem;
        }

        #endregion

        #region ZoneButton Ctrl
        private void ZoneButtonClick(object obj)
        {
            // The command parameter is cast with as, so a parameter of any other type is published
            // as null.
            var zonePressed = obj as LightingZoneMenuItem;
            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Publish(zonePressed);
        }

        /// <summary>
        /// Created on first access and then cached, so every zone button built by this instance
        /// binds to the same command object.
        /// </summary>
        private DelegateCommand<object> ZoneButtonClickCommand => _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<object>(ZoneButtonClick));
        #endregion
    }

    #region PUBSUB Class
    /// <summary>
    /// Closing this generic over a payload type gives the event for that payload. The shown code
    /// uses it for ChassisLightingMode changes, ChassisLightingDefaultData refreshes, button
    /// actions and zone clicks.
    /// </summary>
    internal class ChassisLightingEvents<TPayload> : OmenPubSubEventBase<ChassisLightingEvents<TPayload>, TPayload>
    {

    }
    #endregion


    /// <summary>
    /// Pairs a clickable zone button with the zone lighting image drawn for it; each collection
    /// built here holds one such pair.
    /// </summary>
    public class ChassisLightingInfoValue
    {
        public LightingMenuItem ZoneButtonMenuItem { get; set; }
        public LightingZoneMenuItem ZoneLightingMenuItem { get; set; }
    }



}
