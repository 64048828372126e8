/*
 * Offsets step by three, one per color slot: 3, 6, 9, 12, 15.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum ColorIndex
    {
        SET_COLOR_0 = 3,
        SET_COLOR_1 = 6,
        SET_COLOR_2 = 9,
        SET_COLOR_3 = 0x0C,
        SET_COLOR_4 = 0x0F,
    }
}
