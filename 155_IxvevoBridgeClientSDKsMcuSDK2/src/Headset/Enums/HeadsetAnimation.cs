namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums
{
    /// <summary>
    /// No values are given explicitly, so Blinking is 0 and Audio is 1.
    /// </summary>
    public enum HeadsetAnimation
    {
        /// <summary>
        /// All Led will blink on off.
        /// </summary>
        Blinking,

        /// <summary>
        /// Sound adjustment will make the led blink on and off.
        /// </summary>
        Audio
    }
}
