using System.Linq;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.Extensions
{
    public static class RegionExtensions
    {
        /// <summary>
        /// The feature region, or null while the shell has not registered it.
        /// </summary>
        public static IRegion GetFeatureRegion(this IRegionManager regionManager)
        {
            return regionManager.Regions.ContainsRegionWithName(CommonRegionConsts.FeatureRegion)
                ? regionManager.Regions[CommonRegionConsts.FeatureRegion]
                : null;
        }

        /// <summary>
        /// True when an active view of the region has the given type name.
        /// </summary>
        public static bool HasActiveView(this IRegion region, string viewName)
        {
            return region.ActiveViews.Any(view => view.GetType().Name == viewName);
        }
    }
}
