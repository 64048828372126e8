/*
 * Holds mutable region-validation results: country, location, IP sufficiency, cancellation and
 * confirmation. Clone returns a new instance with all five properties copied.
 */
using System;

namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    [Serializable]
    public sealed class RewardsValidationEndpoint : ICloneable
    {
        public string Country { get; set; }

        public bool IsCancelled { get; set; }

        public bool IsIPSufficient { get; set; }

        public string Location { get; set; }

        public bool ValidRegionConfirmed { get; set; }

        /// <summary>
        /// All members are strings or bools, so this member-wise copy shares no mutable state with
        /// the original.
        /// </summary>
        public object Clone()
        {
            return new RewardsValidationEndpoint
            {
                ValidRegionConfirmed = ValidRegionConfirmed,
                Country = Country,
                Location = Location,
                IsIPSufficient = IsIPSufficient,
                IsCancelled = IsCancelled
            };
        }
    }
}
