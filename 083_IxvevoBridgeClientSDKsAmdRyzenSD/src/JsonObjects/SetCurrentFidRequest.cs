/*
 * Request carrying a fid and a device index, written under the keys fid and deviceIndex; new
 * SetCurrentFidRequest(10, 0) gives fid 10 and deviceIndex 0.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    [DataContract]
    public struct SetCurrentFidRequest
    {
        [DataMember(Name = Constants.FidJsonName)]
        private int Fid;

        [DataMember(Name = Constants.DeviceIndexJsonName)]
        private int DeviceIndex;

        public SetCurrentFidRequest(int fid, int deviceIndex)
        {
            this.Fid = fid;
            this.DeviceIndex = deviceIndex;
        }
    }
}
