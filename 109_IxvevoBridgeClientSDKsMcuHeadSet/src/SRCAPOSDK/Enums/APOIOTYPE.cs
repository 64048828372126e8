/*
 * Output kinds: AnyOutput (0) or Headset (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums
{
    enum APOIOTYPE
    {
        AnyOutput = 0,
        Headset,
    }
}
