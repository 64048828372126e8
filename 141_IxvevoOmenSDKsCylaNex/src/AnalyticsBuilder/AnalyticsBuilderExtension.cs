/*
 * Fluent helpers that set the two shared custom dimensions on any builder by casting the
 * SharedCustomDimensionNames value to its numeric index and forwarding to SetCustomDimension,
 * returning the builder so calls chain.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder
{
    public static class AnalyticsBuilderExtension
    {
        /// <summary>
        /// Call after the builder holds its item; the builders here drop the value otherwise.
        /// </summary>
        public static IAnalyticsBuilder SetModuleCustomDimension(this IAnalyticsBuilder analyticsBuilder,
            string moduleName)
        {
            return analyticsBuilder
                .SetCustomDimension(
                    (int)AnalyticsLibraryEnums.SharedCustomDimensionNames.ModuleName,
                    moduleName);
        }

        public static IAnalyticsBuilder SetPayloadSourceRoleCustomDimension(this IAnalyticsBuilder analyticsBuilder,
            string role)
        {
            return analyticsBuilder
                .SetCustomDimension(
                    (int)AnalyticsLibraryEnums.SharedCustomDimensionNames.PayloadSourceRole,
                    role);
        }
    }
}
