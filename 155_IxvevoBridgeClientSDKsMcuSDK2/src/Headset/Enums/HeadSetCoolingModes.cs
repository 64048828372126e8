namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums
{
    /// <summary>
    /// Cooling Mode Enums.
    /// </summary>
    public enum HeadSetCoolingModes : int
    {
        /// <summary>
        /// Levels from Off at 0 up to High at 3, in the order listed.
        /// </summary>
        Off = 0,
        Light,
        Medium,
        High
    };
}
