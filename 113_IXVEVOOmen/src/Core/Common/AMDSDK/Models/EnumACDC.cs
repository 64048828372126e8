namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// Power source, numbered as SYSTEM_POWER_STATUS.ACLineStatus: 0 offline (battery), 1 online (AC).
    /// </summary>
    public enum EnumACDC
    {
        DC = 0,
        AC = 1,
    }
}
