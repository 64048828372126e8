/*
 * Result returned by IVendorHelper calls: an int code plus string value, message and extra value.
 * The code defaults to 0 and the strings to null.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    struct ReturnValueStructure
    {
        public int ReturnCode { get; set; }
        public string ReturnValue { get; set; }
        public string ReturnMessage { get; set; }
        public string ReturnExtraValue { get; set; }
    }
}
