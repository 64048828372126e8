/*
 * Wraps one long as RuleIdx; the constructor sets it, and a default instance holds 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct RequestRule
    {
        public RequestRule(long inValue)
        {
            RuleIdx = inValue;
        }

        public long RuleIdx { get; set; }
    }
}
