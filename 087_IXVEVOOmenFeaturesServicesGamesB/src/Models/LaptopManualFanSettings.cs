/*
 * Captures a laptop's manual fan settings for the report: the fan speed value, whether a custom
 * fan curve is on, and the GPU and CPU curve points. The settings-based constructor reads every
 * value from currentSettingsV1 and logs each value as it is set.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class LaptopManualFanSettings
    {
        [JsonProperty("systemFan")]
        public int SystemFan { get; private set; }

        [JsonProperty("dynamicFanCurve")]
        public string DynamicFanCurve { get; private set; }

        [JsonProperty("dynamicFanCurvePointsGpu")]
        public List<int> DynamicFanCurvePointsGpu { get; private set; }

        [JsonProperty("dynamicFanCurvePointsCpu")]
        public List<int> DynamicFanCurvePointsCpu { get; private set; }

        /// <summary>
        /// The JSON constructor copies all four values as given.
        /// </summary>
        [JsonConstructor]
        public LaptopManualFanSettings(int systemFan, string dynamicFanCurve, List<int> dynamicFanCurvePointsGpu, List<int> dynamicFanCurvePointsCpu)
        {
            this.SystemFan = systemFan;
            this.DynamicFanCurve = dynamicFanCurve;
            this.DynamicFanCurvePointsGpu = dynamicFanCurvePointsGpu;
            this.DynamicFanCurvePointsCpu = dynamicFanCurvePointsCpu;
        }

        public LaptopManualFanSettings(PerformanceControlSettings currentSettings, PerformanceControlSettingsV1 currentSettingsV1)
        {
            // Fan speed is set in both branches below, even when no custom curve exists.
            this.SystemFan = currentSettingsV1.FanSpeed;
            OMENEventSource.Log.Info("LaptopManualFanSettings SystemFanV1: " + SystemFan);

            // Without a custom curve, DynamicFanCurve is "False" and both point lists stay null.
            if (currentSettingsV1.CustomFanCurve != null)
            {
                // bool.ToString gives "True" or "False", the same text as bool.FalseString in the
                // other branch, so readers see one format.
                this.DynamicFanCurve = currentSettingsV1.CustomFanCurve.IsEanble.ToString();
                OMENEventSource.Log.Info("LaptopManualFanSettings SystemFan: " + SystemFan);

                // The points come from the UI speed lists of the custom table, with GPU first and
                // then CPU.
                this.DynamicFanCurvePointsGpu = currentSettingsV1.CustomFanCurve.CustomTable.FanTable.Fan_Table_GPU_Fan_Speed_List_UI;
                OMENEventSource.Log.Info("LaptopManualFanSettings DynamicFanCurvePointsGpu: " + this.DynamicFanCurvePointsGpu);

                this.DynamicFanCurvePointsCpu = currentSettingsV1.CustomFanCurve.CustomTable.FanTable.Fan_Table_CPU_Fan_Speed_List_UI;
                OMENEventSource.Log.Info("LaptopManualFanSettings DynamicFanCurvePointsCpu: " + this.DynamicFanCurvePointsCpu);
            }
            else
            {
                // bool.FalseString is "False", which matches false.ToString().
                this.DynamicFanCurve = bool.FalseString;
                OMENEventSource.Log.Info("DynamicFanCurve: null");
                OMENEventSource.Log.Info("currentSettings.CustomFanCurve: " + currentSettingsV1.CustomFanCurve);
            }

        }
    }
}
