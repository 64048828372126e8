namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// TotalBandwidth struct.
    /// </summary>
    [DataContract]
    public struct TotalBandwidth
    {
        /// <summary>
        /// Gets or sets Upload speed.
        /// </summary>
        [DataMember]
        public double Total_UP { get; set; }

        /// <summary>
        /// Gets or sets Download speed.
        /// </summary>
        [DataMember]
        public double Total_DW { get; set; }

        /// <summary>
        /// Gets or sets Total_Bandwidth.
        /// </summary>
        [DataMember]
        public double Total_Bandwidth { get; set; }
    }
}
