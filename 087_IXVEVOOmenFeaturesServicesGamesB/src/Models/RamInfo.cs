/*
 * Summarizes system memory for JSON: a total, the XMP status, the module list if collection allows
 * it, and a failure cause when the total comes to zero.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class RamInfo
    {
        [JsonProperty("total")]
        public string Total { get; private set; }

        [JsonProperty("xmp")]
        public string Xmp { get; private set; }

        [JsonProperty("modules", NullValueHandling = NullValueHandling.Ignore)]
        public List<RamModule> RamModules { get; private set; }

        [JsonProperty("failure", NullValueHandling = NullValueHandling.Ignore)]
        public string Failure { get; private set; }

        public RamInfo(List<RamModule> ramModules, ISystemInfoProvider systemInfoProvider)
        {
            // When collection is blocked the module list becomes null and is dropped from JSON,
            // but the total below is still summed from the full list.
            RamModules = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.RAM_MODULES) ? ramModules : null;
            Total = GetTotalRam(ramModules, systemInfoProvider);
            Xmp = systemInfoProvider.GetXmpStatus();
        }
        
        private string GetTotalRam(List<RamModule> ramModules, ISystemInfoProvider systemInfoProvider)
        {
            // Each capacity string is parsed as an int. A null list, a null module, or a missing
            // or non-numeric capacity each count as 0. For example, "8192" and "abc" sum to 8192.
            var totalRam = (from ramModule in ramModules ?? new List<RamModule>() 
                            select int.TryParse(ramModule?.Capacity, out int sizeOfModule) ? sizeOfModule : 0).Sum();

            // A zero total also happens for an empty list. Otherwise Failure stays null and is
            // left out of the JSON.
            if (totalRam == 0)
            {
                // Report the failure cause in case all RAM modules failed
                Failure = systemInfoProvider.GetRamFailureCause();
            }

            return totalRam.ToString();
        }
    }
}
