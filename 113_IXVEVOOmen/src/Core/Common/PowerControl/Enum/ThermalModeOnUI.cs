namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Which thermal control choices the interface shows.
    /// </summary>
    public enum ThermalModeOnUI
    {
        AutoOnly,
        AutoManual,
        MAX_Auto,
        MAX_AutoManual,
        QuietNormalTurbo
    }
}
