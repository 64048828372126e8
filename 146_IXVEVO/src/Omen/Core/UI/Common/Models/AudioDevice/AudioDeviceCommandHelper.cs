/*
 * Turns the app's headset lighting settings into an McuSDK2 LightingSetting and sends it to a
 * headset opened over HID. It also opens and closes that HID handle. InitializeHeadsetHID has to
 * succeed first, because the index it returns is what SetHeadsetLED and UnInitializeHeadsetHID
 * take. SetHeadsetLED picks speed, brightness, color count and effect from a HeadsetLightingData,
 * then fills the color slots through SetLightingColors before making a single SetLightingEffect
 * call. HeadsetLightingMapping is the one table that links each HeadsetLightingEnum value to the
 * SDK effect sent for it.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using static Ixvevo.Bridge.Client.SDKs.McuSDK2.McuGeneralHelper;

namespace IXVEVO.Omen.Core.UI.Common.Models.AudioDevice
{
    public class AudioDeviceCommandHelper
    {
        /// <summary>
        /// Built on first read through Lazy and then shared by every call. Each app-side lighting
        /// mode is paired with the SDK effect sent for it; for example, Breathing goes out as
        /// BreathingEffect and Off goes out as HorzRibbone.
        /// </summary>
        private static readonly Lazy<Dictionary<HeadsetLightingEnum, LightingEffectType>>
            _headsetLightingMapping
                = new Lazy<Dictionary<HeadsetLightingEnum, LightingEffectType>>(() =>
                {
                    return new Dictionary<HeadsetLightingEnum, LightingEffectType>
                    {
                        { HeadsetLightingEnum.Animation,    LightingEffectType.DegreeGradient },
                        { HeadsetLightingEnum.Audio,        LightingEffectType.MusicSpectrum },
                        { HeadsetLightingEnum.Solid,        LightingEffectType.DoubleRain },
                        { HeadsetLightingEnum.Off,          LightingEffectType.HorzRibbone },
                        { HeadsetLightingEnum.Blinking,     LightingEffectType.QuadrantGradient },
                        { HeadsetLightingEnum.Breathing,    LightingEffectType.BreathingEffect }
                    };
                });

        public static Dictionary<HeadsetLightingEnum, LightingEffectType> HeadsetLightingMapping
                                                    => _headsetLightingMapping.Value;

        /// <summary>
        /// Blocks the calling thread on .Result until the device index is known, which makes the
        /// async SDK open a synchronous call. A negative index means the open failed. With isRetry
        /// set, a failure is followed by up to 100 more attempts, so the call can block for roughly
        /// 50 seconds plus the time of the open calls before it returns the last negative index.
        /// </summary>
        public static int InitializeHeadsetHID(int pid, int vid, string compareString, bool isRetry = false)
        {
            return Task<int>.Run(async () =>
            {
                int hidIndex = -1;
                hidIndex = await Ixvevo.Bridge.Client.SDKs.McuSDK2.McuGeneralHelper.OpenDevice(pid, vid, compareString, "");
                if (isRetry && hidIndex < 0)
                {
                    int retryCount = 0;
                    do
                    {
                        hidIndex = await Ixvevo.Bridge.Client.SDKs.McuSDK2.McuGeneralHelper.OpenDevice(pid, vid, compareString, "");
                        // The delay runs after every retry, including the one that succeeds, so a
                        // successful retry still returns 500 ms later.
                        await Task.Delay(500);
                        retryCount++;
                    } while (retryCount != 100 && hidIndex < 0);
                }

                return hidIndex;
            }).Result;
        }

        /// <summary>
        /// Starts the close on the thread pool and returns at once, without waiting for it or
        /// looking at its result, so the device may still be open when this returns.
        /// </summary>
        public static void UnInitializeHeadsetHID(int hidIndex)
        {
            Task.Run(async () =>
            {
                await Ixvevo.Bridge.Client.SDKs.McuSDK2.McuGeneralHelper.CloseDevice(hidIndex);
            });
        }

        /// <summary>
        /// Builds one LightingSetting from the stored settings and sends it for the whole device
        /// (LightingEffectTarget.Full). The returned bool is the SDK's result for that send.
        /// </summary>
        public static async Task<bool> SetHeadsetLED(int hidIndex, HeadsetLightingData headSetSettings)
        {
            // Speed depends only on how LEDinterval compares with 1000. Exactly 1000 keeps
            // UltraSlow, above 1000 gives UltraFast and below gives Slow. So the factory default
            // of 1000 sends UltraSlow, and an unset interval of 0 sends Slow.
            byte ledSpeed = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.EffectSpeed.UltraSlow;
            if (headSetSettings.LEDinterval > 1000)
            {
                ledSpeed = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.EffectSpeed.UltraFast;
            }
            else if (headSetSettings.LEDinterval < 1000)
            {
                ledSpeed = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.EffectSpeed.Slow;
            }
            // Used as the color count for show modes below 2. It is the list size minus one for up
            // to four colors and the full size above four: 3 colors give 2, 4 give 3, 5 give 5 and
            // 6 give 6.
            byte defaultLevel = (byte)(headSetSettings.LEDColors.Count - 1);
            if (headSetSettings.LEDColors.Count > 4)
            {
                defaultLevel = (byte)(headSetSettings.LEDColors.Count);
            }
            LightingSetting aSend = new LightingSetting();

            // A brightness outside these four cases leaves Brightness as the new LightingSetting
            // set it.
            switch (headSetSettings.LEDBrightness)
            {
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.LEDBrightnessLevel.Low:
                    aSend.Brightness = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectLevel.Low;
                    break;
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.LEDBrightnessLevel.Medium:
                    aSend.Brightness = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectLevel.Medium;
                    break;
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.LEDBrightnessLevel.High:
                    aSend.Brightness = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectLevel.High;
                    break;
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.LEDBrightnessLevel.Max:
                    aSend.Brightness = (byte)Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectLevel.Max;
                    break;
            }

            aSend.LedSpeed = ledSpeed;
            // Show modes 2 and above always send a color count of 4, whatever the list holds. The
            // factory defaults use show mode 5, so they take this path.
            aSend.ColorNumber = 4;
            aSend.ShowMode = (byte)headSetSettings.LEDShowMode;
            if (aSend.ShowMode < 2)
            {
                aSend.ColorNumber = defaultLevel;
            }
            // A LEDMode that is not a key in HeadsetLightingMapping makes this indexer throw
            // KeyNotFoundException before anything is sent.
            aSend.Effect = (byte)HeadsetLightingMapping[headSetSettings.LEDMode];

            // The colors must be copied into aSend before the send, since the send reads them from
            // that same object.
            SetLightingColors(headSetSettings.LEDMode, aSend, headSetSettings.LEDColors);
            return await Ixvevo.Bridge.Client.SDKs.McuSDK2.McuGeneralHelper.SetLightingEffect(hidIndex, aSend, LightingEffectTarget.Full);
        }

        /// <summary>
        /// Copies only the red, green and blue channels of the brush color; alpha is dropped.
        /// </summary>
        public static HeadSetRGBColor BrushToHeadSetRGBColor(SolidColorBrush brush)
        {
            return new HeadSetRGBColor()
            {
                R = brush.Color.R,
                G = brush.Color.G,
                B = brush.Color.B
            };
        }

        /// <summary>
        /// Copies up to six colors into the numbered R/G/B slots of aSend, in list order. Solid
        /// always uses just the first color and throws ArgumentOutOfRangeException on an empty
        /// list. For other modes, a list of zero or more than six colors matches no case and leaves
        /// every slot untouched.
        /// </summary>
        private static void SetLightingColors(HeadsetLightingEnum lEDMode, LightingSetting aSend, List<HeadSetRGBColor> lEDColors)
        {
            if(lEDMode == HeadsetLightingEnum.Solid)
            {
                aSend.R1 = lEDColors[0].R;
                aSend.G1 = lEDColors[0].G;
                aSend.B1 = lEDColors[0].B;
                return;
            }

            switch (lEDColors.Count)
            {
                case 1:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                    }
                    break;
                case 2:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                        aSend.R2 = lEDColors[1].R;
                        aSend.G2 = lEDColors[1].G;
                        aSend.B2 = lEDColors[1].B;
                    }
                    break;
                case 3:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                        aSend.R2 = lEDColors[1].R;
                        aSend.G2 = lEDColors[1].G;
                        aSend.B2 = lEDColors[1].B;
                        aSend.R3 = lEDColors[2].R;
                        aSend.G3 = lEDColors[2].G;
                        aSend.B3 = lEDColors[2].B;
                    }
                    break;
                case 4:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                        aSend.R2 = lEDColors[1].R;
                        aSend.G2 = lEDColors[1].G;
                        aSend.B2 = lEDColors[1].B;
                        aSend.R3 = lEDColors[2].R;
                        aSend.G3 = lEDColors[2].G;
                        aSend.B3 = lEDColors[2].B;
                        aSend.R4 = lEDColors[3].R;
                        aSend.G4 = lEDColors[3].G;
                        aSend.B4 = lEDColors[3].B;
                    }
                    break;
                case 5:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                        aSend.R2 = lEDColors[1].R;
                        aSend.G2 = lEDColors[1].G;
                        aSend.B2 = lEDColors[1].B;
                        aSend.R3 = lEDColors[2].R;
                        aSend.G3 = lEDColors[2].G;
                        aSend.B3 = lEDColors[2].B;
                        aSend.R4 = lEDColors[3].R;
                        aSend.G4 = lEDColors[3].G;
                        aSend.B4 = lEDColors[3].B;
                        aSend.R5 = lEDColors[4].R;
                        aSend.G5 = lEDColors[4].G;
                        aSend.B5 = lEDColors[4].B;
                    }
                    break;
                case 6:
                    {
                        aSend.R1 = lEDColors[0].R;
                        aSend.G1 = lEDColors[0].G;
                        aSend.B1 = lEDColors[0].B;
                        aSend.R2 = lEDColors[1].R;
                        aSend.G2 = lEDColors[1].G;
                        aSend.B2 = lEDColors[1].B;
                        aSend.R3 = lEDColors[2].R;
                        aSend.G3 = lEDColors[2].G;
                        aSend.B3 = lEDColors[2].B;
                        aSend.R4 = lEDColors[3].R;
                        aSend.G4 = lEDColors[3].G;
                        aSend.B4 = lEDColors[3].B;
                        aSend.R5 = lEDColors[4].R;
                        aSend.G5 = lEDColors[4].G;
                        aSend.B5 = lEDColors[4].B;
                        aSend.R6 = lEDColors[5].R;
                        aSend.G6 = lEDColors[5].G;
                        aSend.B6 = lEDColors[5].B;
                    }
                    break;
            }
        }
    }
}
