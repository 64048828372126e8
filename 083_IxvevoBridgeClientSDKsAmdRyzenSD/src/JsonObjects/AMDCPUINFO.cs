/*
 * Two unsigned fields, a type and an ID, with no attributes.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDCPUINFO
    {
        public uint cpuType;
        public uint cpuID;
    }
}
