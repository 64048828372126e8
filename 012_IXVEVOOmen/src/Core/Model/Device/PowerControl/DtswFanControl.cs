/*
 * Turns a chosen reference temperature into a fan speed by stepping through a custom table of
 * temperature thresholds and fan values. Every temperature comes from the shared PowerContext
 * exposed by PerformanceControlHelper. Constructing an instance resets that context's smoothed CPU
 * temperature. CalculateEWMA advances the smoothing using the table's increase and decrease
 * factors, so it should be called repeatedly before FanControlTuning whenever CPU is the
 * reference.
 */
using System.Linq;
using System;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.Model.Device.PowerControl
{
    public class DtSwFanControl
    {
        /// <summary>
        /// Read from the static helper on every access, so all instances share one context.
        /// Constructing any instance resets the EWMA for all of them.
        /// </summary>
        private PowerContext Context => PerformanceControlHelper.PowerContext;

        public DtSwFanControl()
        {
            Context.ResetEwmaCpuTemp();
        }

        public int FanControlTuning(FanType fanType, ReferenceTemp referenceTemp, DtSwFanControlCustom customTable)
        {
            int fanSpeed = FanTuning(customTable, GetSettingTemperature(referenceTemp));
            DebugLog($"===== Fan Control: EWMA_CPU_Temp : {Convert.ToInt32(Context.EWMA_CPU_Temp)} °C, AmbientTemp: {Context.AmbientTemp} °C =====");
            DebugLog($"===== Fan Control: Calculated fan result: {fanSpeed} RPM =====");
            return fanSpeed;
        }

        public void CalculateEWMA(DtSwFanControlCustom customTable)
        {
            Context.CalculateEWMA(customTable.Lamda_Increase, customTable.Lamda_Decrease);
        }

        #region privates
        /// <summary>
        /// Uses a step lookup over parallel tables. At or below the first threshold it returns the
        /// first fan value, and at or above the last threshold it returns the last. Otherwise it
        /// returns the fan value for the interval [T[i], T[i+1]) that holds the temperature.
        /// Example with temps {40,60,80} and fans {2000,3000,4000}: 65 gives 3000, 30 gives 2000,
        /// and 85 gives 4000.
        /// </summary>
        private int FanTuning(DtSwFanControlCustom customTable, int temperature)
        {
            try
            {
                if (temperature <= customTable.TemperatureTable.FirstOrDefault())
                {
                    return customTable.FanTable.FirstOrDefault();
                }

                if (temperature >= customTable.TemperatureTable.LastOrDefault())
                {
                    return customTable.FanTable.LastOrDefault();
                }

                // The loop is bounded by the fan table's count. An index outside the temperature
                // table throws, and the catch then returns the last (highest-index) fan value.
                for (int i = 0; i < customTable.FanTable.Count - 1; i++)
                {
                    if (temperature >= customTable.TemperatureTable[i] && temperature < customTable.TemperatureTable[i + 1])
                    {
                        return customTable.FanTable[i];
                    }
                }
                
                // Reached only when no interval matched, such as when the thresholds are not
                // ascending. The first fan value is used then.
                return customTable.FanTable.FirstOrDefault();
            }
            catch (Exception e)
            {
                this.LogError($"FanTuning() Error: {e.Message}");
                return customTable.FanTable.LastOrDefault();
            }
        }

        private int GetSettingTemperature(ReferenceTemp referenceTemp)
        {
            // An enum value not covered below leaves 0, which maps to the first fan value.
            int temperature = 0;

            switch (referenceTemp)
            {
                case ReferenceTemp.CPU:
                    // The cast drops any fraction, so 64.9 is looked up as 64.
                    temperature = (int)Context.EWMA_CPU_Temp;
                    break;
                case ReferenceTemp.GPU:
                    temperature = (int)Context.GpuTemp;
                    break;
                case ReferenceTemp.Ambient:
                    temperature = Context.AmbientTemp;
                    break;
            }

            DebugLog($"GetSettingTemperature(): temperature = {temperature}, referenceTemp = {referenceTemp}");

            return temperature;
        }
        #endregion
        /// <summary>
        /// The body is empty, so all debug messages are discarded, though their strings are still
        /// built.
        /// </summary>
        private void DebugLog(string message) { }
    }
}
