/*
 * Delay choices numbered implicitly from 0: RecordedDelay is 0 through CustomDelay at 3.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum DelayOptions
    {
        RecordedDelay,
        FixedDelay,
        NoDelay,
        CustomDelay,
    }
}
