/*
 * Selects whether a driver access reads (0) or writes (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaDriverReadWrite
    {
        Read,
        Write
    }
}
