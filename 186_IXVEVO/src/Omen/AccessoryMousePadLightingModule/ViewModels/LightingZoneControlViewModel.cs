/*
 * Backs the mouse pad zone view by lazily building numbered zone buttons, a logo polygon, pad
 * polylines and a low-power warning tooltip for binding. The logo and pad shapes are each wrapped
 * in an AnimationHelper, and the helpers are kept in a dictionary keyed by LedZone. Clicking a
 * zone button leaves only that button checked and publishes the chosen zone as ZoneData. The
 * constructor subscribes to static, animation and off lighting events, and for a zone in the
 * dictionary each handler updates that zone's preview helper first and then awaits the matching
 * DeviceLightingHelper call.
 */
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Prism.Commands;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Events;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Properties;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    public class LightingZoneControlViewModel : BaseSubViewModel
    {
        /// <summary>
        /// The backing fields below are created by their getters on first read, and a setter can
        /// replace them and raise change notification.
        /// </summary>
        private IMenuItem _lightingZoneDescription;
        private ObservableCollection<LightingMenuItem> _lightingZoneCollection;
        private DelegateCommand<object> _lightingZoneCommand;
        private MeiLightingZoneMenuItem _lightingZoneLogoPolygon;
        public AnimationHelper LightingZoneLogoHelper;
        private ObservableCollection<MeiLightingZoneMenuItem> _lightingZonePadPolylines;
        public AnimationHelper LightingZonePadHelper;
        private TooltipControlViewModel _lackPowerTooltip;
        /// <summary>
        /// Holds only Logo and Pad, so the callbacks ignore lighting events for any other zone.
        /// </summary>
        private Dictionary<LedZone, AnimationHelper> _animationHelperList;

        public IMenuItem LightingZoneDescription
        {
            get
            {
                if (_lightingZoneDescription == null)
                {
                    // Built once on first read, with the label style looked up in application
                    // resources, so a missing or non-Style resource leaves MenuStyle null.
                    _lightingZoneDescription = new MenuItem()
                    {
                        MenuName = Resources.Text_LightingZoneDescription,
                        MenuStyle = Application.Current.Resources["ModeMenuLabelStyle"] as Style,
                        MenuVisibility = true
                    };
                }
                return _lightingZoneDescription;
            }
            set
            {
                SetProperty(ref _lightingZoneDescription, value);
            }
        }

        public string MousePadImage
        {
            get
            {
                return "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/mousepad_blank.png";
            }
        }
        
        public ObservableCollection<LightingMenuItem> LightingZoneCollection
        {
            get
            {
                if (_lightingZoneCollection == null)
                {
                    _lightingZoneCollection = new ObservableCollection<LightingMenuItem>();
                    // One button per entry of Consts.ZoneList: index 0 becomes button "1" and
                    // starts checked, and later ones start unchecked. MenuData holds the zone's
                    // enum name, which LightingZoneClick compares against and parses back, and the
                    // style key is "MeiLightingZoneButtonStyle" followed by that same name.
                    for (int i = 0; i < Consts.ZoneList.Length; i++)
                    {
                        _lightingZoneCollection.Add(new LightingMenuItem()
                        {
                            MenuName = (i + 1).ToString(),
                            MenuVisibility = true,
                            MenuChecked = (i==0),
                            MenuData = Consts.ZoneList[i].ToString(),
                            MenuLightingCommand = LightingZoneCommand,
                            MenuStyle = Utilities.Resources["MeiLightingZoneButtonStyle" + Consts.ZoneList[i].ToString()] as Style,
                            MenuEnabled = true
                        });
                    }
                }
                return _lightingZoneCollection;
            }
            set
            {
                SetProperty(ref _lightingZoneCollection, value);
            }
        }
        
        public DelegateCommand<object> LightingZoneCommand
        {
            get
            {
                // Created once and shared by every zone button.
                return _lightingZoneCommand ?? (_lightingZoneCommand = new DelegateCommand<object>(LightingZoneClick));
            }
        }
        
        private void LightingZoneClick(object param)
        {
            // Radio-style selection: only the button whose MenuData equals the clicked name stays
            // checked.
            foreach (LightingMenuItem item in LightingZoneCollection)
            {
                MenuItem childMenuItem = (MenuItem)item;
                childMenuItem.MenuChecked = childMenuItem.MenuData == (string)param;
            }

            LedZone zone;
            // The Boolean result is ignored, so an unparsable string leaves zone at
            // default(LedZone), and that value is still published.
            System.Enum.TryParse<LedZone>((string)param, out zone);
            // Publishes the selected zone on the zone control event for its subscribers.
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<ZoneData>, ZoneData>.Instance.Publish(new ZoneData() { SelectedZone = zone });
        }

        public string MousePadLogoImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png";
            }
        }

        public MeiLightingZoneMenuItem LightingZoneLogoPolygon
        {
            get
            {
                if (_lightingZoneLogoPolygon == null)
                {
                    // The logo outline has stroke thickness 1 and a transparent fill set through
                    // the LightingZoneMenuItem cast, so at creation only the stroke is drawn.
                    MeiLightingZoneMenuItem logoPolygon = new MeiLightingZoneMenuItem()
                    {
                        MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                        MenuStrokeThickness = 1,
                        MenuVisibility = true
                    };
                    ((LightingZoneMenuItem)logoPolygon).MenuPolygonBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    _lightingZoneLogoPolygon = logoPolygon;
                }
                return _lightingZoneLogoPolygon;
            }
            set
            {
                SetProperty(ref _lightingZoneLogoPolygon, value);
            }
        }

        public ObservableCollection<MeiLightingZoneMenuItem> LightingZonePadPolylines
        {
            get
            {
                if (_lightingZonePadPolylines == null)
                {
                    _lightingZonePadPolylines = new ObservableCollection<MeiLightingZoneMenuItem>();
                    
                    // One pad polyline per point collection in Consts.LightingZonePadPolylines53,
                    // each with stroke thickness 2 and a transparent fill.
                    foreach (var padWedgeLinePoints in Consts.LightingZonePadPolylines53)
                    {
                        MeiLightingZoneMenuItem padPolyline = new MeiLightingZoneMenuItem()
                        {
                            MenuPointCollection = padWedgeLinePoints,
                            MenuStrokeThickness = 2,
                            MenuVisibility = true
                        };
                        ((LightingZoneMenuItem)padPolyline).MenuPolygonBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                        _lightingZonePadPolylines.Add(padPolyline);
                    }
                }
                return _lightingZonePadPolylines;
            }
            set
            {
                SetProperty(ref _lightingZonePadPolylines, value);
            }
        }

        public TooltipControlViewModel LackPowerTooltip
        {
            get
            {
                if (_lackPowerTooltip == null)
                {
                    // The warning tooltip is built once: its ellipse is hidden, the warning icon
                    // serves both normal and pressed states, opacity goes from 0.8 to 1 when
                    // pressed, and the tip button is disabled.
                    _lackPowerTooltip = new TooltipControlViewModel(Resources.Text_LessThan15W, PopMsgType.Warning);
                    _lackPowerTooltip.InfoPopup.MenuEllipseVisibility = false;
                    ((MenuItem)_lackPowerTooltip.InfoPopup).MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_warning.png";
                    ((MenuItem)_lackPowerTooltip.InfoPopup).MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_warning.png";
                    _lackPowerTooltip.InfoPopup.MenuImageOpacity = 0.8;
                    _lackPowerTooltip.InfoPopup.MenuImagePressedOpacity = 1;
                    _lackPowerTooltip.TipButton.MenuEnabled = false;
                }
                return _lackPowerTooltip;
            }
            set
            {
                SetProperty(ref _lackPowerTooltip, value);
            }
        }

        #region Constructor

        public LightingZoneControlViewModel()
        {
            // Reading LightingZoneLogoPolygon and LightingZonePadPolylines here forces their lazy
            // creation, so each helper wraps the same instances those properties return. The
            // dictionary is filled before subscribing because each callback looks zones up in it.
            LightingZoneLogoHelper = new AnimationHelper(LightingZoneLogoPolygon);
            LightingZonePadHelper = new AnimationHelper(LightingZonePadPolylines);
            _animationHelperList = new Dictionary<LedZone, AnimationHelper>
            {
                {LedZone.Logo, LightingZoneLogoHelper},
                {LedZone.Pad, LightingZonePadHelper},
            };
            
            // Each lighting event type has its own handler, and all three act only on zones
            // present in _animationHelperList.
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<StaticLightingData>, StaticLightingData>.Instance.Subscribe(OnStaticLightingDataCallback);           
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<AnimationLightingData>, AnimationLightingData>.Instance.Subscribe(OnAnimationLightingDataCallback);
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<OffLightingData>, OffLightingData>.Instance.Subscribe(OnOffLightingDataCallback);
        }

        #endregion

        //Start all zones' animation
        public void StartAllAnimations()
        {       
            // Runs over both zone helpers, Logo and Pad.
            foreach (var item in _animationHelperList)
            {
                item.Value.Start();
            }
        }

        //Stop all zones' animation
        public void StopAllAnimations()
        {
            foreach (var item in _animationHelperList)
            {
                item.Value.Stop();
            }
        }

        /// <summary>
        /// The published settings are cloned, and that clone goes to both the preview helper and
        /// the device. The preview is updated synchronously before the device call is awaited, so
        /// the helper has already started when the hardware request is made.
        /// </summary>
        private async void OnStaticLightingDataCallback(StaticLightingData data)
        {
            if (_animationHelperList.ContainsKey(data.Zone))
            {
                StaticLightingSettings settingsData = (StaticLightingSettings)data.Settings.Clone();
                _animationHelperList[data.Zone].SetBrightness(data.Brightness);
                _animationHelperList[data.Zone].SetStaticLighting(settingsData);
                _animationHelperList[data.Zone].Start();
                await DeviceLightingHelper.SetLightingEffect((LedZone)data.Zone, settingsData, data.Brightness);
            }
        }

        private async void OnAnimationLightingDataCallback(AnimationLightingData data)
        {
            if (_animationHelperList.ContainsKey(data.Zone))
            {
                // Copies only the currently selected effect into a fresh object. For example, with
                // CurrentEffectIndex 2 the preview and the device both get a copy of
                // EffectInfos[2], and an index outside EffectInfos throws.
                KBLightingAniEffectInfo effect = new KBLightingAniEffectInfo();
                data.Settings.EffectInfos[data.Settings.CurrentEffectIndex].CopyTo(effect);
                _animationHelperList[data.Zone].SetBrightness(data.Brightness);
                _animationHelperList[data.Zone].SetAnimationLighting(effect);
                _animationHelperList[data.Zone].Start();
                await DeviceLightingHelper.SetLightingEffect((LedZone)data.Zone, effect, data.Brightness);
            }
        }

        /// <summary>
        /// Stops the zone's preview animation, then awaits turning that zone's lighting off on the
        /// device.
        /// </summary>
        private async void OnOffLightingDataCallback(OffLightingData data)
        {
            if (_animationHelperList.ContainsKey(data.Zone))
            {
                _animationHelperList[data.Zone].Stop();
                await DeviceLightingHelper.SetLightingOff((LedZone)data.Zone);
            }
        }
    }
}
