/*
 * View model for the audio pulse lighting mode of a chassis: it builds two clickable zones (treble
 * on the outer shape, bass on the inner shape) and the color buttons, then follows the shared
 * brightness and mode events. The colorInfo array holds the mode's colors. RefreshLastSetting
 * loads it from saved data, SendSetColorCMD updates it and sends it with the brightness to the
 * lighting model, and ModeChange either sends it or only redisplays it. When the saved defaults
 * changed, the loaded color sequence is also reported to analytics.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
   public class ChassisAudioPulseControlViewModel : ChassisBaseControlViewModel
    {

        /// <summary>
        /// State shared by the loading, sending and redisplay paths; it is null until
        /// RefreshLastSetting runs.
        /// </summary>
        private SolidColorBrush[] colorInfo;

        public ChassisAudioPulseControlViewModel(ITyphonLightingModel lightingModel, IAnalyticsService analyticsService) : base (lightingModel, LightingMode.AudioPulse, analyticsService)
        {

            ZoneButtonCollection = GetAudioModeZoneButtonCollection();
            ColorPickerApplyAllButton = GetColorPickerApplyAllButton();
            ColorPickerApplyButton = GetColorPickerApplyButton();
            ColorPickerCancelButton = GetColorPickerCancelButton();
            ColorButtonCollection = GetColorButtonCollection("TyphonAudioPulseColorBtn");
            // Both subscriptions go to shared event singletons, so these handlers run whenever any
            // sender raises a brightness or mode change.
            ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Subscribe(BrightnessChange);
            ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);
        }

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            this.colorInfo = obj.AudioPulseColorInfo;
            RefreshColor(colorInfo);
            // Saved data stores brightness as an int, so it is converted before it is applied.
            UpdateBrightness(TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessAudioPulseMode));

            // The base runs after the colors and brightness are set, so it sees this mode's
            // values.
            base.RefreshLastSetting(obj);
            if (_lightingModel.IsAudioPulseDefaultChange)
            {
                // Each color becomes six uppercase hex digits followed by an underscore, e.g.
                // (255,0,16) then (0,255,0) gives "FF0010_00FF00_"; PadLeft turns a single digit
                // such as 0 into "00".
                var sb = new StringBuilder();
                foreach (var br in obj.AudioPulseColorInfo)
                {
                    sb.Append(br.Color.R.ToString("X").PadLeft(2, '0'))
                        .Append(br.Color.G.ToString("X").PadLeft(2, '0'))
                        .Append(br.Color.B.ToString("X").PadLeft(2, '0'))
                        .Append("_");
                }

                var eventClicked = sb.ToString();

                // The view hit is tracked with a fresh random GUID as its id before the event is
                // sent.
                ModuleAnalyticsBase.TrackViewWithTrackId(Guid.NewGuid().ToString(), "/LaunchHits");
                var customDimensions = new CustomDimensionsForSingleCall(AnalyticsService);
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd76_LightingColorSequence, eventClicked, false));
                // The event carries the hex sequence as custom dimension 76 and has the value 1.
                CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent("Launch", "ReadSavedAudioPulse", Category, 1, customDimensions, false);
            }
        }

        protected override void ModeChange(LightingMode obj)
        {
            base.ModeChange(obj);
            // The color command is sent only when this mode is the current one; otherwise the
            // stored colors are only shown again, so the hardware is not changed by an inactive
            // mode.
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                SendSetColorCMD();
            }
            else
            {
                RefreshColor(colorInfo);
            }
        }

        protected override void SendSetColorCMD()
        {
            // Passing by reference lets UpdateColorInfo replace the array, so the array that is
            // sent is also the one kept for later redisplay.
            UpdateColorInfo(ref colorInfo);
            _lightingModel.SetAudioPulse(Brightness, colorInfo);
        }

        private ObservableCollection<ChassisLightingInfoValue> GetAudioModeZoneButtonCollection()
        {
            // Layout coordinates: point1/point4 place the zone buttons and point3/point6 place the
            // labels. point2 and point5 are equal, so both zone shapes sit at the same spot and
            // differ only by style and image.
            var point1 = new Point(230, 74);
            var point2 = new Point(153, 53);
            var point3 = new Point(292, 74);

            var point4 = new Point(232, 189);
            var point5 = new Point(153, 53);
            var point6 = new Point(292, 188);

            // One transform instance is shared by both zone shapes.
            var myscale = new ScaleTransform(0.72, 0.78);

            return new ObservableCollection<ChassisLightingInfoValue>
            {
                new ChassisLightingInfoValue
                {
                    // The first entry is the treble zone with the outer style, and the second is
                    // the bass zone with the inner style and logo image; both buttons use
                    // ZoneButtonClickCommand.
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_1, MenuLeft = point1.X, MenuTop = point1.Y, MenuVisibility = true,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style, MenuLightingCommand = ZoneButtonClickCommand
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = point2.X, MenuTop = point2.Y, MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush, MenuRenderTransform = myscale,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonAudioOuterZoneLightingStyle"] as Style
                    },
                    ZoneLabelMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_Treble, MenuLeft = point3.X, MenuTop = point3.Y, MenuVisibility = true,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["AudioZoneLabelStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_2, MenuLeft = point4.X, MenuTop = point4.Y, MenuVisibility = true,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style, MenuLightingCommand = ZoneButtonClickCommand
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuLeft = point5.X, MenuTop = point5.Y, MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png",
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush, MenuRenderTransform = myscale,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonAudioInnerZoneLightingStyle"] as Style
                    },
                    ZoneLabelMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_Bass, MenuLeft = point6.X, MenuTop = point6.Y, MenuVisibility = true,
                        MenuStyle = TyphonLightingHelper.ResourceDictionary["AudioZoneLabelStyle"] as Style
                    }
                }
            };
        }
    }
}
