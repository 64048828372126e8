namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    /// <summary>
    /// Gives the custom dimension index that a dimension name stands for.
    /// </summary>
    public static class SharedAnalyticsEnumsExtensions
    {
        public static int ToInt(this SharedAnalyticsEnums.CustomDimensionNames customDimensionName)
        {
            return (int)customDimensionName;
        }
    }
}
