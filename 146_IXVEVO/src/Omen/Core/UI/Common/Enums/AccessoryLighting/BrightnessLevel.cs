namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting
{
    /// <summary>
    /// Four brightness steps in increasing order, with values 0 to 3.
    /// </summary>
    public enum BrightnessLevel
    {
        Percent25,
        Percent50,
        Percent75,
        Percent100
    }
}
