/*
 * Backs the chassis static-colour panel. The constructor pulls zone buttons, background images,
 * colour-picker labels and colour buttons from the chassis lighting model, then subscribes to
 * zone-click, colour-pick, brightness and mode-change events. The colorInfo array holds the shared
 * state. RefreshLastSetting loads it from saved defaults, SendSetColorCMD passes it through the
 * base class before sending it to the model, and ModeChange either sends it when this mode is
 * current or redraws from it otherwise. Loading saved settings also reports the brightness choice
 * to analytics.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.DragonLightingModule.Properties;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    public class ChassisStaticColorControlViewModel : ChassisBaseControlViewModel
    {
        /// <summary>
        /// Starts null; it is set from saved defaults in RefreshLastSetting and handed by reference
        /// to the base class's UpdateColorInfo before each send.
        /// </summary>
        private SolidColorBrush[] colorInfo;

        public ChassisStaticColorControlViewModel(IChassisLightingModel lightingModel, IAnalyticsService analyticsService)
            : base(lightingModel, ChassisModeSetting.StaticColor, analyticsService)
        {
            ZoneButtonCollection = _lightingModel.GetZoneButtonCollection();
            LightingBackgroundImageCollection = _lightingModel.GetLightingBackgroundImageCollection();

            ColorPickerMenuLabel = _lightingModel.GetColorPickerMenuLabel();
            ColorPickerDesMenuLabel = _lightingModel.GetColorPickerDesMenuLabel();
            ColorPickerApplyAllButton = _lightingModel.GetColorPickerApplyAllButton();
            ColorPickerApplyButton = _lightingModel.GetColorPickerApplyButton();
            ColorPickerCancelButton = _lightingModel.GetColorPickerCancelButton();
            ColorButtonCollection = _lightingModel.GetColorButtonCollection();

            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Subscribe(LightingZoneButtonClick);
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
            ChassisLightingEvents<BrightnessSetting>.Instance.Subscribe(BrightnessChange);
            ChassisLightingEvents<ChassisModeSetting>.Instance.Subscribe(ModeChange);
        }

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // The colours are stored and drawn before the base refresh, and the analytics read
            // runs last, so it sees Brightness as the base refresh leaves it.
            colorInfo = obj.StaticColorInfo;
            RefreshColor(colorInfo);
            base.RefreshLastSetting(obj);
            HPA_ReadSavedStaticColorSettings(obj);
        }

        protected override void ModeChange(ChassisModeSetting obj)
        {
            // The base handler runs first on every mode change this panel receives; only then does
            // the panel decide between sending and redrawing.
            base.ModeChange(obj);
            if (_lightingModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnStaticButton();
                SendSetColorCMD();
            }
            else
            {
                // When another mode is current, the panel redraws the stored colours without
                // sending anything to the model.
                RefreshColor(colorInfo);
            }
        }

        protected override void SendSetColorCMD()
        {
            // UpdateColorInfo takes colorInfo by reference, so it may replace the array itself and
            // not only its entries; the model gets whatever array it leaves.
            UpdateColorInfo(ref colorInfo);
            _lightingModel.SetColor(ChassisModeSetting.StaticColor, colorInfo);
        }
        public void HPA_ClickOnStaticButton()
        {
	        string inTrackID = GaConstants.LightingDragonModule;
            var dimensions = new CustomDimensionsForSingleCall(AnalyticsService);
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, inTrackID, doForce: false));
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, "StaticColor", doForce: false));
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", doForce: false));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(inTrackID, "StaticColorModeClicked", "/lighting_exterior", 1L, dimensions);
	        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Category=" + inTrackID + ", Action=StaticColorModeClicked");
        }
        public void HPA_ReadSavedStaticColorSettings(ChassisLightingDefaultData obj)
        {
	        string inTrackID = GaConstants.LightingDragonModule;
            string[] numArray = new string[2]
            {
        "Dim",
        "Bright"
            };

            // Brightness is cast to int and used as an index into the two-entry table: 0 gives
            // "Dim", 1 gives "Bright", and any other value throws IndexOutOfRangeException.
            string colorSelection_bright = numArray[(int)Brightness];
            StringBuilder stringBuilder = new StringBuilder();
            foreach (SolidColorBrush solidColorBrush in obj.StaticColorInfo)
            {
                // Each brush becomes six uppercase hex digits and an underscore; e.g. R=255, G=0,
                // B=16 gives "FF"+"00"+"10" = "FF0010_", with PadLeft turning a single digit into
                // two.
                stringBuilder.Append(solidColorBrush.Color.R.ToString("X").PadLeft(2, '0')).Append(solidColorBrush.Color.G.ToString("X").PadLeft(2, '0')).Append(solidColorBrush.Color.B.ToString("X").PadLeft(2, '0')).Append("_");
            }
            stringBuilder.ToString();

            var dimensions = new CustomDimensionsForSingleCall(AnalyticsService);
            // Both dimensions carry the brightness label and are forced, and the event itself is
            // force-tracked under the Launch category.
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(26, colorSelection_bright, doForce: true));
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(32, colorSelection_bright, doForce: true));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent("Launch", "ReadSavedStaticColor", inTrackID, 1L, dimensions, doForceTrack: true);
	        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Category=Launch, Action=ReadSavedStaticColor");
        }
    }
}
