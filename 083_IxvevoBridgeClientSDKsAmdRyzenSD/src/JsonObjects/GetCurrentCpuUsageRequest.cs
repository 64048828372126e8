/*
 * Request body holding only a device index; under DataContract rules just the marked private field
 * is written, under the key deviceIndex.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    [DataContract]
    public struct GetCurrentCpuUsageRequest
    {
        [DataMember(Name = Constants.DeviceIndexJsonName)]
        private int DeviceIndex;

        public GetCurrentCpuUsageRequest(int deviceIndex)
        {
            this.DeviceIndex = deviceIndex;
        }
    }
}
