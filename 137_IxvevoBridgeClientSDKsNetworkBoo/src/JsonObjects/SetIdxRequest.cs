/*
 * Pairs a long RuleIdx with an int InValue; with no constructor, callers set both properties
 * directly.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct SetIdxRequest
    {
        public long RuleIdx { get; set; }
        public int InValue { get; set; }
    }
}
