namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    public class LightingSetting
    {
    }
}
