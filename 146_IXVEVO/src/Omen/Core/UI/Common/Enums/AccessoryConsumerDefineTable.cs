/*
 * Media and volume key codes held as hexadecimal ints. The values are device codes rather than
 * positions, so declaration order is not numeric order.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// https://www.usb.org/sites/default/files/hut1_21.pdf
    /// </summary>
    public enum AccessoryConsumerDefineTable
    {
        PLAY_PAUSE = 0xCD,
        STOP = 0xB7,
        PRE_TRACK = 0xB6,
        NEXT_TRACK = 0xB5,
        MUTE = 0xE2,
        VOL_DECREASE = 0xEA,
        VOL_INCREASE = 0xE9,
    }
}
