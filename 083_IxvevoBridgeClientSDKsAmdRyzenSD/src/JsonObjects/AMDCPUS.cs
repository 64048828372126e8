/*
 * Int-backed enum where CPU is 0 and APU follows as 1.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public enum AMDCPUS : int { CPU = 0, APU }
}
