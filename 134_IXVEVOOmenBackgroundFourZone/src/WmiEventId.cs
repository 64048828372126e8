namespace IXVEVO.Omen.Background.FourZone
{
    /// <summary>
    /// Event ids of the BIOS WMI events the background host passes to WmiEvent.
    /// </summary>
    public enum WmiEventId
    {
        FnF4State = 0x0D,
    }
}
