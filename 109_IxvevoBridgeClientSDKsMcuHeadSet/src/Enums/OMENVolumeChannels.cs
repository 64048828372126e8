/*
 * Channel selector in which Master is -1, so the left and right channels keep the indices 0 and 1.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum OMENVolumeChannels
    {
        Master = -1,
        FrontLeft,
        FrontRight
    }
}
