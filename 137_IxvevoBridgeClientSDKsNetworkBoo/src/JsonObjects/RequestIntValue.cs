/*
 * Wraps one int as IValue; the constructor sets it, and a default instance holds 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct RequestIntValue
    {
        public RequestIntValue(int inValue)
        {
            IValue = inValue;
        }

        public int IValue { get; set; }
    }
}
