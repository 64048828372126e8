/*
 * Shows a fixed lighting preview of a mouse and a mouse pad, each with a logo overlay and an
 * outline whose brushes are animated by AnimationHelper instances. The constructor wraps the four
 * lazily created zone items in helpers. It gives both logos one static color and both outlines
 * another, all at high brightness, then starts them. StopAllAnimations and StartAllAnimations
 * toggle all four together. A separate button publishes a navigation event to the mouse lighting
 * feature.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Properties;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    public class SyncLightingControlViewModel : BaseSubViewModel
    {
        public string MccreeImage => "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/mouse_blank.png";

        public string MccreeLogoImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png";

        private MeiLightingZoneMenuItem _mccreeLogoPolygon;
        /// <summary>
        /// The constructor passes the instance returned here to an AnimationHelper. An item
        /// assigned later through the setter is therefore not the one that helper animates.
        /// </summary>
        public MeiLightingZoneMenuItem MccreeLogoPolygon
        {
            get
            {
                // Created on first read. The "as Style" cast yields null if the resource is
                // missing or is not a Style. The brush starts transparent until a helper sets a
                // color.
                _mccreeLogoPolygon ??= new MeiLightingZoneMenuItem()
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuPolygonBrush = new SolidColorBrush(Colors.Transparent),
                    MenuVisibility = true
                };
                return _mccreeLogoPolygon;
            }
            set => this.SetProperty(ref _mccreeLogoPolygon, value);
        }
        /// <summary>
        /// Assigned once in the constructor to wrap MccreeLogoPolygon.
        /// </summary>
        public AnimationHelper MccreeLogoHelper;

        private MeiLightingZoneMenuItem _mccreeWheelPolygon;
        public MeiLightingZoneMenuItem MccreeWheelPolygon
        {
            get
            {
                // Same construction as the logo item, for the mouse wheel outline.
                _mccreeWheelPolygon ??= new MeiLightingZoneMenuItem()
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuPolygonBrush = new SolidColorBrush(Colors.Transparent),
                    MenuVisibility = true
                };
                return _mccreeWheelPolygon;
            }
            set => this.SetProperty(ref _mccreeWheelPolygon, value);
        }
        public AnimationHelper MccreeWheelHelper;

        public string MeiImage => "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/mousepad_blank2.png";

        public string MeiLogoImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png";

        private MeiLightingZoneMenuItem _meiLogoPolygon;
        public MeiLightingZoneMenuItem MeiLogoPolygon
        {
            get
            {
                // Mouse pad logo item, built the same way as the mouse logo.
                _meiLogoPolygon ??= new MeiLightingZoneMenuItem()
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuPolygonBrush = new SolidColorBrush(Colors.Transparent),
                    MenuVisibility = true
                };
                return _meiLogoPolygon;
            }
            set => this.SetProperty(ref _meiLogoPolygon, value);
        }
        public AnimationHelper MeiLogoHelper;

        private MeiLightingZoneMenuItem _meiPadPolyline;
        public MeiLightingZoneMenuItem MeiPadPolyline
        {
            get
            {
                // The pad edge uses the polyline style with a stroke of 2, where the other items
                // use the polygon style with a stroke of 1.
                _meiPadPolyline ??= new MeiLightingZoneMenuItem()
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolylineStyle"] as Style,
                    MenuStrokeThickness = 2,
                    MenuPolygonBrush = new SolidColorBrush(Colors.Transparent),
                    MenuVisibility = true
                };
                return _meiPadPolyline;
            }
            set => this.SetProperty(ref _meiPadPolyline, value);
        }
        public AnimationHelper MeiPadHelper;

        private IMenuItem _mouseLightingButton;
        /// <summary>
        /// Built once with no setter. MenuName and MenuData share the same text, and the click
        /// handler ignores its parameter.
        /// </summary>
        public IMenuItem MouseLightingButton
        {
            get
            {
                _mouseLightingButton ??= new MenuItem()
                {
                    MenuName = Resources.Text_OmenPhoton,
                    MenuData = Resources.Text_OmenPhoton,
                    MenuCommand = new Prism.Commands.DelegateCommand<string>(MouseLightingClick),
                    MenuStyle = Application.Current.Resources["MeiLeftCommonButtonStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true,
                };
                return _mouseLightingButton;
            }
        }

        /// <summary>
        /// Publishes a navigation request built from two fixed identifier strings.
        /// </summary>
        private void MouseLightingClick(string param)
        {
            ((PubSubEvent<FeatureInitiatedNavigationEventArgs>)OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance).Publish(new FeatureInitiatedNavigationEventArgs("McCreePowerControl", "AccessoryMouseLightingV2Control"));
        }
		
        /// <summary>
        /// The helpers must exist before the calls below. Each helper gets brightness, then a
        /// static color, then Start. The two logos share one settings object and the two outlines
        /// share another.
        /// </summary>
        public SyncLightingControlViewModel()
        {
            MccreeLogoHelper = new AnimationHelper(MccreeLogoPolygon);
            MccreeWheelHelper = new AnimationHelper(MccreeWheelPolygon);
            MeiLogoHelper = new AnimationHelper(MeiLogoPolygon);
            MeiPadHelper = new AnimationHelper(MeiPadPolyline);
            var logoArgs = new StaticLightingSettings() { ARGB = "#FF710FFA" };
            var polyArgs = new StaticLightingSettings() { ARGB = "#FFFF0000" };
            MccreeLogoHelper.SetBrightness(BrightnessLevel.High);
            MccreeLogoHelper.SetStaticLighting(logoArgs);
            MccreeLogoHelper.Start();
            MeiLogoHelper.SetBrightness(BrightnessLevel.High);
            MeiLogoHelper.SetStaticLighting(logoArgs);
            MeiLogoHelper.Start();
            MccreeWheelHelper.SetBrightness(BrightnessLevel.High);
            MccreeWheelHelper.SetStaticLighting(polyArgs);
            MccreeWheelHelper.Start();
            MeiPadHelper.SetBrightness(BrightnessLevel.High);
            MeiPadHelper.SetStaticLighting(polyArgs);
            MeiPadHelper.Start();
        }
        /// <summary>
        /// Stops the four helpers in a fixed order; StartAllAnimations restarts the same set.
        /// </summary>
        public void StopAllAnimations()
        {
            MccreeLogoHelper.Stop();
            MccreeWheelHelper.Stop();
            MeiLogoHelper.Stop();
            MeiPadHelper.Stop();
        }
        /// <summary>
        /// Restarts with whatever brightness and color each helper was last given; the constructor
        /// sets these only once.
        /// </summary>
        public void StartAllAnimations()
        {
            MccreeLogoHelper.Start();
            MccreeWheelHelper.Start();
            MeiLogoHelper.Start();
            MeiPadHelper.Start();
        }
    }
}
