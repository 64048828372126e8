namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    /// <summary>
    /// Why the model's device could not be reached. A communication or device-data failure means the
    /// device may still be coming up, so the page shows its loading text rather than "disconnected".
    /// </summary>
    public enum DisconnectionReason
    {
        COMM_FAILURE,
        DEVICE_DATA_FAILURE
    }
}
