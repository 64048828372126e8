/*
 * Holds JSON property names used in requests and replies. WinNTServiceHelper uses
 * JsonKeyServiceName to wrap a service name for its start, stop and status commands, so
 * "XTU3SERVICE" becomes {"serviceName":"XTU3SERVICE"}.
 */
namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK
{
    /// <summary>
    /// This class contains a list of shared constants.
    /// </summary>
    internal class Constants
    {
        public const string ExpandStringJsonName = "expandString";
        public const string ResultJsonName = "result";
        public const string RegKeyValueNameJsonName = "regKeyValueName";
        public const string DataTypeJsonName = "dataType";
        public const string ValueDataJsonName = "valueData";
        public const string RequestedDataTypeJsonName = "requestedDataType";
        public const string JsonKeyServiceName = "serviceName";
    }
}
