namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    /// <summary>
    /// RequestRule struct.
    /// </summary>
    public struct RequestRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestRule"/> struct.
        /// </summary>
        /// <param name="inValue">In value.</param>
        public RequestRule(long inValue)
        {
            // The handle passed in is stored as the rule index the service uses to find a rule in
            // its rule table.
            RuleIdx = inValue;
        }

        /// <summary>
        /// Gets or sets RuleIdx.
        /// </summary>
        public long RuleIdx { get; set; }
    }
}
