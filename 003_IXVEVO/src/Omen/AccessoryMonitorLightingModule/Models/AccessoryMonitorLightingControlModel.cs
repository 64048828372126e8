/*
 * Translates lighting settings (mode, color, animation effect and speed, LED brightness) to and
 * from numeric codes, writing them with SetVCPValue and reading them with GetVCPValue on the
 * connected display. When writing, SetDisplayLightingInfo calls GetCommandCode to turn a settings
 * object into values for the lighting code. For a custom static color, GetCommandCode also writes
 * the RGB channel codes right away. When reading, GetDisplayLightingInfo sorts the lighting value
 * by its masked mode bits and passes it to GetAnimationData or GetColorData. Brightness uses its
 * own code, and subclasses can override the virtual members to change codes or reported
 * capabilities.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class AccessoryMonitorLightingControlModel : AccessoryMonitorBaseModel, IAccessoryMonitorLightingControlModel
    {
        /// <summary>
        /// Some of these numbers are codes to address through SetVCPValue and GetVCPValue:
        /// lighting, the two RGB channel sets and LED brightness. The rest are values written to or
        /// decoded from the lighting code.
        /// </summary>
        private const uint LightingSentenceCode = 226;
        private const uint CustomColorCode = 776;
        private const uint RColorCode = 229;
        private const uint GColorCode = 232;
        private const uint BColorCode = 234;
        private const uint BottomRColorCode = 251;
        private const uint BottomGColorCode = 252;
        private const uint BottomBColorCode = 253;
        private const uint DefaultColorValue = 255;
        private const uint LedBrightnessCode = 235;
        /// <summary>
        /// A read value is sorted by its bits under this mask. 770 &amp; 1792 = 768 (static color)
        /// and 1026 &amp; 1792 = 1024 (animation). 512, 256 and 2 mask to neither, so they fall
        /// through to the exact-value checks.
        /// </summary>
        private const uint FullModeMask = 1792;
        private const uint GroupModeCode = 768;
        private const uint AnimationModeCode = 1024;
        private const uint CloseCode = 0;
        private const uint WhiteCode = 512;
        private const uint CycleCode = 2;
        private const uint RippleCode = 256;
        private const uint WaveColorBaseCode = 1536;
        private const uint BreathingSpeedBase = 6;

        /// <summary>
        /// The base class reports false for both capability flags, and subclasses override them.
        /// </summary>
        public virtual bool OSDOpenCheckSupport => false;

        public virtual bool ApplyAllZonesSupport => false;

        public AccessoryMonitorLightingControlModel(DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }

        /// <summary>
        /// Set a new lighting information.
        /// </summary>
        /// <param name="lightingInfo">The new light info.</param>
        public async virtual Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            // For a custom static color, GetCommandCode writes the RGB channels itself and returns
            // only the marker 776, which this loop skips. Every other value goes to the lighting
            // code, and an empty list writes nothing.
            List<uint> commandCodes = GetCommandCode(lightingInfo, zone);
            uint vcpCode = LightingSentenceCode;
            foreach (uint commandCode in commandCodes)
            {
                if (commandCode != CustomColorCode)
                {
                    SetVCPValue(vcpCode, commandCode);
                    await Task.Delay(0);
                }
            }
        }

        /// <summary>
        /// Get the current light info of the display.
        /// </summary>
        /// <returns>The light info of the display.</returns>
        public virtual AccessoryMonitorLightingInfo GetDisplayLightingInfo(LightingZone zone = LightingZone.Bottom)
        {
            LightingMode mode = default;
            uint lightCode = 0;
            // A null read leaves lightCode at 0, which matches CloseCode and gives Off.
            object? value = GetVCPValue(LightingSentenceCode);
            if (value != null)
            {
                lightCode = (uint)value;
            }
            else
            {
                mode = default;
            }

            switch (lightCode & FullModeMask)
            {
                case GroupModeCode:
                    mode = LightingMode.Static;
                    break;
                case AnimationModeCode:
                    mode = LightingMode.Animation;
                    break;
                default:
                    // Values whose mode bits match neither group match no case here and keep the
                    // default mode. For example, 1537 masks to 1536.
                    switch (lightCode)
                    {
                        case CloseCode:
                            mode = LightingMode.Off;
                            break;
                        case WhiteCode:
                            mode = LightingMode.StaticLighting;
                            break;
                        case CycleCode:
                        case RippleCode:
                            mode = LightingMode.Animation;
                            break;
                    }

                    break;
            }

            // The same raw value is decoded as animation or color data, depending on the mode
            // found above.
            var model = new AccessoryMonitorLightingInfo
            {
                Mode = mode,
                Data = GetLightingInfoData(mode, lightCode),
            };

            return model;
        }

        /// <summary>
        /// Get the color of Custom Color.
        /// </summary>
        /// <returns>The color of Custom Color.</returns>
        public SolidColorBrush? GetCustomColor()
        {
            // Each read is unboxed to uint?. If any channel returns null, the whole color is null.
            // Each value is cast to byte, so only its low 8 bits are kept.
            uint? r = (uint?)GetVCPValue(RColorCode);
            uint? g = (uint?)GetVCPValue(GColorCode);
            uint? b = (uint?)GetVCPValue(BColorCode);
            if (r == null || g == null || b == null)
            {
                return null;
            }

            var color = new SolidColorBrush
            {
                Color = System.Windows.Media.Color.FromRgb((byte)r!, (byte)g!, (byte)b!),
            };

            return color;
        }

        /// <summary>
        /// Reset the Custom Lighting color.
        /// </summary>
        public virtual void ResetCustomLighting()
        {
            var color = GetCustomColor();

            // Only the main RGB channels are touched, not the bottom-rear set. Only channels not
            // already at 255 are written, so a color that is already white causes no writes.
            if (color!.Color.R != DefaultColorValue)
            {
                SetVCPValue(RColorCode, DefaultColorValue);
            }

            if (color!.Color.G != DefaultColorValue)
            {
                SetVCPValue(GColorCode, DefaultColorValue);
            }

            if (color!.Color.B != DefaultColorValue)
            {
                SetVCPValue(BColorCode, DefaultColorValue);
            }
        }

        /// <summary>
        /// Reset the AccessoryMonitor to default config.
        /// </summary>
        /// <param name="defaultLightingInfo">The default light info.</param>
        public async virtual Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultLightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            // The steps run in this order. For a static default, the custom channels are reset and
            // a 40 ms pause follows. Then the lighting code is written, and finally brightness is
            // set to Percent100.
            if (defaultLightingInfo.Mode == LightingMode.Static)
            {
                this.ResetCustomLighting();
                await Task.Delay(40);
            }

            await this.SetDisplayLightingInfo(defaultLightingInfo, zone);

            this.SetLEDBrightness(BrightnessLevel.Percent100);
        }

        /// <summary>
        /// Gets the default light info.
        /// </summary>
        /// <returns>The default lighting information.</returns>
        public virtual Dictionary<LightingMode, AccessoryMonitorLightingInfo> GetDefaultLightingInfo()
        {
            return AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(this._displayProduct);
        }

        /// <summary>
        /// Get the data information of lighting color by a specified value.
        /// </summary>
        /// <param name="value">The value of color.</param>
        /// <returns>The data of lighting color.</returns>
        protected virtual object GetColorData(uint value)
        {
            var data = new ColorDataInfo();
            switch (value)
            {
                case WhiteCode:
                    data.ColorInfo = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                    break;
                case CloseCode:
                    data.ColorInfo = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
                    break;
                case CustomColorCode:
                    // The custom RGB channels are read back here; the raw value only selects this
                    // case, and IsCustomColor ends up true.
                    data.CustomColor = GetCustomColor()!.Color;
                    data.IsCustomColor = value == CustomColorCode;
                    break;
                default:
                    // Values strictly between 768 and 776 index the product's static color list
                    // from zero, so 770 selects entry 770 - 768 - 1 = 1. The entry text is parsed
                    // into a brush. Any other value leaves the data at its defaults.
                    if (value > GroupModeCode && value < CustomColorCode)
                    {
                        data.ColorInfo = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(this._displayProduct)[(int)(value - GroupModeCode - 1)])).Color;
                        data.CustomColor = GetCustomColor()!.Color;
                        data.IsCustomColor = value == CustomColorCode;
                    }

                    break;
            }

            return data;
        }

        /// <summary>
        /// Get the data info of Animation by a specified value.
        /// </summary>
        /// <param name="value">The value of animation.</param>
        /// <returns>The data of animation.</returns>
        protected object GetAnimationData(uint value)
        {
            var data = new AnimationInfo();
            switch (value)
            {
                case RippleCode:
                    data.Effect = AnimationEffect.Ripple;
                    break;
                case CycleCode:
                    data.Effect = AnimationEffect.ColorCycle;
                    break;
                default:
                    data.Effect = AnimationEffect.Breathing;
                    // This reverses the breathing encoding in GetCommandCode. 1026 gives speed 6 -
                    // (1026 - 1024) = 4, and speed 4 encodes back to 6 - 4 + 1024 = 1026.
                    data.Speed = (AnimationSpeed)(BreathingSpeedBase - (value - AnimationModeCode));
                    break;
            }

            return data;
        }

        private object GetLightingInfoData(LightingMode mode, uint value)
        {
            object data;
            // Only Animation uses the animation decoder. Off, Static, StaticLighting and unmatched
            // modes all go to GetColorData.
            if (mode == LightingMode.Animation)
            {
                data = GetAnimationData(value);
            }
            else
            {
                data = GetColorData(value);
            }

            return data;
        }

        /// <summary>
        /// Get Command Code with specific LightingInfo(info.)
        /// </summary>
        /// <param name="info">The light info.</param>
        /// <returns>code list of specific light info.</returns>
        protected virtual List<uint> GetCommandCode(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            var result = new List<uint>();
            switch (lightingInfo.Mode)
            {
                case LightingMode.Animation:
                    // Animation only.
                    var animation = lightingInfo.Data as AnimationInfo;
                    // Data must be an AnimationInfo here. An effect not listed below adds nothing,
                    // so the list comes back empty.
                    switch (animation!.Effect)
                    {
                        case AnimationEffect.Breathing:
                            result.Add(BreathingSpeedBase - (uint)animation.Speed + AnimationModeCode);
                            break;
                        case AnimationEffect.Ripple:
                        // Wave is written as the ripple value, so reading it back reports Ripple.
                        case AnimationEffect.Wave:
                            result.Add(RippleCode);
                            break;
                        case AnimationEffect.ColorCycle:
                            result.Add(CycleCode);
                            break;
                        case AnimationEffect.WaveColor:
                            // Half the speed is added to 1536 plus one, so speed value 4 gives
                            // 1536 + 2 + 1 = 1539. Integer division makes speeds 4 and 5 share
                            // that code.
                            result.Add(WaveColorBaseCode + ((uint)animation.Speed / 2) + 1);
                            break;
                    }

                    break;
                case LightingMode.Static:
                    // All Color Only
                    var color = lightingInfo.Data as ColorDataInfo;
                    if (color!.IsCustomColor)
                    {
                        // This writes the zone's RGB channels at once, before the caller sends
                        // anything to the lighting code.
                        SetCustomColor(color.CustomColor, zone);

                        result.Add(CustomColorCode);
                    }
                    else
                    {
                        // The color's ToString text is searched in the product's list. Index 1
                        // gives 1 + 768 + 1 = 770, and a color not in the list gives -1 and so
                        // 768.
                        result.Add((uint)(AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(this._displayProduct).FindIndex(str => str == color.ColorInfo.ToString()) + (int)GroupModeCode + 1));
                    }

                    break;
                case LightingMode.Off:
                    // Close
                    result.Add(CloseCode);
                    break;
                case LightingMode.StaticLighting:
                    // White
                    result.Add(WhiteCode);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Set the current color of display.(Custom color)
        /// </summary>
        /// <param name="color">The new color.</param>
        protected void SetCustomColor(System.Windows.Media.Color color, LightingZone zone = LightingZone.Bottom)
        {
            uint rCode = 0;
            uint gCode = 0;
            uint bCode = 0;
            // Bottom and TopArea share the main RGB codes, while BottomRear uses its own set.
            switch (zone)
            {
                case LightingZone.Bottom:
                case LightingZone.TopArea:
                    rCode = RColorCode;
                    gCode = GColorCode;
                    bCode = BColorCode;
                    break;
                case LightingZone.BottomRear:
                    rCode = BottomRColorCode;
                    gCode = BottomGColorCode;
                    bCode = BottomBColorCode;
                    break;
            }

            SetVCPValue(rCode, color.R);
            SetVCPValue(gCode, color.G);
            SetVCPValue(bCode, color.B);
        }

        protected object? GetVCPValue(uint code)
        {
            // Callers in this class treat a null result as no reading available.
            return MonitorVCPConfiguration.GetVCPValue(this.GetConnectedDisplay(), code);
        }

        /// <summary>
        /// Set the <see cref="BrightnessLevel"/> of AccessoryMonitor.
        /// </summary>
        /// <param name="brightnessLevel">The new brightness level.</param>
        public virtual void SetLEDBrightness(BrightnessLevel brightnessLevel, LightingZone zone = LightingZone.Bottom)
        {
            // The division is on uint, so it truncates before rounding. Enum value 1 gives 18 / 4
            // = 4, and enum value 3 gives 36 / 4 = 9.
            var brightness = (uint)Math.Round((double)((uint)(9 * ((int)brightnessLevel + 1)) / 4u), MidpointRounding.AwayFromZero);

            SetVCPValue(LedBrightnessCode, brightness);
        }

        /// <summary>
        /// Get the current <see cref="BrightnessLevel"/> of LED.
        /// </summary>
        /// <returns>Current brightness level,</returns>
        public virtual BrightnessLevel GetLEDBrightness(LightingZone zone = LightingZone.Bottom)
        {
            var ret = BrightnessLevel.Percent100;
            uint currentBrightnessValue = 0;
            uint? value = GetVCPValue(LedBrightnessCode) as uint?;
            if (value != null)
            {
                currentBrightnessValue = (uint)value;
            }

            double currentOffset = double.MaxValue;

            // Picks the level whose target (value + 1) / 4 * 9 is closest to the read value, and
            // the earlier level wins a tie. A read of 4 is 0.5 from enum value 1 (target 4.5). A
            // null read counts as 0.
            foreach (var bLevel in (BrightnessLevel[])Enum.GetValues(typeof(BrightnessLevel)))
            {
                var tmp = Math.Abs((((int)bLevel + 1) / 4.0 * 9) - currentBrightnessValue);

                if (tmp < currentOffset)
                {
                    ret = bLevel;
                    currentOffset = (uint)tmp;
                }
            }

            return ret;
        }
    }
}
