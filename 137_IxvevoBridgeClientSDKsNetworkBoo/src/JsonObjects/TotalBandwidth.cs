using System.Runtime.Serialization;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    /// <summary>
    /// Only the type has DataContract; its properties carry no DataMember, so
    /// DataContractSerializer would emit none of them.
    /// </summary>
    [DataContract]
    public struct TotalBandwidth
    {
        public double Total_UP { get; set; }
        public double Total_DW { get; set; }
        public double Total_Bandwidth { get; set; }
    }
}
