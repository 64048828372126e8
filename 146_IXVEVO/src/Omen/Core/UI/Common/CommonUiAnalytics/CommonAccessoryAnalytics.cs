using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

/// <summary>
/// Analytics shared by the accessory screens; SetCustomDimensionsAndTrackEvent comes from
/// ModuleAnalyticsBase.
/// </summary>
public sealed class CommonAccessoryAnalytics : ModuleAnalyticsBase
{
    public static int CustomDimensionNameModuleName { get; } = (int)SharedAnalyticsEnums.CustomDimensionNames.ModuleName;

    public static int CustomDimensionNameSubModuleName { get; } = (int)SharedAnalyticsEnums.CustomDimensionNames.SubModuleName;
}
