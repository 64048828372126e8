/*
 * Pairs a long AppIndex with an int AppValue; with no constructor, callers set both properties
 * directly.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct SetAppRequest
    {
        public long AppIndex { get; set; }
        public int AppValue { get; set; }
    }
}
