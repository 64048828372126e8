/*
 * Repeat modes numbered implicitly from 0: NoRepeat is 0 through WhilePressed at 3.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum RepeatOptions
    {
        NoRepeat,
        RepeatXtime,
        Toggle,
        WhilePressed,
    }
}
