/*
 * Wraps one int as T_Value; the constructor sets it, and a default instance holds 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct TestIntValue
    {
        public TestIntValue(int inValue)
        {
            T_Value = inValue;
        }

        public int T_Value { get; set; }
    }
}
