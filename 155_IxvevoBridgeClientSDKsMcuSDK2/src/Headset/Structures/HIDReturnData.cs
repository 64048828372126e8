/*
 * Pairs a HeadSetErrorCode result with a return value of any type, held as object.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures
{
    public class HIDReturnData
    {
        public HeadSetErrorCode ReturnCode { get; set; }
        public object ReturnValue { get; set; }

    }
}
