namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

public static class CustomDimensionBaseConstants
{
    /// <summary>
    /// Custom dimension slots; the CDnn members use slot nn.
    /// </summary>
    public enum HpAnalyticsCustomDimension
    {
        AppName = 1,
        CD43_LightingType = 43,
        CD45_LightingMenu = 45
    }
}
