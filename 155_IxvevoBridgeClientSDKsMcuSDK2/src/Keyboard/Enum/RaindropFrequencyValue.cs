/*
 * Byte frequency codes numbered from 0: slow 0, medium 1, fast 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum RaindropFrequencyValue : byte
    {
        RAINDROP_FREQUENCY_VALUE_SLOW = 0,
        RAINDROP_FREQUENCY_VALUE_MEDIUM = 1,
        RAINDROP_FREQUENCY_VALUE_FAST = 2,
    }
}
