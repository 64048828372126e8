namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    using System;

    /// <summary>
    /// SetIdxRequest struct.
    /// </summary>
    public struct SetIdxRequest
    {
        /// <summary>
        /// Gets or sets RuleIdx.
        /// </summary>
        public long RuleIdx { get; set; }

        /// <summary>
        /// Gets or sets Index or Value.
        /// </summary>
        public int InValue { get; set; }
    }
}
