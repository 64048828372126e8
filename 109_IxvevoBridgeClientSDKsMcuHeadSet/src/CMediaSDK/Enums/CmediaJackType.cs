/*
 * Jack kinds numbered from UnknowJack (0) to JackSpeakerQuarter (12); CmediaDeviceInfo stores one
 * per device.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaJackType
    {
        UnknowJack,
        JackSpeaker,
        JackMicrophone,
        JackLine,
        JackSPDIF,
        JackAux,
        JackCDPlayer,
        JackHeadphone,
        JackStereoMix,
        JackHDMI,
        JackDesktopMicrophone,
        JackSPDIFInRCA,
        JackSpeakerQuarter,
    }
}
