/*
 * LED animation speed codes, from slow at 0x00 to fast at 0x02.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum LedRunSpeed : byte
    {
        LED_RUN_SPEED_SLOW = 0x00,
        LED_RUN_SPEED_MEDIUM = 0x01,
        LED_RUN_SPEED_FAST = 0x02
    }
}
