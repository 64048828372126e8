/*
 * Byte direction codes 0 to 7 in opposing pairs: inward/outward, right-to-left/left-to-right,
 * up/down and clockwise/counter-clockwise.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum Directions : byte
    {
        DIRECTION_INWARD = 0,
        DIRECTION_OUTWARD = 1,
        DIRECTION_RIGHT_TO_LEFT = 2,
        DIRECTION_LEFT_TO_RIGHT = 3,
        DIRECTION_UP = 4,
        DIRECTION_DOWN = 5,
        DIRECTION_CLOCKWISE = 6,
        DIRECTION_COUNTER_CLOCKWISE = 7
    }
}
