/*
 * Declares the request bodies sent to the SMBIOS service and the record classes that Json.NET maps
 * to and from JSON using the keys in Constants. Each property's JSON name comes from its
 * JsonProperty attribute, not from the C# property name. Renaming a property therefore leaves the
 * wire format unchanged, while changing a Constants value changes it for every class bound to that
 * key. SMBiosHelper serializes a request with JsonConvert.SerializeObject just before each service
 * call.
 */
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK.JsonObjects
{
    /// <summary>
    /// Body for the ReadType command: new ReadTypeRequest(4) serializes to {"type":4}.
    /// </summary>
    public sealed class ReadTypeRequest
    {
        /// <summary>
        /// The key is written as a literal here rather than through Constants.TypeJsonName.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }


        public ReadTypeRequest(int inType)
        {
            Type = inType;
        }
    }

    /// <summary>
    /// Body for the commands that select a single field by type plus index. new ReadTypeRequests(4,
    /// 2) serializes to {"type":4,"index":2}. ReadString, ReadByte, ReadWord, ReadDWord and
    /// ReadQWord all send this same shape and differ only in the command code.
    /// </summary>
    public sealed class ReadTypeRequests
    {
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "index")]
        public int Index { get; set; }

        /// <summary>
        /// The argument order is type first, then index, and the index counts within the given
        /// type.
        /// </summary>
        public ReadTypeRequests(int inType, int inIndex)
        {
            Type = inType;
            Index = inIndex;
        }
    }

    /// <summary>
    /// Type 0 record, with numeric fields as int and text fields as string. A key missing from the
    /// JSON leaves its int at 0 and its string null.
    /// </summary>
    public sealed class SmbiosType0
    {
        [JsonProperty(PropertyName = Constants.BiosStartingAddressSegment)]
        public int BiosStartingAddressSegment { get; set; }

        [JsonProperty(PropertyName = Constants.RomSize)]
        public int RomSize { get; set; }

        [JsonProperty(PropertyName = Constants.BiosCharacteristics1)]
        public int BiosCharacteristics1 { get; set; }

        [JsonProperty(PropertyName = Constants.BiosCharacteristics2)]
        public int BiosCharacteristics2 { get; set; }

        /// <summary>
        /// Binds to the biosCharacteristicsExtensionBytes key. The property name differs from the
        /// key, but only the attribute decides the JSON name.
        /// </summary>
        [JsonProperty(PropertyName = Constants.BiosCharacteristicsExtensionBytes)]
        public int wBiosCharacteristicsExtensionBytes { get; set; }

        [JsonProperty(PropertyName = Constants.SystemBIOSMajorRelease)]
        public int SystemBIOSMajorRelease { get; set; }

        [JsonProperty(PropertyName = Constants.SystemBIOSMinorRelease)]
        public int SystemBIOSMinorRelease { get; set; }

        [JsonProperty(PropertyName = Constants.EmbeddedContollerMajorRelease)]
        public int EmbeddedContollerMajorRelease { get; set; }

        [JsonProperty(PropertyName = Constants.EmbeddedContollerMinorRelease)]
        public int EmbeddedContollerMinorRelease { get; set; }

        [JsonProperty(PropertyName = Constants.Vendor)]
        public string Vendor { get; set; }

        [JsonProperty(PropertyName = Constants.BiosVersion)]
        public string BiosVersion { get; set; }

        [JsonProperty(PropertyName = Constants.BiosReleaseDate)]
        public string BiosReleaseDate { get; set; }
    }

    /// <summary>
    /// Type 1 record. Its manufacturer, version and serial number keys are shared with SmbiosType2.
    /// </summary>
    public sealed class SmbiosType1
    {
        /// <summary>
        /// The UUID arrives as four separate ints, and nothing in this class joins them into one
        /// value.
        /// </summary>
        [JsonProperty(PropertyName = Constants.UUID1)]
        public int UUID1 { get; set; }

        [JsonProperty(PropertyName = Constants.UUID2)]
        public int UUID2 { get; set; }

        [JsonProperty(PropertyName = Constants.UUID3)]
        public int UUID3 { get; set; }

        [JsonProperty(PropertyName = Constants.UUID4)]
        public int UUID4 { get; set; }

        [JsonProperty(PropertyName = Constants.WakeupType)]
        public int WakeupType { get; set; }

        [JsonProperty(PropertyName = Constants.Manufacturer)]
        public string Manufacturer { get; set; }

        [JsonProperty(PropertyName = Constants.ProductName)]
        public string ProductName { get; set; }

        [JsonProperty(PropertyName = Constants.Version)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = Constants.SerialNumber)]
        public string SerialNumber { get; set; }

        [JsonProperty(PropertyName = Constants.SkuNumber)]
        public string SkuNumber { get; set; }

        [JsonProperty(PropertyName = Constants.Family)]
        public string Family { get; set; }
    }

    public sealed class SmbiosType10
    {
        /// <summary>
        /// Bound to the deviceType key even though the property is named ProcessorType, so callers
        /// read the device type through ProcessorType.
        /// </summary>
        [JsonProperty(PropertyName = Constants.DeviceType)]
        public int ProcessorType { get; set; }

        [JsonProperty(PropertyName = Constants.DescriptionString)]
        public string DescriptionString { get; set; }
    }

    /// <summary>
    /// Type 11 record: a count plus an array of strings.
    /// </summary>
    public sealed class SmbiosType11
    {
        [JsonProperty(PropertyName = Constants.Count)]
        public int Count { get; set; }

        /// <summary>
        /// Binds the JSON key "string" to an array. A missing key leaves Strings null rather than
        /// empty, and nothing here checks Count against Strings.Length.
        /// </summary>
        [JsonProperty(PropertyName = Constants.String)]
        public string[] Strings { get; set; }
    }

    /// <summary>
    /// Type 2 record, built mostly from keys declared in the type 1 and type 4 groups of Constants.
    /// </summary>
    public sealed class SmbiosType2
    {
        [JsonProperty(PropertyName = Constants.FeatureFlags)]
        public int FeatureFlags { get; set; }

        [JsonProperty(PropertyName = Constants.ChassisHandle)]
        public int ChassisHandle { get; set; }

        [JsonProperty(PropertyName = Constants.BoardType)]
        public int BoardType { get; set; }

        [JsonProperty(PropertyName = Constants.NumberOfContainedObjectHandles)]
        public int NumberOfContainedObjectHandles { get; set; }

        [JsonProperty(PropertyName = Constants.ContainedObjectHandles)]
        public int ContainedObjectHandles { get; set; }

        [JsonProperty(PropertyName = Constants.Manufacturer)]
        public string Manufacturer { get; set; }

        [JsonProperty(PropertyName = Constants.Product)]
        public string Product { get; set; }

        [JsonProperty(PropertyName = Constants.Version)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = Constants.SerialNumber)]
        public string SerialNumber { get; set; }

        [JsonProperty(PropertyName = Constants.AssetTag)]
        public string AssetTag { get; set; }

        [JsonProperty(PropertyName = Constants.LocationInChassis)]
        public string LocationInChassis { get; set; }
    }

    /// <summary>
    /// Type 4 record that mixes byte, int and string fields. The byte fields hold only 0 to 255, so
    /// JSON values for them must fall in that range.
    /// </summary>
    public sealed class SmbiosType4
    {
        [JsonProperty(PropertyName = Constants.ProcessorType)]
        public byte ProcessorType { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorFamily)]
        public byte ProcessorFamily { get; set; }

        /// <summary>
        /// The processor ID arrives as two int parts, ProcessorID1 and ProcessorID2.
        /// </summary>
        [JsonProperty(PropertyName = Constants.ProcessorID1)]
        public int ProcessorID1 { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorID2)]
        public int ProcessorID2 { get; set; }

        [JsonProperty(PropertyName = Constants.Voltage)]
        public byte Voltage { get; set; }

        [JsonProperty(PropertyName = Constants.ExternalClock)]
        public int ExternalClock { get; set; }

        [JsonProperty(PropertyName = Constants.MaxSpeed)]
        public int MaxSpeed { get; set; }

        [JsonProperty(PropertyName = Constants.CurrentSpeed)]
        public int CurrentSpeed { get; set; }

        [JsonProperty(PropertyName = Constants.Status)]
        public byte Status { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorUpgrade)]
        public byte ProcessorUpgrade { get; set; }

        /// <summary>
        /// The three cache handle fields are ints, while the core and thread counts below are
        /// bytes.
        /// </summary>
        [JsonProperty(PropertyName = Constants.L1CacheHandle)]
        public int L1CacheHandle { get; set; }

        [JsonProperty(PropertyName = Constants.L2CacheHandle)]
        public int L2CacheHandle { get; set; }

        [JsonProperty(PropertyName = Constants.L3CacheHandle)]
        public int L3CacheHandle { get; set; }

        [JsonProperty(PropertyName = Constants.CoreCount)]
        public byte CoreCount { get; set; }

        [JsonProperty(PropertyName = Constants.CoreEnable)]
        public byte CoreEnable { get; set; }

        [JsonProperty(PropertyName = Constants.ThreadCount)]
        public byte ThreadCount { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorCharacteristics)]
        public int ProcessorCharacteristics { get; set; }

        [JsonProperty(PropertyName = Constants.SocketDesignation)]
        public string SocketDesignation { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorManufacturer)]
        public string ProcessorManufacturer { get; set; }

        [JsonProperty(PropertyName = Constants.ProcessorVersion)]
        public string ProcessorVersion { get; set; }

        /// <summary>
        /// SerialNumber and AssetTag use the same keys as the matching fields in SmbiosType1 and
        /// SmbiosType2.
        /// </summary>
        [JsonProperty(PropertyName = Constants.SerialNumber)]
        public string SerialNumber { get; set; }

        [JsonProperty(PropertyName = Constants.AssetTag)]
        public string AssetTag { get; set; }

        [JsonProperty(PropertyName = Constants.PartNumber)]
        public string PartNumber { get; set; }
    }
}
