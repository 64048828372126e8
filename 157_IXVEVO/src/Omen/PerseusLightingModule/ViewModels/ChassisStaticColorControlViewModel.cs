/*
 * Drives the static-color chassis mode, where a single brush array, colorInfo, holds one color per
 * zone. RefreshLastSetting loads the saved array, shows it, and reports it to analytics.
 * ModeChange sends the array to the lighting model when this mode becomes current; otherwise it
 * redraws the zones from the held array. SendSetColorCMD passes the array through UpdateColorInfo
 * before sending.
 */
namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.PerseusLightingModule.Models;

    public class ChassisStaticColorControlViewModel : ChassisBaseControlViewModel
    {

        #region Constructor

        /// <summary>
        /// Zone buttons and color-picker labels are built before subscribing, so incoming zone,
        /// color, brightness and mode events find them in place.
        /// </summary>
        public ChassisStaticColorControlViewModel(IPerseusLightingModel lightingModel)
            : base(lightingModel, ChassisLightingConsts.ChassisModeSetting.StaticColor)
        {
            this.ZoneButtonCollection = GetZoneButtonCollection();
            this.LightingBackgroundImageCollection = this.GetLightingBackgroundImageCollection();
            this.ColorPickerMenuLabel = this.GetColorPickerMenuLabel();
            this.ColorPickerDesMenuLabel = this.GetColorPickerDesMenuLabel();
            this.ColorPickerApplyAllButton = this.GetColorPickerApplyAllButton();
            this.ColorPickerApplyButton = this.GetColorPickerApplyButton();
            this.ColorPickerCancelButton = this.GetColorPickerCancelButton();
            this.ColorButtonCollection = this.GetColorButtonCollection();

            ChassisLightingEvents<LightingZoneMenuItem>.Instance.Subscribe(this.LightingZoneButtonClick);
            ChassisLightingEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
            ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Subscribe(this.BrightnessChange);
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Subscribe(this.ModeChange);
        }

        #endregion

        #region Private Member

        /// <summary>
        /// Taken by reference from the saved data in RefreshLastSetting, so it stays null until
        /// that runs. It is passed by ref in SendSetColorCMD, so an array assigned there becomes
        /// the one sent.
        /// </summary>
        SolidColorBrush[] colorInfo;

        #endregion

        #region Overwrite

        /// <summary>
        /// The saved colors are shown before the base refresh. The analytics report comes after it,
        /// so it reads Brightness as left by base.RefreshLastSetting.
        /// </summary>
        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            colorInfo = obj.StaticColorInfo;
            RefreshColor(colorInfo);

            base.RefreshLastSetting(obj);
            HPA_ReadSavedStaticColorSettings(obj);
        }
        #endregion


        #region Method
        /// <summary>
        /// Leaving this mode redraws the zones from colorInfo, the array last loaded or last passed
        /// through SendSetColorCMD.
        /// </summary>
        protected override void ModeChange(ChassisLightingConsts.ChassisModeSetting obj)
        {
            base.ModeChange(obj);
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnStaticButton();
                this.SendSetColorCMD();
            }
            else
            {
                RefreshColor(colorInfo);
            }
        }

        /// <summary>
        /// colorInfo goes through UpdateColorInfo first, so the model receives the array as updated
        /// there.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            UpdateColorInfo(ref colorInfo);
            _lightingModel.SetColor(ChassisLightingConsts.ChassisModeSetting.StaticColor, this.colorInfo);
        }
        public void HPA_ClickOnStaticButton()
        {
            string TrackID = Guid.NewGuid().ToString();
            
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "StaticColor");
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "StaticColorModeClicked", "/lighting", 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=StaticColorModeClicked");
        }

        /// <summary>
        /// Brightness indexes two labels, so only values 0 and 1 map to a label. The colors are
        /// written as hex per zone: red then blue gives "FF0000_0000FF_".
        /// </summary>
        public void HPA_ReadSavedStaticColorSettings(ChassisLightingDefaultData obj)
        {
            string[] BrightnessLevels = { "Dim", "Bright" };
            string setBrightnessLevel = BrightnessLevels[(int)Brightness];
            string RgbValues = string.Empty;
            string TrackID = Guid.NewGuid().ToString();
            StringBuilder ss = new StringBuilder();
            // Each channel is padded to two uppercase hex digits, so 5 becomes "05", keeping every
            // zone six characters plus "_".
            foreach (SolidColorBrush color in obj.StaticColorInfo)
            {
                ss.Append(color.Color.R.ToString("X").PadLeft(2, '0')).Append(color.Color.G.ToString("X").PadLeft(2, '0')).Append(color.Color.B.ToString("X").PadLeft(2, '0')).Append("_");
            }

            RgbValues = ss.ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "Launch", true);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 26, setBrightnessLevel, true);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 32, RgbValues, true);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "Launch", "ReadSavedStaticColor", "LightingPerseus", 1, true);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=Launch, Action=ReadSavedStaticColor");
        }
        #endregion
    }
}
