using System;

namespace IXVEVO.Omen.Core.Utilities.Models
{
    /// <summary>
    /// One date range of the promo banner configuration (XBOX_PROMO_BANNER_DATES) with the
    /// number of days since the born-on date for which a device is eligible.
    /// </summary>
    public class PromoBannerEligibilityInfo
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int DaysSinceBod { get; set; }
    }
}
