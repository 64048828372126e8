namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Whether the BIOS reports the overclocking control as connected.
    /// </summary>
    public enum SupportOcControlResult
    {
        DISCONNECTED,
        CONNECTED
    }
}
