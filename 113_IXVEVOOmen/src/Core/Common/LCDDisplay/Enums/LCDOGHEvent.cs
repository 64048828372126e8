namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    /// <summary>
    /// preCmd events for lcd action.
    /// </summary>
    public enum LCDOGHEvent
    {
        None,
        Balanced,
        Performance,
        Extreme,
        Scan,
        Clean,
        Booster
    }
}
