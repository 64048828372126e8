/*
 * Three unsigned limits; the disabled flag is a uint, not a bool.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDCPUOCLIMIT
    {
        public uint IsOverClockingDisabled;
        public uint MaxFrequency;
        public uint MaxVoltage;
    }
}
