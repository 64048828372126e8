/*
 * PlatformDataConsts holds, for each PlatformData property, a string equal to that property's name
 * through nameof. PlatformData itself is a plain settable holder whose nullable byte lets null
 * stand apart from 0.
 */
namespace IXVEVO.Omen.Core.Common.Structs
{
    public static class PlatformDataConsts
    {
        public static readonly string CpuManufacturer = nameof(CpuManufacturer);

        public static readonly string BiosWmiCmd_IsLightingSupported = nameof(BiosWmiCmd_IsLightingSupported);

        public static readonly string SSID = nameof(SSID);

        public static readonly string Manufacturer = nameof(Manufacturer);

        public static readonly string OEMStringArray = nameof(OEMStringArray);

        public static readonly string NumberOfLogicalProcessors = nameof(NumberOfLogicalProcessors);
    }

    public class PlatformData
    {
        public string CpuManufacturer { get; set; }
        public byte? BiosWmiCmd_IsLightingSupported { get; set; }
        public string SSID { get; set; }
        public string Manufacturer { get; set; }
        public string OEMStringArray { get; set; }
        public string NumberOfLogicalProcessors { get; set; }
    }
}
