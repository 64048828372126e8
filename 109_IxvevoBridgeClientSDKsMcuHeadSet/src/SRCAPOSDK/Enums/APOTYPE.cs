/*
 * Processing stage kinds: EFX is 0 and MFX is 1.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums
{
    enum APOTYPE
    {
        EFX = 0,
        MFX
    }
}
