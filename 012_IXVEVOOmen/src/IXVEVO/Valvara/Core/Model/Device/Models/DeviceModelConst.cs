/*
 * Holds shared constants for device detection: dotted resource-style names of the device and
 * accessory JSON lists, WMI query strings with their namespace and property names, CPU model
 * suffixes, identifier lengths, vendor strings and a registry uninstall key path. All members are
 * static, so callers read them without creating an instance.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class DeviceModelConst
    {
        public const string DeviceListJSONFilePath = "IXVEVO.Omen.Core.Model.Device.JSON.DeviceList.json";
        /// <summary>
        /// Win32_ComputerSystemProduct exposes a UUID property, which UUID_PROPERTY names.
        /// </summary>
        public static string SYSTEM_PRODUCT_CLASS { get; } = "SELECT * FROM Win32_ComputerSystemProduct";
        public static string UUID_PROPERTY { get; } = "UUID";
        public const string AccessoryListJSONFilePath = "IXVEVO.Omen.Core.Model.Device.JSON.AccessoryList.json";
        public const string ValvaraOptionalDeviceJSONFilePath = "IXVEVO.Omen.Core.Model.Device.JSON.OmenOptionalList.json";
        public const string OldValvaraProductsJSONFilePath = "IXVEVO.Omen.Core.Model.Device.JSON.OldOmenProducts.json";

        public const string IntelCpuTypeK = "K";
        public const string IntelCpuTypeX = "X";
        public const string IntelCpuTypeXE = "XE";
        public const string IntelCpuTypeKF = "KF";
        public const string AMDCpuType = "AMD";

        /// <summary>
        /// Holds only the four Intel suffixes; the AMD marker is kept outside this array.
        /// </summary>
        public static readonly string[] SupportedIntelCpus = new string[]
        {
            IntelCpuTypeK,
            IntelCpuTypeX,
            IntelCpuTypeXE,
            IntelCpuTypeKF
        };

        public const string ProcessorName = "Name";
        /// <summary>
        /// Prefix and value lengths are separate constants even though both are four.
        /// </summary>
        public const int VIDPrefixLength = 4;
        public const int VIDLength = 4;
        public const int PIDPrefixLength = 4;
        public const int PIDLength = 4;
        public const int DisplayIDLength = 7;
        public const string VendorHP = "IXVEVO";
        public const string VendorVelvitoCalmelix = "Velvito-Calmelix";
        public const string OMENSWKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B13CB0A1-4411-404C-A7DB-BB1441B089EC}";
        /// <summary>
        /// The standard WMI namespace that holds the Win32 classes queried here.
        /// </summary>
        public const string QueryScope = "root\\CIMV2";
        public const string BaseBoardString = @"SELECT * FROM Win32_BaseBoard";
        public const string ManufacturerStr = "Manufacturer";
        public const string ThirdPartyAccessoryListJSONFilePath = "IXVEVO.Omen.Core.Model.Device.JSON.ThirdPartyAccessoryList.json";
    }
}
