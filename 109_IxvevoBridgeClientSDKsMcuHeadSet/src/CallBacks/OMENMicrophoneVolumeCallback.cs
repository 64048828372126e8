/*
 * Parameterless callback, so the handler gets no microphone data and must query any value itself.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks
{
    public delegate void OMENMicrophoneVolumeCallback();
}
