namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK
{
    public class CmediaSDKService
    {
    }
}
