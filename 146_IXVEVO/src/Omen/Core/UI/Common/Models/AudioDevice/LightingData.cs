/*
 * Supplies factory lighting defaults for each headset type: a starting mode plus one
 * HeadsetLightingData for each of six lighting modes. The defaults are built once per type and
 * kept in a static dictionary. The animated modes take their colors from the first entry of an
 * embedded JSON resource. HeadsetSetting reads these as its fallback values.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models.AudioDevice
{
    public class LightingData
    {
        public HeadsetLightingEnum HeadsetLEDMode;
        /// <summary>
        /// Keyed by mode, with one entry for each of the six modes built in GetDefaultLightingData.
        /// </summary>
        public Dictionary<HeadsetLightingEnum, HeadsetLightingData> HeadsetLightingDatas;

        /// <summary>
        /// Filled lazily, one entry per headset type. Callers get the cached instance itself, so
        /// changing its lists or fields changes the defaults every later caller sees.
        /// </summary>
        private static Dictionary<OMENHeadsets, LightingData> _factoryData;

        /// <summary>
        /// Returns the cached defaults for the type, building them on the first request.
        /// ElectraChroma, Monarch and Viper start in Solid mode; every other type starts in
        /// Animation.
        /// </summary>
        public static LightingData GetDefaultLightingData(OMENHeadsets headsetType)
        {
            if (_factoryData == null)
            {
                _factoryData = new Dictionary<OMENHeadsets, LightingData>();
            }

            if (_factoryData.ContainsKey(headsetType))
            {
                return _factoryData[headsetType];
            }
            var initialLightingMode = HeadsetLightingEnum.Animation;
            if (headsetType == OMENHeadsets.OMENHeadsetCableElectraChroma || headsetType == OMENHeadsets.OMENMonarch || headsetType == OMENHeadsets.OMENViper)
            {
                initialLightingMode = HeadsetLightingEnum.Solid;
            }

            // Animation, Blinking and Breathing use the resource colors, interval 1000 and show
            // mode 5. Audio uses the resource colors with interval 0. Solid is one red color and
            // Off is one black color, both with interval 0 and show mode 0. All six start at Max
            // brightness. Passed to SetHeadsetLED, interval 1000 gives UltraSlow speed and show
            // mode 5 gives a color count of 4.
            _factoryData[headsetType] = new LightingData
            {
                HeadsetLEDMode = initialLightingMode,
                HeadsetLightingDatas = new Dictionary<HeadsetLightingEnum, HeadsetLightingData>
                {
                    {HeadsetLightingEnum.Animation,new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Animation,
                        LEDColors = GetDefaultAnimationColor(headsetType),
                        LEDinterval = 1000,
                        LEDBrightness = LEDBrightnessLevel.Max,
                        LEDShowMode = 5,
                    } },
                    {HeadsetLightingEnum.Audio,new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Audio,
                        LEDColors = GetDefaultAnimationColor(headsetType),
                        LEDBrightness = LEDBrightnessLevel.Max,
                        LEDShowMode = 5,
                    } },
                    { HeadsetLightingEnum.Solid,new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Solid,
                        LEDColors = new List<HeadSetRGBColor>
                        {
                            new HeadSetRGBColor
                            {
                                R = Brushes.Red.Color.R,
                                G = Brushes.Red.Color.G,
                                B = Brushes.Red.Color.B
                            }
                        },
                        LEDBrightness = LEDBrightnessLevel.Max,
                    } },
                    {HeadsetLightingEnum.Off, new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Off,
                        LEDColors = new List<HeadSetRGBColor>
                        {
                            new HeadSetRGBColor
                            {
                                R = Brushes.Black.Color.R,
                                G = Brushes.Black.Color.G,
                                B = Brushes.Black.Color.B
                            }
                        },
                        LEDBrightness = LEDBrightnessLevel.Max,
                    } },
                    {HeadsetLightingEnum.Blinking, new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Blinking,
                        LEDColors = GetDefaultAnimationColor(headsetType),
                        LEDinterval = 1000,
                        LEDBrightness = LEDBrightnessLevel.Max,
                        LEDShowMode = 5,
                    } },
                    {HeadsetLightingEnum.Breathing, new HeadsetLightingData
                    {
                        LEDMode = HeadsetLightingEnum.Breathing,
                        LEDColors = GetDefaultAnimationColor(headsetType),
                        LEDinterval = 1000,
                        LEDBrightness = LEDBrightnessLevel.Max,
                        LEDShowMode = 5,
                    } },
                }
            };
            return _factoryData[headsetType];
        }

        /// <summary>
        /// Deserializes the embedded effect list on every call, without caching. ElectraChroma and
        /// Monarch read a different resource from the other types.
        /// </summary>
        public static List<KBLightingAniEffectInfo> GetDefaultEffectInfos(OMENHeadsets headsetType)
        {
            string resourceName = "IXVEVO.Omen.Core.UI.Common.JSON.AudioDevice.AnimationSettings.json";
            if (headsetType == OMENHeadsets.OMENHeadsetCableElectraChroma || headsetType == OMENHeadsets.OMENMonarch)
            {
                resourceName = "IXVEVO.Omen.Core.UI.Common.JSON.AudioDevice.HeadSetAnimationDefaultSetting.json";
            }
            List<KBLightingAniEffectInfo> infos = new List<KBLightingAniEffectInfo>();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                infos = JsonConvert.DeserializeObject<List<KBLightingAniEffectInfo>>(new StreamReader(stream).ReadToEnd());
            }
            return infos;
        }

        /// <summary>
        /// Converts each brush in the first effect's ColorArray to a HeadSetRGBColor, in order.
        /// Building one type's defaults calls this four times; each call rereads and deserializes
        /// the resource and returns a separate list. An empty effect list makes First throw
        /// InvalidOperationException.
        /// </summary>
        private static List<HeadSetRGBColor> GetDefaultAnimationColor(OMENHeadsets headsetType)
        {
            var effetInfos = GetDefaultEffectInfos(headsetType);
            var colors = effetInfos.First().ColorArray;
            List<HeadSetRGBColor> effectDefaultColors = new List<HeadSetRGBColor>();
            for (int i = 0; i < colors.Count; i++)
            {
                effectDefaultColors.Add(AudioDeviceCommandHelper.BrushToHeadSetRGBColor(effetInfos.First().ColorArray[i]));
            }
            return effectDefaultColors;
        }
    }
}
