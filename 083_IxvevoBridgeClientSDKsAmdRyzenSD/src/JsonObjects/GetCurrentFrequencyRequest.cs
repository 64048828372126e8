/*
 * Same shape as the usage request: one private index written as deviceIndex, which the default
 * constructor leaves at 0.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    [DataContract]
    public struct GetCurrentFrequencyRequest
    {
        [DataMember(Name = Constants.DeviceIndexJsonName)]
        private int DeviceIndex;

        public GetCurrentFrequencyRequest(int deviceIndex)
        {
            this.DeviceIndex = deviceIndex;
        }
    }
}
