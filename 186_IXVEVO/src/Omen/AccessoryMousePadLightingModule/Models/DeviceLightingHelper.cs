/*
 * Sends mouse-pad lighting commands through McuMousePadHelper, keeping one device handle index in
 * a static field that every method shares. OpenDevice must return true first; until then, or after
 * CloseDevice, each setter returns false without calling the device, and GetPowerSource reports
 * Battery. The SetLightingEffect overloads turn the module's settings objects into a
 * LightingSetting record: they pick an effect code, colours, speed, direction, show mode and
 * brightness, then send it to one zone. RestartLightingEffect and StoreSettingsToFlash act on a
 * zone, which defaults to All.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public class DeviceLightingHelper
    {
        /// <summary>
        /// Product and vendor ids plus a path substring passed as-is to
        /// McuMousePadHelper.OpenDevice to find the pad.
        /// </summary>
        public const int DeviceProductId = 0x2E41;
        public const int DeviceVendorId = 0x03F0;
        public const string DeviceSubstring = "mi_00";

        /// <summary>
        /// Zero or less means no open device; it is shared by all callers and is not guarded by any
        /// lock.
        /// </summary>
        private static int _hidHandleIndex;

        public static async Task<bool> OpenDevice()
        {
            try
            {
                // If this call throws, the field keeps its previous value, yet the method still
                // returns false.
                _hidHandleIndex = await McuMousePadHelper.OpenDevice(DeviceProductId, DeviceVendorId, DeviceSubstring);
                OMENEventSource.Log.Info($"[MPL] OpenDevice: _hidHandleIndex={_hidHandleIndex}");
                // Success means a positive index; zero or a negative result counts as not opened.
                return _hidHandleIndex > 0;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"[MPL] OpenDevice: failed={ex.Message}");
            }
            return false;
        }

        public static async Task CloseDevice()
        {
            try
            {
                await McuMousePadHelper.CloseDevice(_hidHandleIndex);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"[MPL] CloseDevice: failed={ex.Message}");
            }
            // Reset even when closing threw, so later calls fall back to their not-open results
            // instead of using a stale handle.
            _hidHandleIndex = 0;
        }

        public static async Task<bool> SetLightingEffect(LedZone zone, StaticLightingSettings settings, BrightnessLevel level)
        {
            if (_hidHandleIndex > 0 && settings != null)
            {
                LightingSetting l = new LightingSetting();
                // No try here, so an ARGB string ColorConverter cannot parse throws out of this
                // method; the alpha channel is dropped, because only R0, G0 and B0 are sent.
                Color color = (Color)ColorConverter.ConvertFromString(settings.ARGB);
                l.Effect = 1; // Static
                l.R0 = color.R;
                l.G0 = color.G;
                l.B0 = color.B;
                l.Brightness = ConvertBrightness(level);
                return await McuMousePadHelper.SetLightingEffect(_hidHandleIndex, l, ConvertLightingZone(zone));
            }
            return false;
        }

        public static async Task<bool> SetLightingEffect(LedZone zone, KBLightingAniEffectInfo settings, BrightnessLevel level)
        {
            if (_hidHandleIndex > 0 && settings != null)
            {
                LightingSetting l = new LightingSetting();
                // The stored effect index is converted to a device code; for example, index 3
                // becomes 5.
                l.Effect = ConvertEffect(settings.Effect);
                l.LedSpeed = ConvertLedSpeed(settings.Speed);
                l.Direction = ConvertDirection(settings.Direction);
                if (settings.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    l.ShowMode = ConvertShowMode(settings.Themes);
                    // With a theme, only ShowMode carries the colours: ColorNumber is fixed at 4,
                    // and no R1 to B4 values are set, so ColorArray is ignored.
                    l.ColorNumber = 4;
                }
                else if (settings.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
                {
                    // Custom colours are sent with ShowMode 1. ColorNumber is the count minus one,
                    // so two brushes give 1.
                    l.ShowMode = 1;
                    l.ColorNumber = ConvertColorNumber(settings.ColorArray.Count);
                    // Fills colour slots 1 to 4 in list order and stops at the list's length; any
                    // brushes past the fourth are not sent, and slot 0 stays unset in this path.
                    if (settings.ColorArray.Count >= 1)
                    {
                        l.R1 = settings.ColorArray[0].Color.R;
                        l.G1 = settings.ColorArray[0].Color.G;
                        l.B1 = settings.ColorArray[0].Color.B;
                        if (settings.ColorArray.Count >= 2)
                        {
                            l.R2 = settings.ColorArray[1].Color.R;
                            l.G2 = settings.ColorArray[1].Color.G;
                            l.B2 = settings.ColorArray[1].Color.B;
                            if (settings.ColorArray.Count >= 3)
                            {
                                l.R3 = settings.ColorArray[2].Color.R;
                                l.G3 = settings.ColorArray[2].Color.G;
                                l.B3 = settings.ColorArray[2].Color.B;
                                if (settings.ColorArray.Count >= 4)
                                {
                                    l.R4 = settings.ColorArray[3].Color.R;
                                    l.G4 = settings.ColorArray[3].Color.G;
                                    l.B4 = settings.ColorArray[3].Color.B;
                                }
                            }
                        }
                    }
                }
                // Brightness is set last, the same way for both schemes, before the record is sent
                // to the chosen zone.
                l.Brightness = ConvertBrightness(level);
                return await McuMousePadHelper.SetLightingEffect(_hidHandleIndex, l, ConvertLightingZone(zone));
            }
            return false;
        }

        public static async Task<bool> SetLightingOff(LedZone zone)
        {
            if (_hidHandleIndex > 0)
            {
                LightingSetting l = new LightingSetting();
                // Every other field keeps its default value; only Effect 0 and the zone are
                // meaningful to this call.
                l.Effect = 0; // Off
                return await McuMousePadHelper.SetLightingEffect(_hidHandleIndex, l, ConvertLightingZone(zone));
            }
            return false;
        }

        /// <summary>
        /// Raw overload: the caller builds the LightingSetting, and the int zone is cast to byte,
        /// so values above 255 wrap.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int zone, LightingSetting settings)
        {
            if (_hidHandleIndex > 0 && settings != null)
            {
                return await McuMousePadHelper.SetLightingEffect(_hidHandleIndex, settings, (byte)zone);
            }
            return false;
        }

        public static async Task<bool> RestartLightingEffect(LedZone zone = LedZone.All)
        {
            if (_hidHandleIndex > 0)
            {
                return await McuMousePadHelper.RestartLightingEffect(_hidHandleIndex, ConvertLightingZone(zone));
            }
            return false;
        }

        /// <summary>
        /// Asks the device to keep its current settings for the zone, by default All.
        /// </summary>
        public static async Task<bool> StoreSettingsToFlash(LedZone zone = LedZone.All)
        {
            if (_hidHandleIndex > 0)
            {
                return await McuMousePadHelper.StoreSettingsToFlash(_hidHandleIndex, ConvertLightingZone(zone));
            }
            return false;
        }

        public static async Task<PowerSource> GetPowerSource()
        {
            if (_hidHandleIndex > 0)
            {
                return await McuMousePadHelper.GetPowerSource(_hidHandleIndex);
            }
            // Reported when no device is open, so callers cannot tell this from a real battery
            // reading.
            return PowerSource.Battery;
        }

        /// <summary>
        /// Low, Medium and High become 1, 2 and 3; any other level becomes 0.
        /// </summary>
        static byte ConvertBrightness(BrightnessLevel level)
        {
            switch (level)
            {
                case BrightnessLevel.Low:
                    return 1;
                case BrightnessLevel.Medium:
                    return 2;
                case BrightnessLevel.High:
                    return 3;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Indexes 1, 2 and 3 map to 2, 3 and 5; index 0 and any value out of range map to 4.
        /// </summary>
        static byte ConvertEffect(int index)
        {
            switch (index)
            {
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 5;
                default:
                    return 4;
            }
        }
        /// <summary>
        /// The device receives the enum's numeric value unchanged, as ConvertShowMode and
        /// ConvertLightingZone do for theirs.
        /// </summary>
        static byte ConvertLedSpeed(KeyboardLightingConsts.LedRunSpeed speed)
        {
            return (byte)speed;
        }
        /// <summary>
        /// Only counter-clockwise gives 1; every other direction, including the unset default,
        /// gives 0.
        /// </summary>
        static byte ConvertDirection(KeyboardLightingConsts.Directions direction)
        {
            if (direction == KeyboardLightingConsts.Directions.DIRECTION_COUNTER_CLOCKWISE)
                return 1;
            return 0; // Right
        }
        static byte ConvertShowMode(KeyboardLightingConsts.KbThemes theme)
        {
            return (byte)theme;
        }
        static byte ConvertColorNumber(int count)
        {
            return (byte)(count - 1);
        }
        static byte ConvertLightingZone(LedZone zone)
        {
            return (byte)zone;
        }
    }
}
