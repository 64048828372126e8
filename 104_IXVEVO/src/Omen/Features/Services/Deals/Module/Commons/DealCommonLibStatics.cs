/*
 * String constants for the deals module: a screen path, the module and category names, the name of
 * the default all-deals category, and the labels for the launch, shown, hover and click actions on
 * deal tiles and on the featured deal. Everything is static and read-only, so any code in the
 * assembly reads the same values without creating an instance.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Constants;
using IXVEVO.Omen.Features.Services.Deals.Module.Models;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Deals.Module.Views;
using Prism.Events;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    class DealCommonLibStatics
    {
        /// <summary>
        /// Route-style value with a leading slash, unlike the plain names below.
        /// </summary>
        public static readonly string DealsScreenView = "/Deals";
        public static readonly string DealsModuleName = "Deals";
        public static readonly string DealsCategory = "Deals";
        /// <summary>
        /// Returned by DealsContentHelper.GetCategoryEnglishNameByCategoryName when no category
        /// matches, so it acts as the fallback category name.
        /// </summary>
        public static readonly string AllDeals = "ALL DEALS";
        public static readonly string LaunchDeals = "Launch";
        /// <summary>
        /// The tile labels that follow come in pairs with the featured-deal labels for shown, hover
        /// and click.
        /// </summary>
        public static readonly string ShownDealsTiles = "ShownDeals";
        public static readonly string HoverDeals = "HoverDeals";
        public static readonly string ClickDeals = "ClickDeals";
        public static readonly string SeeAllClicked = "SeeAllClicked";
        public static readonly string CategoryClicked = "CategoryClicked";

        public static readonly string FeaturedDealShown = "FeaturedDealShown";
        public static readonly string FeaturedDealHover = "FeaturedDealHover";
        public static readonly string FeaturedDealClicked = "FeaturedDealClicked";
    }
}
