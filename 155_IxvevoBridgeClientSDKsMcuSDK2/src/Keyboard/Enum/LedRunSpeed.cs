/*
 * Byte speed codes: slow 0, medium 1, fast 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum LedRunSpeed : byte
    {
        LED_RUN_SPEED_SLOW = 0,
        LED_RUN_SPEED_MEDIUM = 1,
        LED_RUN_SPEED_FAST = 2,
    }
}
