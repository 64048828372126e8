/*
 * Wraps one bool as BValue; the constructor sets it, and a default instance holds false.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct RequestBoolValue
    {
        public RequestBoolValue(bool inData)
        {
            BValue = inData;
        }

        public bool BValue { get; set; }
    }
}
