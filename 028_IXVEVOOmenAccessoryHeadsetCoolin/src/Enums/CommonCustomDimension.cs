namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Enums
{
    /// <summary>
    /// Custom dimension slot the headset screens send their model name in; the number is a free
    /// slot beside SharedAnalyticsEnums.CustomDimensionNames.
    /// </summary>
    public enum CommonCustomDimension
    {
        HeadsetModelNumber = 83
    }
}
