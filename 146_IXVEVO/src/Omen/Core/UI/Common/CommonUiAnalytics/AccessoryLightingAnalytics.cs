/*
 * Exposes one fixed integer, 31, to this assembly through a static get-only property.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

#region Custom Dimensions
internal class AccessoryLightingAnalytics : ModuleAnalyticsBase
{
    internal static int CustomDimensionNameLightingMode { get; } = 31;
}
#endregion Custom Dimensions
