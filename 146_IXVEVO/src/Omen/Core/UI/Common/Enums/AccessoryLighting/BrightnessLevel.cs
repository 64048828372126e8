namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting
{
    /// <summary>
    /// Four brightness steps in increasing order, with values 0 to 3; the mouse pad and mouse
    /// lighting use the named steps Off to High (values 4 to 7).
    /// </summary>
    public enum BrightnessLevel
    {
        Percent25,
        Percent50,
        Percent75,
        Percent100,
        Off,
        Low,
        Medium,
        High
    }
}
