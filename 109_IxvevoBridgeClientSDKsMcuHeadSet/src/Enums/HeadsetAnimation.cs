/*
 * Headset animation kinds: Blinking (0) or Audio (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum HeadsetAnimation
    {
        Blinking,
        Audio
    }
}
