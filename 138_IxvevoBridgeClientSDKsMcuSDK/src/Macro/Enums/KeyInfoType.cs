/*
 * Int-backed kinds of macro entry: a delay, a key down or a key up.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums
{
    public enum KeyInfoType
    {
        DelayTime = 0,
        KeyDown = 1,
        KeyUp = 2,
    }
}
