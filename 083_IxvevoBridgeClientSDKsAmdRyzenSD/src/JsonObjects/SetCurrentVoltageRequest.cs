/*
 * Request pairing a double voltage with an int device index, written under the keys voltage and
 * deviceIndex.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    [DataContract]
    public struct SetCurrentVoltageRequest
    {
        [DataMember(Name = Constants.VoltageJsonName)]
        private double Voltage;

        [DataMember(Name = Constants.DeviceIndexJsonName)]
        private int DeviceIndex;

        /// <summary>
        /// Both values are stored as given; no range check happens here.
        /// </summary>
        public SetCurrentVoltageRequest(double voltage, int deviceIndex)
        {
            this.Voltage = voltage;
            this.DeviceIndex = deviceIndex;
        }
    }
}
