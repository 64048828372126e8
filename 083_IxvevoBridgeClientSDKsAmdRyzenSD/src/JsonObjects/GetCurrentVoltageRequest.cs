/*
 * Serializes to one member: new GetCurrentVoltageRequest(2) yields deviceIndex 2 and nothing else,
 * since only DataMember fields are written.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    [DataContract]
    public struct GetCurrentVoltageRequest
    {
        [DataMember(Name = Constants.DeviceIndexJsonName)]
        private int DeviceIndex;

        public GetCurrentVoltageRequest(int deviceIndex)
        {
            this.DeviceIndex = deviceIndex;
        }
    }
}
