namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    /// <summary>
    /// DualforceInfo struct.
    /// </summary>
    public struct DualforceInfo
    {
        /// <summary>
        /// Gets or sets IsSupport.
        /// </summary>
        public int IsSupport { get; set; }

        /// <summary>
        /// Gets or sets DF_High.
        /// </summary>
        public int DF_High { get; set; }

        /// <summary>
        /// Gets or sets DF_Medium.
        /// </summary>
        public int DF_Medium { get; set; }

        /// <summary>
        /// Gets or sets DF_Low.
        /// </summary>
        public int DF_Low { get; set; }
    }
}
