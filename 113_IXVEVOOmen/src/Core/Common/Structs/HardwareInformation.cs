/*
 * A plain settable record of one hardware item's name, maker, version, identifiers, numeric type,
 * performance and capacity, with no logic.
 */
using System;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Structs
{
    public class HardwareInformation
    {
        public string Name { get; set; }
        public string Manufacture { get; set; }
        public string Version { get; set; }
        public string ID { get; set; }
        public string Build { get; set; }
        public uint Type { get; set; }
        public ulong Performance { get; set; }
        public ulong Capacity { get; set; }
    }
}
