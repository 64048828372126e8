/*
 * Same values as the lighting Directions enum: 0 to 7 in opposing pairs, from inward/outward
 * through clockwise/counter-clockwise.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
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
        DIRECTION_COUNTER_CLOCKWISE = 7,
    }
}
