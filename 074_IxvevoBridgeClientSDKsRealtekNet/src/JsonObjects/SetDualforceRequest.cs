/*
 * Defines small value-type payloads that wrap a single int or bool, or carry adapter indices for
 * priority mapping and the dual-force setting.
 */
namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.JsonObjects
{
    public struct RequestIntValue
    {
        /// <summary>
        /// new RequestIntValue() or default bypasses this constructor and leaves IValue at 0.
        /// </summary>
        public RequestIntValue(int inValue)
        {
            IValue = inValue;
        }
        public int IValue { get; set; }
    }

    public struct RequestBoolValue
    {
        public RequestBoolValue(bool inData)
        {
            BValue = inData;
        }
        public bool BValue { get; set; }
    }

    public struct SetDualforceRequest
    {
        /// <summary>
        /// With no constructor, new SetDualforceRequest() leaves ONnOFF and all three adapter
        /// indices at 0.
        /// </summary>
        public int ONnOFF { get; set; }
        public int AdaIndex_High { get; set; }
        public int AdaIndex_Medium { get; set; }
        public int AdaIndex_Low { get; set; }
    }
    public struct MappingRequest
    {
        public int PriorityIdx { get; set; }
        public int AdapterIdx { get; set; }
    }
    public struct TestIntValue
    {
        public TestIntValue(int inValue)
        {
            T_Value = inValue;
        }
        public int T_Value { get; set; }
    }

}
