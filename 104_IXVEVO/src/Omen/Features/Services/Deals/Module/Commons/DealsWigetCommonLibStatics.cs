/*
 * Holds the fixed strings used by the widget analytics: the screen-view path, the category and the
 * action names.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    [CLSCompliant(true)]
    internal class DealsWigetCommonLibStatics
    {
        /// <summary>
        /// The only value used as a view path; the others are category or action names.
        /// </summary>
        public static string DealsWidgetScreenView => "/TopDealsWidget";

        public static string DealsWidget => "DealsWidget";

        public static string AllDealsClicked => "AllDealsClicked";

        public static string DealsCTAClicked => "DealsCTAClicked";

        public static string HoverDealsWidget => "HoverDealsWidget";
        public static string DealsCategoryCTAClicked => "DealsCategoryCTAClicked";
    }
}
