/*
 * Keyboard speed codes from 0x00, the slowest, to 0x02, the fastest; a separate type from the
 * mouse one.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum LedRunSpeed : byte
    {
        LED_RUN_SPEED_SLOW   = 0x00,
        LED_RUN_SPEED_MEDIUM = 0x01,
        LED_RUN_SPEED_FAST   = 0x02,
    }
}
