/*
 * Carries the three performance settings (FPS counter on or off, its location and the response
 * time) between the display, the JSON defaults and the view. Its JSON names match the property
 * names. Clone makes a separate instance with the same values, so a restored default is not the
 * same object as the one it came from. Equals compares the exact type and then the three values.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    /// <summary>
    /// 实现ICloneable 使得restore到默认值的时候，object不为同一个对象，防止restore后直接save到数据库里
    /// </summary>
    public class PerformanceData : ICloneable
    {
        /// <summary>
        /// 是否开启FPSCounter
        /// </summary>
        [JsonProperty(propertyName: "FPSCounterEnable")]
        public bool FPSCounterEnable { get; set; }

        /// <summary>
        /// FPSCounter位置
        /// </summary>
        [JsonProperty(propertyName: "FPSCounterLocation")]
        public FPSCounterLocation FPSCounterLocation { get; set; }

        /// <summary>
        /// Response Time的值
        /// </summary>
        [JsonProperty(propertyName: "ResponseTime")]
        public ResponseTime ResponseTime { get; set; }

        public object Clone()
        {
            //使用反射，新建object，并将this所有Feilds赋值给新建的object
            FieldInfo[] fis = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance |BindingFlags. NonPublic);
            PerformanceData obj = new PerformanceData();
            foreach (var fi in fis)
            {
                fi.SetValue(obj, fi.GetValue(this));
            }
            return obj;
        }

        //重写Equal方法 （泛型list的Exist方法是基于对象的Equal方法）
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // This requires an exact type match, so a subclass instance never counts as equal.
            if (obj.GetType() != typeof(PerformanceData))
            {
                return false;
            }
            // obj is typed object, so this is a reference check.
            if (this == obj)
            {
                return true;
            }
            PerformanceData data = (PerformanceData)obj;
            if (data.FPSCounterEnable != this.FPSCounterEnable || data.FPSCounterLocation != this.FPSCounterLocation || data.ResponseTime != this.ResponseTime)
            {
                return false;
            }
            return true;
        }
    }
}
