/*
 * Byte raindrop frequency codes in which a larger value is faster, from 0x00 for slow to 0x02 for
 * fast.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum RaindropFrequencyValue : byte
    {
        RAINDROP_FREQUENCY_VALUE_SLOW   = 0x00,
        RAINDROP_FREQUENCY_VALUE_MEDIUM = 0x01,
        RAINDROP_FREQUENCY_VALUE_FAST   = 0x02,
    };
}
