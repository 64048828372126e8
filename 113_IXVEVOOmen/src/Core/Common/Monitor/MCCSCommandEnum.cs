namespace IXVEVO.Omen.Core.Common.Monitor
{
    /// <summary>
    /// MCCS VCP codes sent to monitors.
    /// </summary>
    public enum MCCSCommandEnum
    {
        /// <summary>
        /// MCCS "Display Firmware Level".
        /// </summary>
        JawaFirmwareVersion = 0xC9
    }
}
