/*
 * Implicit values from 0: DelayTime is 0, KeyDown 1, through MouseUp at 4.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum KeyInfoType
    {
        DelayTime,
        KeyDown,
        KeyUp,
        MouseDown,
        MouseUp,
    };
}
