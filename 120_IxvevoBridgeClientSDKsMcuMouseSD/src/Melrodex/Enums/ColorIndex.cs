/*
 * Five color slot values spaced three apart, from 0x03 to 0x0F.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum ColorIndex
    {
        SET_COLOR_0 = 0x03,
        SET_COLOR_1 = 0x06,
        SET_COLOR_2 = 0x09,
        SET_COLOR_3 = 0x0C,
        SET_COLOR_4 = 0x0F
    }
}
