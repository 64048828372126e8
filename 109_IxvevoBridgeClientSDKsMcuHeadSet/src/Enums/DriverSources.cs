/*
 * Driver back ends numbered 0 to 2, with Cmedia as the default value.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum DriverSources
    {
        Cmedia,
        NativeAPO,
        USB1
    }
}
