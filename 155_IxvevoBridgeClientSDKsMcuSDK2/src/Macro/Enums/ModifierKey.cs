/*
 * Each modifier is a distinct power of 16, one hex digit apiece, so they can be OR-ed; LeftCtrl
 * with LeftAlt gives 257.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum ModifierKey
    {
        None            = 0,
        LeftCtrl        = 1,
        LeftShit        = 16,
        LeftAlt         = 256,
        LeftWin         = 4096,
        RightCtrl       = 65536,
        RightShit       = 1048576,
        RightAlt        = 16777216,
        RightWin        = 268435456,
    }
}
