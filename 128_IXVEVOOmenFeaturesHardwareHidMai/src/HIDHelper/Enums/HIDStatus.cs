namespace IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper.Enums
{
    /// <summary>
    /// State reported through HIDDevice's status callback.
    /// </summary>
    public enum HIDStatus
    {
        HIDStatusDeviceClosed,
        HIDStatusDeviceLost,
    }
}
