/*
 * Holds the three monitor performance settings, serialized to JSON under the names given. Clone
 * copies them by reflection. Equals compares them by value but ignores the counter location while
 * the counter is off.
 */
using IXVEVO.Omen.TurbulencePerformanceModule.Enums;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public class PerformanceData : ICloneable
    {
        [JsonProperty("FPSCounterEnable")]
        public bool FPSCounterEnable { get; set; }
        [JsonProperty("FPSCounterLocation")]
        public FPSCounterLocation FPSCounterLocation { get; set; }
        [JsonProperty("ResponseTime")]
        public ResponseTime ResponseTime { get; set; }

        /// <summary>
        /// Fields of any visibility are copied, which includes the hidden backing fields of the
        /// three auto-properties; all of them are value types, so the clone shares nothing with the
        /// original.
        /// </summary>
        public object Clone()
        {
            FieldInfo[] objs = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            PerformanceData newData = new PerformanceData();
            foreach(FieldInfo obj in objs)
            {
                obj.SetValue(newData, obj.GetValue(this));
            }

            return newData;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (obj.GetType() != typeof(PerformanceData))
                return false;

            if (this == obj)
                return true;

            PerformanceData newData = (PerformanceData)obj;
            // The location only matters when the counter is shown: two instances with the counter
            // off, one at TopLeft and one at BottomRight, are equal whenever their ResponseTime
            // matches.
            if (newData.FPSCounterEnable != this.FPSCounterEnable)
                return false;
            else
            {
                if (newData.FPSCounterEnable == false)
                    return newData.ResponseTime == this.ResponseTime;
                else
                    return newData.FPSCounterLocation == this.FPSCounterLocation && newData.ResponseTime == this.ResponseTime;
            }
        }
    }
}
