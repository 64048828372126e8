/*
 * Collects the JSON key strings used with the SMBIOS service. The JsonProperty attributes on the
 * record classes take their wire names from here, and the reply readers look up the instance count
 * under InstanceJsonName. Several keys are shared by more than one record class, so changing one
 * value renames that key everywhere it is bound.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK
{
    /// <summary>
    /// Internal, so only code in this assembly can use these keys.
    /// </summary>
    internal class Constants
    {

        //Smbios types and Json names
        public const string SmbiosType0String = "type0";
        public const string SmbiosType1String = "type1";
        public const string SmbiosType4String = "type4";
        public const string SmbiosType10String = "type10";
        public const string SmbiosType11String = "type11";

        //Global Leyword from Json
        public const string ResultJsonName = "result";
        /// <summary>
        /// The request classes write "type" and "index" as literals rather than through
        /// TypeJsonName and IndexJsonName, so changing these two values does not change what
        /// requests send.
        /// </summary>
        public const string TypeJsonName = "type";
        public const string IndexJsonName = "index";
        /// <summary>
        /// The reply readers read this key as an int count n and then read the keys "1" through
        /// "n". With a count of 3 they read "1", "2" and "3"; with 0 they read none and return an
        /// empty list.
        /// </summary>
        public const string InstanceJsonName = "instance";

        //Smbios Type 0 keyword from Json
        public const string BiosStartingAddressSegment = "biosStartingAddressSegment";
        public const string RomSize = "romSize";
        public const string BiosCharacteristics1 = "biosCharacteristics1";
        public const string BiosCharacteristics2 = "biosCharacteristics2";
        public const string BiosCharacteristicsExtensionBytes = "biosCharacteristicsExtensionBytes";
        public const string SystemBIOSMajorRelease = "systemBIOSMajorRelease";
        public const string SystemBIOSMinorRelease = "systemBIOSMinorRelease";
        public const string EmbeddedContollerMajorRelease = "embeddedContollerMajorRelease";
        public const string EmbeddedContollerMinorRelease = "embeddedContollerMinorRelease";
        public const string Vendor = "vendor";
        public const string BiosVersion = "biosVersion";
        public const string BiosReleaseDate = "biosReleaseDate";

        //Smbios Type 1 keyword from Json
        public const string UUID1 = "uuid1";
        public const string UUID2 = "uuid2";
        public const string UUID3 = "uuid3";
        public const string UUID4 = "uuid4";
        public const string WakeupType = "wakeupType";
        /// <summary>
        /// Manufacturer, Version and SerialNumber are also bound by SmbiosType2, so changing one of
        /// them renames the key in both the type 1 and type 2 records.
        /// </summary>
        public const string Manufacturer = "manufacturer";
        public const string ProductName = "productName";
        public const string Version = "version";
        public const string SerialNumber = "serialNumber";
        public const string SkuNumber = "skuNumber";
        public const string Family = "family";


        //Smbios Type 4 keyword from Json
        public const string ProcessorType = "processorType";
        public const string ProcessorFamily = "processorFamily";
        public const string ProcessorID1 = "processorID1";
        public const string ProcessorID2 = "processorID2";
        public const string Voltage = "valtage";
        public const string ExternalClock = "externalClock";
        public const string MaxSpeed = "maxSpeed";
        public const string CurrentSpeed = "currentSpeed";
        public const string Status = "status";
        public const string ProcessorUpgrade = "processorUpgrade";
        public const string L1CacheHandle = "l1CacheHandle";
        public const string L2CacheHandle = "l2CacheHandle";
        public const string L3CacheHandle = "l3CacheHandle";
        public const string CoreCount = "coreCount";
        public const string CoreEnable = "coreEnable";
        public const string ThreadCount = "threadCount";
        public const string ProcessorCharacteristics = "processorCharacteristics";
        public const string SocketDesignation = "socketDesignation";
        public const string ProcessorManufacturer = "processorManufacturer";
        public const string ProcessorVersion = "processorVersion";
        /// <summary>
        /// AssetTag is bound by both SmbiosType4 and SmbiosType2. SerialNumber is declared in the
        /// type 1 group but is bound by type 4 as well.
        /// </summary>
        public const string AssetTag = "assetTag";
        public const string PartNumber = "partNumber";


        //Smbios Type 10
        public const string DeviceType = "deviceType";
        public const string DescriptionString = "descriptionString";


        //Smbios Type 11
        public const string Count = "count";
        /// <summary>
        /// This key names the type 11 record's array of strings, which sits beside the separate
        /// count key.
        /// </summary>
        public const string String = "string";


        //Smbios Type 2
        public const string FeatureFlags = "featureFlags";
        public const string ChassisHandle = "chassisHandle";
        public const string BoardType = "boardType";
        public const string NumberOfContainedObjectHandles = "numberOfContainedObjectHandles";
        public const string ContainedObjectHandles = "containedObjectHandles";
        public const string Product = "product";
        public const string LocationInChassis = "locationInChassis";
    }
}
