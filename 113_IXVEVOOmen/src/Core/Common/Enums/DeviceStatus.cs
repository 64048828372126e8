namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// State of a PnP device looked up by its hardware id. Ok and NotFound are the names some
    /// callers use for Enabled and NotExisting.
    /// </summary>
    public enum DeviceStatus
    {
        Enabled,
        Disabled,
        NotExisting,
        Ok = Enabled,
        NotFound = NotExisting
    }
}
