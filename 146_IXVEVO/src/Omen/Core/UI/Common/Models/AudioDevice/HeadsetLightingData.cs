/*
 * Holds the settings of one headset lighting mode and converts them to and from the byte array
 * kept under the Lighting section of a store. The array holds one mode byte, two interval bytes
 * and three bytes per color. Most headset types add one trailing show-mode byte. The reader uses
 * the length modulo 3 to tell whether that trailing byte is there.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AudioDevice
{
    public class HeadsetLightingData
    {
        public HeadsetLightingEnum LEDMode;
        public List<HeadSetRGBColor> LEDColors;
        public ushort LEDinterval;
        public LEDBrightnessLevel LEDBrightness;
        public int LEDShowMode;

        public byte[] SetLigtingSaveData(OMENHeadsets headsetType)
        {
            List<byte> allLightingSettings = new List<byte>();
            allLightingSettings.Add((byte)this.LEDMode);
            // The interval is written in the machine's byte order, which is the same order
            // BitConverter.ToInt16 reads it back in.
            byte[] levby = System.BitConverter.GetBytes(this.LEDinterval);
            allLightingSettings.Add(levby[0]);
            allLightingSettings.Add(levby[1]);

            foreach (var eachColor in this.LEDColors)
            {
                allLightingSettings.Add(eachColor.R);
                allLightingSettings.Add(eachColor.G);
                allLightingSettings.Add(eachColor.B);
            }
            // ElectraChroma and Monarch arrays end after the colors, so their length stays a
            // multiple of 3 and the reader leaves LEDShowMode untouched.
            if (headsetType != OMENHeadsets.OMENHeadsetCableElectraChroma && headsetType != OMENHeadsets.OMENMonarch)
            {
                allLightingSettings.Add((byte)this.LEDShowMode);
            }
            return allLightingSettings.ToArray();
        }

        /// <summary>
        /// Fills this object from the array stored under key. An absent value, or one shorter than
        /// 6 bytes, changes no field. LEDColors is replaced rather than appended to.
        /// </summary>
        public void GetSettingsFromRegistry(IStorage storage, string key)
        {
            byte[] dataOfLighting = (byte[])storage.GetValue("Lighting", key);
            if (dataOfLighting != null && dataOfLighting.Length >= 6)
            {
                // Header plus colors always add up to a multiple of 3, so a remainder of 1 marks a
                // trailing show-mode byte. For example, mode, interval, four colors and show mode
                // make 16 bytes, and 16 % 3 = 1. Colors are then read from indexes 3 to 14 and the
                // show mode from index 15.
                int moreSetting = dataOfLighting.Length % 3;

                LEDMode = (HeadsetLightingEnum)System.Convert.ToInt32(dataOfLighting[0]);
                // Reading as signed and casting back to ushort keeps the same 16 bits, so
                // intervals above 32767 survive the round trip.
                LEDinterval = (ushort)System.BitConverter.ToInt16(dataOfLighting, 1);
                LEDColors = new List<HeadSetRGBColor>();
                for (int i = 3; i < dataOfLighting.Length - moreSetting; i += 3)
                {
                    LEDColors.Add(
                        new HeadSetRGBColor
                        {
                            R = dataOfLighting[i],
                            G = dataOfLighting[i + 1],
                            B = dataOfLighting[i + 2],
                        });
                }
                if (moreSetting != 0)
                {
                    LEDShowMode = dataOfLighting[dataOfLighting.Length - 1];
                }

                // Brightness is a single value in the Lighting section rather than part of the
                // per-mode array. It is read only when that array was valid.
                object brightnessSetting = storage.GetValue("Lighting", "Brightness");
                if (brightnessSetting != null)
                {
                    LEDBrightness = (LEDBrightnessLevel)brightnessSetting;
                }
            }
        }

        /// <summary>
        /// Gives the store value name for each mode's array; a mode not listed returns an empty
        /// string.
        /// </summary>
        public static string GetLightingRegistryKey(HeadsetLightingEnum lightingEnum)
        {
            var key = string.Empty;
            switch (lightingEnum)
            {
                case HeadsetLightingEnum.Animation:
                    key = "ColorShift";
                    break;
                case HeadsetLightingEnum.Audio:
                    key = "Audio";
                    break;
                case HeadsetLightingEnum.Solid:
                    key = "Static";
                    break;
                case HeadsetLightingEnum.Off:
                    key = "OFF";
                    break;
                case HeadsetLightingEnum.Blinking:
                    key = "Blinking";
                    break;
                case HeadsetLightingEnum.Breathing:
                    key = "Breathing";
                    break;
                default:
                    break;
            }
            return key;
        }
    }
}
