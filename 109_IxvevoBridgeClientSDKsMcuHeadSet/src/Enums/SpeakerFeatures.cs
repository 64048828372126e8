/*
 * Speaker features numbered 0 to 4, passed to the feature-enable getter and setter of
 * IVendorHelper.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum SpeakerFeatures
    {
        Equalizer,
        Surround,
        SurroundMax,
        DynamicBass,
        UnderOnDesk
    }
}
