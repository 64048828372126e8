/*
 * Maps a temperature to a fan speed through a step table, with CPU readings smoothed by the
 * EWMA_CPU_Temp value kept in a PowerContext. The context is passed in, so temperatures written
 * into it elsewhere are the ones read here, and the smoothed value is reset on construction.
 * FanControlTuning first advances the smoothed CPU value (only for CPU fans), then picks the
 * smoothed CPU, GPU or ambient temperature and looks it up in the caller's custom table.
 */
using System;
using System.Linq;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public class DtSwFanControl
    {
        private PowerContext Context { get; set; }

        public DtSwFanControl(PowerContext context)
        {
            Context = context;
            // Starts the smoothed CPU value afresh from whatever ResetEwmaCpuTemp sets, before any
            // tuning call uses it.
            context.ResetEwmaCpuTemp();
        }


        /// <summary>
        /// Reset EWMA algo with current temperature
        /// </summary>
        public void ResetTemperature()
        {
            Context.ResetEwmaCpuTemp();
            DebugLog($"reset the EWMA_CPU_Temp with {Context.EWMA_CPU_Temp} °C");
        }


        /// <summary>
        /// Calculate/Tuning which Speed Point(percentage) should be used
        /// </summary>
        public int FanControlTuning(FanType fanType, ReferenceTemp referenceTemp, DtSwFanControlCustom customTable)
        {
            // Only a CPU fan call advances the average; this is in addition to any CalculateEWMA
            // call the caller made earlier in the same round.
            if (fanType == FanType.Cpu)
            {
                CalculateEWMA(customTable);
            }

            // The chosen temperature is truncated to an int before the lookup, so 64.9 °C is
            // looked up as 64.
            int settingTemperature = GetSettingTemperature(referenceTemp);
            int returnSpeed = FanTuning(customTable, settingTemperature);

            DebugLog($"===== Fan Control: EWMA_CPU_Temp : {Convert.ToInt32(Context.EWMA_CPU_Temp)} °C, AmbientTemp: {Context.AmbientTemp} °C =====");
            DebugLog($"===== Fan Control: Calculated fan result: {returnSpeed} RPM =====");
            return returnSpeed;
        }


        /// <summary>
        /// Calculate EWMA
        /// </summary>
        public void CalculateEWMA(DtSwFanControlCustom customTable)
        {
            Context.CalculateEWMA(customTable.Lamda_Increase, customTable.Lamda_Decrease);
        }


        /// <summary>
        /// Fan Tuning
        /// Input a temperature and return the corresponding target fan speed
        /// </summary>
        private int FanTuning(DtSwFanControlCustom customTable, int temperature)

        {
            try
            {
                // Step lookup with no interpolation. With TemperatureTable {40,60,80} and FanTable
                // {30,50,100}: 35 returns 30, 65 returns 50, 85 returns 100. Empty tables make
                // FirstOrDefault/LastOrDefault yield 0.
                if (temperature <= customTable.TemperatureTable.FirstOrDefault())
                {
                    return customTable.FanTable.FirstOrDefault();
                }

                if (temperature >= customTable.TemperatureTable.LastOrDefault())
                {
                    return customTable.FanTable.LastOrDefault();
                }

                // The loop is bounded by FanTable.Count but indexes TemperatureTable too, so
                // tables of different lengths can throw here and fall into the catch.
                for (int i = 0; i < customTable.FanTable.Count - 1; i++)
                {
                    if (temperature >= customTable.TemperatureTable[i] && temperature < customTable.TemperatureTable[i + 1])
                    {

                        return customTable.FanTable[i];
                    }
                }

                // Reached only when no interval matches, for example when the temperature table is
                // not ascending.
                return customTable.FanTable.FirstOrDefault();
            }
            catch (Exception ex)
            {
                this.LogError("FanTuning() Error: " + ex.Message);
                // On any lookup error the last fan table entry is used.
                return customTable.FanTable.LastOrDefault();
            }
        }

        /// <summary>
        /// Get the reference temperature for calculating target fan speed
        /// </summary>
        private int GetSettingTemperature(ReferenceTemp referenceTemp)
        {
            // A ReferenceTemp value not listed below leaves the setting temperature at 0.
            int settingTemperature = 0;

            switch (referenceTemp)
            {
                case ReferenceTemp.CPU:
                    settingTemperature = (int)Context.EWMA_CPU_Temp;
                    break;
                case ReferenceTemp.GPU:
                    settingTemperature = (int)Context.GpuTemp;
                    break;
                case ReferenceTemp.Ambient:
                    settingTemperature = Context.AmbientTemp;
                    break;
            }

            DebugLog($"GetSettingTemperature(): temperature = {settingTemperature}, referenceTemp = {referenceTemp}");
            return settingTemperature;
        }



        /// <summary>
        /// Discards every message, so all DebugLog calls here have no effect.
        /// </summary>
        private void DebugLog(string message)
        {
        }
    }
}
