using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    /// <summary>
    /// The type has DataContract and each property carries DataMember, so
    /// DataContractSerializer emits all of them.
    /// </summary>
    [DataContract]
    public struct TotalBandwidth
    {
        [DataMember]
        public double Total_UP { get; set; }
        [DataMember]
        public double Total_DW { get; set; }
        [DataMember]
        public double Total_Bandwidth { get; set; }
    }
}
