/*
 * Mutable struct holding a code URL and a final redirect URL.
 */
using System;

namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    [Serializable]
    public struct RewardsCodeUrl
    {
        public string CodeUrl { get; set; }
        public string FinalRedirectUrl { get; set; }
    }
}
