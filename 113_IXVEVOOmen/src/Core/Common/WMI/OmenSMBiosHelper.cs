using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.WMI
{
    /// <summary>
    /// System facts from the SMBIOS tables, read once through the SMBIOS service. Indexes are the
    /// offsets of the fields in their structures (SMBIOS specification).
    /// </summary>
    public static class OmenSMBiosHelper
    {
        private const int BiosInformation = 0;
        private const int SystemInformation = 1;
        private const int BaseboardInformation = 2;
        private const int MemoryDevice = 17;

        private static readonly Lazy<string> _biosVersion = new Lazy<string>(() => ReadFirstString(BiosInformation, 0x05));
        private static readonly Lazy<string> _systemSku = new Lazy<string>(() => ReadFirstString(SystemInformation, 0x19));
        private static readonly Lazy<string> _systemId = new Lazy<string>(() => ReadFirstString(BaseboardInformation, 0x05));
        private static readonly Lazy<List<PhysicalMemoryInfo>> _memoryInfo = new Lazy<List<PhysicalMemoryInfo>>(ReadMemoryInfo);

        public static string BIOSVersion => _biosVersion.Value;

        public static string SystemSKU => _systemSku.Value;

        /// <summary>
        /// The platform (baseboard product) id, e.g. "8786".
        /// </summary>
        public static string SystemID => _systemId.Value;

        public static List<PhysicalMemoryInfo> MemoryInfo => _memoryInfo.Value;

        private static string ReadFirstString(int type, int index)
        {
            try
            {
                var values = Task.Run(() => SMBiosHelper.ReadString(type, index)).Result;
                return values?.FirstOrDefault(v => !string.IsNullOrEmpty(v))?.Trim() ?? string.Empty;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"OmenSMBiosHelper: type {type} index {index}: {ex.Message}");
                return string.Empty;
            }
        }

        private static List<PhysicalMemoryInfo> ReadMemoryInfo()
        {
            var result = new List<PhysicalMemoryInfo>();
            try
            {
                var manufacturers = Task.Run(() => SMBiosHelper.ReadString(MemoryDevice, 0x17)).Result;
                var partNumbers = Task.Run(() => SMBiosHelper.ReadString(MemoryDevice, 0x1A)).Result;
                var memoryTypes = Task.Run(() => SMBiosHelper.ReadByte(MemoryDevice, 0x12)).Result;
                for (int i = 0; i < memoryTypes.Count; i++)
                {
                    var manufacturer = i < manufacturers.Count ? manufacturers[i]?.Trim() : string.Empty;
                    var partNumber = i < partNumbers.Count ? partNumbers[i]?.Trim() : string.Empty;
                    result.Add(new PhysicalMemoryInfo(manufacturer, partNumber, memoryTypes[i]));
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("OmenSMBiosHelper: memory devices: " + ex.Message);
            }
            return result;
        }
    }
}
