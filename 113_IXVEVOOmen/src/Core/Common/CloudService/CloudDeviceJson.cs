using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    [Serializable]

    public class CloudDeviceJson : IComparable
    {
        /// <summary>
        /// Chassis codes as Win32_SystemEnclosure.ChassisTypes reports them (SMBIOS values).
        /// </summary>
        public enum ChassisTypes
        {
            Unknown = 2,
            Desktop = 3,
            Laptop = 9,
            Notebook = 10
        }

        /// <summary>
        /// Null members are left out of the JSON so a partial record does not write explicit nulls.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string certificatePEM { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string privateKey     { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string deviceId       { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string thingName      { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string deviceName     { get; set; }

        /// <summary>
        /// Has no null-ignore setting, so a null friendlyName is still written as null.
        /// </summary>
        public string friendlyName   { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string deviceType     { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string chassisType    { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived value out of the JSON in both directions; it follows
        /// deviceType only.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [JsonIgnore]
        public bool IsHost
        {
            get
            {
                // Exact, case-sensitive match; "Host" is not a host.
                return deviceType != null && deviceType == DEVICE_TYPE_HOST;
            }
        }

        [JsonIgnore]
        public string DisplayFriendlyDeviceName
        {
            get
            {
                if (friendlyName != null)
                {                    
                    return friendlyName;
                }                
                return string.Empty;
            }
        }

        public const string DEVICE_TYPE_HOST = "host";
        public const string DEVICE_TYPE_CLIENT = "client";

        public static string GetTypeName(bool isHost)
        {
            return isHost ? DEVICE_TYPE_HOST : DEVICE_TYPE_CLIENT;
        }

        public static Boolean IsHostDevice(string deviceType)
        {
            return deviceType == DEVICE_TYPE_HOST;
        }

        /// <summary>
        /// Orders by deviceName only when deviceIds match; every other case, including a non-device
        /// argument, gives -1. Both ids and names must be non-null.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is CloudDeviceJson m)
            {
                if (this.deviceId.CompareTo(m.deviceId) == 0)
                {
                    return this.deviceName.CompareTo(m.deviceName);
                }
            }
            return -1;
        }

        /// <summary>
        /// Identity is deviceId plus deviceName. deviceName must be non-null on this instance or
        /// Equals throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CloudDeviceJson m
                 && (deviceId == m.deviceId
                     && deviceName.Equals(m.deviceName, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Throws if deviceId or deviceName is null.
        /// </summary>
        public override int GetHashCode()
        {
            return deviceId.GetHashCode() + deviceName.GetHashCode();
        }
    }
}
