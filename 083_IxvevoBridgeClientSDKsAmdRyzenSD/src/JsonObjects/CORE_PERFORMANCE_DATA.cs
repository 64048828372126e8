/*
 * Three lists of unsigned core values: rankings, fused cores and parked cores.
 */
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct CORE_PERFORMANCE_DATA
    {
        public List<uint> CoreRankings;
        public List<uint> FusedCores;
        public List<uint> CoreParkeds;
    }
}
