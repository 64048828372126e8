/*
 * Parameterless callback, so the handler gets no feature data and must query any state itself.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks
{
    public delegate void OMENSpeakerFeatureCallback();
}
