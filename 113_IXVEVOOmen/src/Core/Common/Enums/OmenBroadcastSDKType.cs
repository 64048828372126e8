/*
 * Lists the kinds of broadcast SDK: device video and audio, plain video and audio, and common,
 * with Default first at value 0.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum OmenBroadcastSDKType
    {
        Default,
        DeviceVideo,
        DeviceAudio,
        Video,
        Audio,
        Common,
    }
}
