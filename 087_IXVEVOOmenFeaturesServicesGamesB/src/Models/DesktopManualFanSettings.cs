/*
 * Flattens the custom desktop fan settings into five parallel lists for JSON: curve enabled flag,
 * fan name, reference temperature, speed and curve points. The settings constructor walks FanList
 * in order and adds one entry to every list for each fan whose type is not Unsupported, so
 * position i of every list describes the same fan.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Model.Device.Models;
namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class DesktopManualFanSettings
    {
        [JsonProperty("dynamicFanCurve")]
        public List<string> DynamicFanCurves { get; private set; }

        [JsonProperty("fanNames")]
        public List<string> FanNames { get; private set; }

        [JsonProperty("fanRefrenceTemp")]
        public List<string> FanRefrenceTemp { get; private set; }

        [JsonProperty("fanSpeeds")]
        public List<int> FanSpeeds { get; private set; }

        [JsonProperty("dynamicFanCurvePoints")]
        public List<List<int>> DynamicFanCurvePoints { get; private set; }


        [JsonConstructor]
        public DesktopManualFanSettings(List<string> dynamicFanCurves, List<string> fanNames, List<string> fanRefrenceTemp, List<int> fanSpeeds, List<List<int>> dynamicFanCurvePoints)
        {
            DynamicFanCurves = dynamicFanCurves;
            FanNames = fanNames;
            FanRefrenceTemp = fanRefrenceTemp;
            FanSpeeds = fanSpeeds;
            DynamicFanCurvePoints = dynamicFanCurvePoints;
        }

        public DesktopManualFanSettings(PerformanceControlSettingsDTcustomFan currentSettingsDTcustomFan)
        {

            // The lists start empty, so an empty FanList, or one holding only unsupported fans,
            // serializes as five empty arrays.
            DynamicFanCurves = new List<string>();
            FanSpeeds = new List<int>();
            FanNames = new List<string>();
            FanRefrenceTemp = new List<string>();
            DynamicFanCurvePoints = new List<List<int>>();
            // index counts only the fans that were added, so it gives list positions, not
            // positions in FanList, and it appears only in log messages.
            int index = 0;
            foreach (FanSettingsDT fanSettingsDt in currentSettingsDTcustomFan.FanList)
            {
                if (fanSettingsDt.FanType != FanType.Unsupported)
                {
                    // A missing CustomFanCurve yields "False"; otherwise the flag is the string
                    // form of IsEanble.
                    var isDynamicFanCurve = fanSettingsDt.CustomFanCurve?.IsEanble.ToString() ?? false.ToString();
                    DynamicFanCurves.Add(isDynamicFanCurve);

                    OMENEventSource.Log.Info(
                        $"DesktopManualFanSettings FanSettingsDT.FanSpeed: index{index} value: {fanSettingsDt.FanSpeed}");
                    FanSpeeds.Add(fanSettingsDt.FanSpeed);

                    OMENEventSource.Log.Info(
                        $"DesktopManualFanSettings FanSettingsDT.FanName: index{index} value: {fanSettingsDt.FanType}");
                    FanNames.Add(fanSettingsDt.FanType.ToString());

                    OMENEventSource.Log.Info(
                        $"DesktopManualFanSettings FanSettingsDT.FanReferenceTemp: index{index} value: {fanSettingsDt.FanReferenceTemp}");
                    FanRefrenceTemp.Add(fanSettingsDt.FanReferenceTemp.ToString());

                    // When the curve or its table is missing, a null entry is still added, which
                    // keeps this list aligned with the others.
                    DynamicFanCurvePoints.Add(fanSettingsDt.CustomFanCurve?.DtCustomTable?.FanTable);

                    index++;
                }
            }
        }
    }
}
