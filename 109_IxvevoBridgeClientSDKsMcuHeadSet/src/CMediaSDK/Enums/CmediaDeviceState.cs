/*
 * Device states numbered from 0, so UnknowState is the default value.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaDeviceState
    {
        UnknowState,
        Active,
        Nopresent,
        Disabled,
        Unplugged
    }
}
