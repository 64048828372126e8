/*
 * Int codes for media keys, declared out of numeric order: NEXT_TRACK at 181 is lowest and
 * VOL_DECREASE at 234 is highest.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum ConsumerDefineTable
    {
        PLAY_PAUSE = 205,
        STOP = 183,
        PRE_TRACK = 182,
        NEXT_TRACK = 181,
        MUTE = 226,
        VOL_DECREASE = 234,
        VOL_INCREASE = 233
    };
}
