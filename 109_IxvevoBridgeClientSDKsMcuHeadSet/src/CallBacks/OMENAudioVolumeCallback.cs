/*
 * Parameterless callback, so the handler receives no volume data and must read any value it needs
 * itself.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks
{
    public delegate void OMENAudioVolumeCallback();
}
