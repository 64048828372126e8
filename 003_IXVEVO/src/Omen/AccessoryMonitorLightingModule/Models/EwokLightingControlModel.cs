/*
 * Drives the lighting of one monitor product per instance through VCP writes and reads, keeping
 * the Ambient and Bottom zones apart by VCP code and by profile key. Setters turn a lighting
 * setting into command values with GetCommandCode and write them with SetVCPValue. They then
 * record the setting in the profile and, for static colors, the last static color in the registry.
 * Getters read the profile when ProfileSupport is on; otherwise they query the connected display
 * through MonitorVCPConfiguration and fall back to the default static setting. GetColorData
 * decodes the same value space that GetCommandCode encodes, and none of the overrides here call
 * their Jawa base versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    /// <summary>
    /// Lighting device control for Ewok
    /// </summary>
    public class EwokLightingControlModel : JawaLightingControlModel
    {
        public EwokLightingControlModel(DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }

        #region Lighting color control

        /// <summary>
        /// Set lighting settings
        /// </summary>
        /// <param name="lightingInfo">Lighting settings</param>
        /// <param name="zone">lighting zone</param>
        /// <returns></returns>
        public override async Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = default(LightingZone))
        {
            // The list holds at most one value; a mode or effect that GetCommandCode does not
            // handle yields an empty list, so nothing is written but the setting is still saved
            // below.
            var commandCodeList = GetCommandCode(lightingInfo, zone);
            // Ambient writes colors to VCP code 226 and every other zone to 242;
            // ResetDeviceToDefault uses the same pair.
            var vcpCode = (uint)(LightingZone.Ambient == zone ? 226 : 242);

            foreach (var vcpValue in commandCodeList)
            {
                // 0x309 only marks a custom color: GetCommandCode has already passed that color to
                // SetCustomColor before returning the marker, so the marker itself is not written.
                if (vcpValue != 0x309u)
                {
                    SetVCPValue(vcpCode, vcpValue);
                    await Task.Delay(0);
                }
            }

            // Each zone keeps its own profile entry, under the same keys that
            // GetDisplayLightingInfo and ResetDeviceToDefault use.
            var profileCode = zone == LightingZone.Ambient ? "LightingInfoAmbient" : "LightingInfoBottom";
            SaveProfileData("Lighting", profileCode, lightingInfo);
            if (lightingInfo.Mode == LightingMode.Static)
            {
                // Static mode is expected to carry ColorDataInfo; the color's string form goes to
                // a registry key made of LastStaticColor plus the zone's enum name.
                var colorInfo = lightingInfo.Data as ColorDataInfo;
                SaveRegistryData("LastStaticColor" + zone.ToString(), colorInfo.GetColor().ToString());
            }
        }

        /// <summary>
        /// Get lighting settings
        /// </summary>
        /// <param name="zone">lighting zone</param>
        /// <returns></returns>
        public override AccessoryMonitorLightingInfo GetDisplayLightingInfo(LightingZone zone = default(LightingZone))
        {
            AccessoryMonitorLightingInfo lightingInfo = null;
            // With profile support the stored setting wins and the display is not queried at all.
            if (ProfileSupport)
            {
                var profileCode = zone == LightingZone.Ambient ? "LightingInfoAmbient" : "LightingInfoBottom";
                lightingInfo = MonitorStorageHelper.GetProfileValue<AccessoryMonitorLightingInfo>("Lighting", profileCode, GetProfileRootName(_displayProduct));
                if (lightingInfo == null)
                {
                    // No stored entry, so a clone of the default Static setting is returned.
                    return GetDefaultLightingInfo()[LightingMode.Static].Clone() as AccessoryMonitorLightingInfo;
                }
            }
            else
            {
                // Without profile support the state is read back from the display: mode and effect
                // as one tuple, and color as a tuple of custom flag, preset color and custom
                // color, with this product's static color list passed in.
                var hDisplay = GetConnectedDisplay();
                var modeAndEffect = MonitorVCPConfiguration.GetLightingMode(zone, _displayProduct, hDisplay);
                var lightingColorAndCustomColor = MonitorVCPConfiguration.GetLedStaticColor(zone, AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(_displayProduct), hDisplay);
                // Both reads must succeed; if either returns null, the default static setting is
                // used instead.
                if (modeAndEffect != null && lightingColorAndCustomColor!=null)
                {
                    // Starts from a clone of the product's default configuration for the reported
                    // mode and overlays the values read back.
                    lightingInfo = AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(_displayProduct)[modeAndEffect.Item1].Clone() as AccessoryMonitorLightingInfo;
                    if (modeAndEffect.Item1 == LightingMode.Static)
                    {
                        lightingInfo.Broadcaster = Broadcaster.Software;
                        (lightingInfo.Data as ColorDataInfo).IsCustomColor = lightingColorAndCustomColor.Item1;
                        if (lightingColorAndCustomColor.Item3.HasValue)
                        {
                            (lightingInfo.Data as ColorDataInfo).CustomColor = (Color)lightingColorAndCustomColor.Item3;
                        }
                        // The displayed color is the custom color when the custom flag is set and
                        // the preset color otherwise; a missing value keeps the default's color.
                        if (lightingColorAndCustomColor.Item1)
                        {
                            if (lightingColorAndCustomColor.Item3.HasValue)
                            {
                                (lightingInfo.Data as ColorDataInfo).ColorInfo = (Color)lightingColorAndCustomColor.Item3;
                            }
                        }
                        else
                        {
                            if (lightingColorAndCustomColor.Item2.HasValue)
                            {
                                (lightingInfo.Data as ColorDataInfo).ColorInfo = (Color)lightingColorAndCustomColor.Item2;
                            }
                        }
                    }
                    else if (modeAndEffect.Item1 == LightingMode.Deep)
                    {
                        // Deep mode carries AnimationInfo; only Breathing and Random read a speed
                        // back, and other effects keep the default speed.
                        lightingInfo.Broadcaster = Broadcaster.Software;
                        (lightingInfo.Data as AnimationInfo).Effect = modeAndEffect.Item2;
                        if (modeAndEffect.Item2 == AnimationEffect.Breathing)
                        {
                            var animationSpeed = MonitorVCPConfiguration.GetBreathingSpeed(zone, hDisplay);
                            if (animationSpeed.HasValue)
                            {
                                (lightingInfo.Data as AnimationInfo).Speed = (AnimationSpeed)animationSpeed;
                            }
                        }
                        else if (modeAndEffect.Item2 == AnimationEffect.Random)
                        {
                            // Random speed is read using a product-specific speed code table.
                            var animationSpeed = MonitorVCPConfiguration.GetRandomColorSpeed(zone, AccessoryMonitorDefaultConfigHelper.RandomColorSpeedCode(_displayProduct), hDisplay);
                            if (animationSpeed.HasValue)
                            {
                                (lightingInfo.Data as AnimationInfo).Speed = (AnimationSpeed)animationSpeed;
                            }
                        }
                    }
                    // Except on SpectreDisplay, the color read back is mirrored to the registry.
                    // The preset color is used if present, otherwise the custom color when the
                    // custom flag is set, and this runs for every mode, not only Static.
                    if (_displayProduct != DisplayProductEnum.SpectreDisplay && lightingColorAndCustomColor != null)
                    {
                        var hkeyStr = "LastStaticColor";
                        if (lightingColorAndCustomColor.Item2.HasValue)
                        {
                            MonitorStorageHelper.SetRegistryValue($"{hkeyStr}{zone}", lightingColorAndCustomColor.Item2.ToString(), GetProfileRootName(_displayProduct));
                        }
                        else if (lightingColorAndCustomColor.Item1)
                        {
                            if (lightingColorAndCustomColor.Item3.HasValue)
                            {
                                MonitorStorageHelper.SetRegistryValue($"{hkeyStr}{zone}", lightingColorAndCustomColor.Item3.ToString(), GetProfileRootName(_displayProduct));
                            }
                        }
                    }
                }
                else
                {
                    lightingInfo = GetDefaultLightingInfo()[LightingMode.Static].Clone() as AccessoryMonitorLightingInfo;
                }
            }
            return lightingInfo;
        }

        #endregion

        #region Lighting brightness control

        /// <summary>
        /// Set lighting brightness
        /// </summary>
        /// <param name="brightnessLevel">Brightness level value</param>
        /// <param name="zone">lighting zone</param>
        public override void SetLEDBrightness(BrightnessLevel brightnessLevel, LightingZone zone = default(LightingZone))
        {
            // The division is done in uint before the cast to double, so the quotient is already
            // whole and Math.Round leaves it unchanged: underlying enum values 0, 1, 2 and 3 give
            // 10/4 = 2, 20/4 = 5, 30/4 = 7 and 40/4 = 10.
            var brightness = (uint)Math.Round((double)((uint)(10 * ((int)brightnessLevel + 1)) / 4u), MidpointRounding.AwayFromZero);
            // Ambient brightness uses VCP code 235 and other zones use 254; 235 is also the Jawa
            // model's single brightness code.
            var vcpCode = (uint)(LightingZone.Ambient == zone ? 235 : 254);
            SetVCPValue(vcpCode, brightness);
            var profileCode = zone == LightingZone.Ambient ? "BrightnessAmbient" : "BrightnessBottom";
            SaveProfileData("Lighting", profileCode, brightnessLevel);
        }

        /// <summary>
        /// Get lighting brightness
        /// </summary>
        /// <param name="zone">lighting zone</param>
        /// <returns></returns>
        public override BrightnessLevel GetLEDBrightness(LightingZone zone = default(LightingZone))
        {
            // Percent100 is the result whenever nothing usable is read.
            var result = BrightnessLevel.Percent100;
            if (ProfileSupport)
            {
                var profileCode = zone == LightingZone.Ambient ? "BrightnessAmbient" : "BrightnessBottom";
                result = MonitorStorageHelper.GetProfileValue<BrightnessLevel>("Lighting", profileCode, GetProfileRootName(_displayProduct), BrightnessLevel.Percent100);
            }
            else
            {
                var hDisplay = GetConnectedDisplay();
                // The raw value is bucketed with a product-specific table; a value outside every
                // range, such as 0 on Ember or Spectre, leaves Percent100.
                var brightnessValue = MonitorVCPConfiguration.GetLedBrightness(zone, _displayProduct, hDisplay);
                if (brightnessValue != null)
                {
                    BrightnessLevel? brightnessLevel = null;
                    // Ember and Spectre use the ranges 1 to 2, 3 to 5, 6 to 7 and 8 up; other
                    // products use 0 to 3, 4 to 5, 6 to 8 and 9 up. The values SetLEDBrightness
                    // writes (2, 5, 7, 10) fall into the 25, 50, 75 and 100 percent buckets of
                    // both tables.
                    if (_displayProduct == DisplayProductEnum.EmberDisplay || _displayProduct == DisplayProductEnum.SpectreDisplay)
                    {
                        if (brightnessValue >= 1 && brightnessValue <= 2)
                        {
                            brightnessLevel = BrightnessLevel.Percent25;
                        }
                        else if (brightnessValue >= 3 && brightnessValue <= 5)
                        {
                            brightnessLevel = BrightnessLevel.Percent50;
                        }
                        else if (brightnessValue >= 6 && brightnessValue <= 7)
                        {
                            brightnessLevel = BrightnessLevel.Percent75;
                        }
                        else if (brightnessValue >= 8)
                        {
                            brightnessLevel = BrightnessLevel.Percent100;
                        }
                    }
                    else
                    {
                        if (brightnessValue >= 0 && brightnessValue <= 3)
                        {
                            brightnessLevel = BrightnessLevel.Percent25;
                        }
                        else if (brightnessValue >= 4 && brightnessValue <= 5)
                        {
                            brightnessLevel = BrightnessLevel.Percent50;
                        }
                        else if (brightnessValue >= 6 && brightnessValue <= 8)
                        {
                            brightnessLevel = BrightnessLevel.Percent75;
                        }
                        else if (brightnessValue >= 9)
                        {
                            brightnessLevel = BrightnessLevel.Percent100;
                        }
                    }
                    if (brightnessLevel.HasValue)
                    {
                        result = (BrightnessLevel)brightnessLevel;
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Reset to default lighting settings and brightness
        /// </summary>
        /// <param name="defaultLightingInfo">The default lighting settings</param>
        /// <param name="zone">lighting zone</param>
        /// <returns></returns>
        public override async Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultLightingInfo, LightingZone zone = default(LightingZone))
        {
            // A static default is restored by writing 255 to the zone's color code instead of
            // going through GetCommandCode, and in this branch brightness is only recorded in the
            // profile below, not written to the device.
            if(defaultLightingInfo.Mode == LightingMode.Static)
            {
                var defaultColorInfo = defaultLightingInfo.Data as ColorDataInfo;
                SetVCPValue((uint)(LightingZone.Ambient == zone ? 226 : 242), 255);
                SaveRegistryData("LastStaticColor" + zone.ToString(), defaultColorInfo.GetColor().ToString());
                // The pauses follow each device write: 60 ms here, and 40 ms between the color and
                // brightness writes below.
                await Task.Delay(60);
            }
            else
            {
                // Non-static defaults go through SetDisplayLightingInfo, which also saves the
                // zone's profile entry, and then brightness is set to Percent100 on the device.
                await SetDisplayLightingInfo(defaultLightingInfo, zone);
                await Task.Delay(40);
                SetLEDBrightness(BrightnessLevel.Percent100, zone);
            }
            // Both profile entries are overwritten with the defaults in either branch, so later
            // profile reads return the default setting and full brightness.
            var profileCode = zone == LightingZone.Ambient ? "LightingInfoAmbient" : "LightingInfoBottom";
            var savedBrightnessCode = zone == LightingZone.Ambient ? "BrightnessAmbient" : "BrightnessBottom";
            SaveProfileData("Lighting", profileCode, defaultLightingInfo);
            SaveProfileData("Lighting", savedBrightnessCode, BrightnessLevel.Percent100);
        }

        /// <summary>
        /// Decodes a command value back into ColorDataInfo, the reverse of GetCommandCode's static
        /// and color encodings: 0x200 gives white, 0 gives black, and 0x309 gives the custom color
        /// with IsCustomColor set.
        /// </summary>
        protected override object GetColorData(uint value)
        {
            var colorInfo = new ColorDataInfo();
            switch (value)
            {
                case 0x200:
                    colorInfo.ColorInfo = Color.FromArgb(255, 255, 255, 255);
                    break;
                case 0x000:
                    colorInfo.ColorInfo = Color.FromArgb(255, 0, 0, 0);
                    break;
                case 0x309:
                    colorInfo.CustomColor = GetCustomColor().Color;
                    colorInfo.IsCustomColor = value == 0x309u;
                    break;
                default:
                    // Preset colors occupy the values above DigitStatic and below 0x309 and index
                    // the product's static color list at value minus 0x301, so 0x303 picks the
                    // third entry. IsCustomColor ends up false here, and values matching no case
                    // return an empty ColorDataInfo.
                    if (value > AccessoryMonitorLightingConst.DigitStatic && value < 0x309u)
                    {
                        colorInfo.ColorInfo = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(_displayProduct)[(int)value - 0x300 - 1])).Color;
                        colorInfo.CustomColor = GetCustomColor().Color;
                        colorInfo.IsCustomColor = value == 0x309u;
                    }
                    break;
            }
            return colorInfo;
        }

        /// <summary>
        /// Encodes a lighting setting as a list of VCP values, adding one value for each handled
        /// case.
        /// </summary>
        protected override List<uint> GetCommandCode(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = default(LightingZone))
        {
            var CommandCodeList = new List<uint>();
            switch (lightingInfo.Mode)
            {
                case LightingMode.Deep:
                    var animationInfo = lightingInfo.Data as AnimationInfo;
                    switch (animationInfo.Effect)
                    {
                        case AnimationEffect.Random:
                            // Random speed is inverted into the 0x400 range: a speed with
                            // underlying value 2 gives 6 - 2 + 0x400 = 0x404.
                            CommandCodeList.Add((6u - (uint)animationInfo.Speed) + 0x400u);
                            break;
                        case AnimationEffect.Wave:
                        case AnimationEffect.Cascade:
                            // Wave and Cascade share the value 0x100.
                            CommandCodeList.Add(0x100u);
                            break;
                        case AnimationEffect.SimpleReflection:
                            CommandCodeList.Add(2u);
                            break;
                        case AnimationEffect.Breathing:
                            // Breathing halves the speed with integer division: an underlying
                            // speed of 3 gives 0x600 + 1 + 1 = 0x602.
                            CommandCodeList.Add(0x600u + ((uint)animationInfo.Speed / 2) + 1);
                            break;
                    }
                    break;
                case LightingMode.Static:
                    var colorData = lightingInfo.Data as ColorDataInfo;
                    if (colorData.IsCustomColor)
                    {
                        // The custom color is handed to SetCustomColor here, before the caller
                        // sees the list, and only the 0x309 marker is returned.
                        SetCustomColor(colorData.CustomColor, zone);
                        CommandCodeList.Add(0x309u);
                    }
                    else
                    {
                        // Preset colors encode as list index plus 0x301, which GetColorData
                        // reverses; a color string not in the list makes FindIndex return -1,
                        // giving 0x300.
                        CommandCodeList.Add((uint)(AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(_displayProduct)
                            .FindIndex(mystr => mystr == colorData.ColorInfo.ToString()) + 0x300 + 1));
                    }
                    break;
                case LightingMode.Color:
                    CommandCodeList.Add(0x200u);
                    break;
                case LightingMode.Off:
                    CommandCodeList.Add(0u);
                    break;
            }
            return CommandCodeList;
        }

        #region Apply All Zones Function

        /// <summary>
        /// Get all zones status from registry.
        /// </summary>
        /// <returns></returns>
        public virtual bool GetApplyAllZonesReg()
        {
            var result = false;
            // Stays false when the product lacks ApplyAllZonesSupport.
            if (ApplyAllZonesSupport)
            {
                if(ProfileSupport)
                {
                    result = MonitorStorageHelper.GetProfileValue<bool>("Lighting", "ApplyAllZones", GetProfileRootName(_displayProduct), false);
                }
                else
                {
                    // The device is asked only when the product has more than one zone and is
                    // neither Ember nor Spectre. The status is read through the Ambient zone, and
                    // a null reply leaves false.
                    if (LightingZoneSupportList(_displayProduct).Count > 1 && (_displayProduct != DisplayProductEnum.EmberDisplay && _displayProduct != DisplayProductEnum.SpectreDisplay))
                    {
                        var hDisplay = GetConnectedDisplay();
                        var settingValue = MonitorVCPConfiguration.GetApplyAllZonesStatus(LightingZone.Ambient, hDisplay);
                        if (settingValue != null)
                        {
                            result = (bool)settingValue;
                        }
                    }
                }    
            }
            return result;
        }

        /// <summary>
        /// Set all zones enable or disable
        /// </summary>
        /// <param name="status"></param>
        public virtual async Task SetApplyAllZones(LightingZone zone, bool status)
        {
            // Apply-all-zones uses code 226 for Ambient but 227 for other zones, not the 242 used
            // for color; 0xC02 enables and 0xC01 disables.
            var vcpCode = (uint)(LightingZone.Ambient == zone ? 226 : 227);
            var vcpValue = (uint)(status ? 0xC02 : 0xC01);
            SetVCPValue(vcpCode, vcpValue);
            // After a 60 ms pause, the status is saved as a single profile value shared by all
            // zones; GetApplyAllZonesReg reads this value when profile support is on.
            await Task.Delay(60);
            SaveProfileData("Lighting", "ApplyAllZones", status);
        }

        private List<LightingZone> LightingZoneSupportList(DisplayProductEnum display)
        {
            // SpectreDisplay and the product enum values 16 through 25 get Ambient only, and all
            // others get Ambient and Bottom; GetApplyAllZonesReg uses the count to decide whether
            // to query the device.
            if (display == DisplayProductEnum.SpectreDisplay || ((int)display >= 16 && (int)display <= 25))
            {
                return new List<LightingZone>() { LightingZone.Ambient };
            }
            return new List<LightingZone>() { LightingZone.Ambient, LightingZone.Bottom };
        }
        #endregion
    }
}
