/*
 * Six byte-backed direction codes from 0x00 to 0x05, in pairs: inward and outward, right-to-left
 * and left-to-right, then up and down.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum Directions : byte
    {
        DIRECTION_INWARD = 0x00,
        DIRECTION_OUTWARD = 0x01,
        DIRECTION_RIGHT_TO_LEFT = 0x02,
        DIRECTION_LEFT_TO_RIGHT = 0x03,
        DIRECTION_UP = 0x04,
        DIRECTION_DOWN = 0x05,
    };
}
