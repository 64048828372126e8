/*
 * Holds a list of platform entries, each pairing a platform string with a BIOS version string.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.BiosOC.Struct
{
    public class ConfigData
    {
        public List<PlatformData> PlatformDataList { get; set; }
    }

    public class PlatformData
    {
        public string Platform { get; set; }
        public string BiosVersion { get; set; }
    }
}
