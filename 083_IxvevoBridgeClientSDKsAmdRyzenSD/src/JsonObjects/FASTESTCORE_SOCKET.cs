/*
 * Locates a core by die number and core number, both unsigned.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct FASTESTCORE_SOCKET
    {
        public uint DieNum;
        public uint CoreNum;
    }
}
