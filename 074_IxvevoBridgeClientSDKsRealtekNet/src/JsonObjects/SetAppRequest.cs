namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    using System;

    /// <summary>
    /// SetAppRequest struct.
    /// </summary>
    public struct SetAppRequest
    {
        /// <summary>
        /// Gets or sets app's Index.
        /// </summary>
        public long AppIndex { get; set; }

        /// <summary>
        /// Gets or sets app's priority or block.
        /// </summary>
        public int AppValue { get; set; }
    }
}
