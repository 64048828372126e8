namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums
{
    /// <summary>
    /// For the 57A and 57B mindframe headset to configure the LED modes of operation
    /// </summary>
    internal enum MindframeLEDModes
    {
        /// <summary>
        /// Explicit values from 0 to 3, as the device expects them.
        /// </summary>
        Static = 0,
        RepeatForward = 1,
        BackandForth = 2,
        LookupTable = 3,
        Off = 4
    }
}
