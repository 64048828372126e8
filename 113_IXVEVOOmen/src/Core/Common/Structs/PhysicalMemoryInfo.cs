/*
 * Immutable memory module details that only this assembly can create.
 */
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Structs
{
    public class PhysicalMemoryInfo
    {
        internal PhysicalMemoryInfo(string manufacturer, string partNumber, uint memoryType)
        {
            Manufacturer = manufacturer;
            PartNumber = partNumber;
            // Casts the raw number to MemoryType without a range check, so an unlisted number
            // keeps its raw value.
            MemoryType = (MemoryType)memoryType;
        }

        public string Manufacturer { get; }
        public string PartNumber { get; }
        public MemoryType MemoryType { get; }
    }
}
