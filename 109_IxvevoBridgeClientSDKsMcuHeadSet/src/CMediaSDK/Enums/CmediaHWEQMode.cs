/*
 * Hardware EQ mode values 0 to 3, with Default as 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaHWEQMode
    {
        Default,
        Flat,
        Reserve1,
        Reserve2
    }
}
