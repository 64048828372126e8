/*
 * Int-backed choices of macro delay, numbered 0x00 to 0x03.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums
{
    public enum DelayOptions
    {
        RecordedDelay = 0x00,
        FixedDelay = 0x01,
        NoDelay = 0x02,
        CustomDelay =0x03,
    }
}
