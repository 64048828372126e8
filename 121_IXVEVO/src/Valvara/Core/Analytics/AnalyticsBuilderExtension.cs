/*
 * Builder extensions that call SetCustomDimension with a fixed index, ModuleName (19) or
 * PayloadSourceRole (60), or with an index the caller gives. Each returns the builder from that
 * call so calls can be chained.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Core.Analytics
{
    public static class AnalyticsBuilderExtension
    {
        public static IAnalyticsBuilder SetModuleCustomDimension(this IAnalyticsBuilder analyticsBuilder, string moduleName)
        {
            // The cast yields the enum's number, here 19.
            return analyticsBuilder.SetCustomDimension((int)SharedAnalyticsEnums.CustomDimensionNames.ModuleName, moduleName);
        }
        public static IAnalyticsBuilder SetPayloadSourceRoleCustomDimension(this IAnalyticsBuilder analyticsBuilder, string role)
        {
            return analyticsBuilder.SetCustomDimension((int)SharedAnalyticsEnums.CustomDimensionNames.PayloadSourceRole, role);
        }
        public static IAnalyticsBuilder SetCustomDimensionExtension(this IAnalyticsBuilder analyticsBuilder, int customDimensionIndex, string customDimensionValue)
        {
            return analyticsBuilder.SetCustomDimension(customDimensionIndex, customDimensionValue);
        }

    }
}
