/*
 * Command codes for the info service; each is cast to uint as a request's command id.
 */
namespace Ixvevo.Bridge.Client.SDKs.HOMEInfoSDK.Enums
{
    enum HOMEInfoCommands
    {
        GetCpuUsage = 16,
        GetCpuTemp = 17,
        GetMemoryUsage = 18,
        GetNetworkSpeed = 19,
        CheckIfnVidia = 20,
        GetNVGPUUsage = 21,
        GetNVGPUTemp = 22,
        RestorePerformaceCounter = 23
    }
}
