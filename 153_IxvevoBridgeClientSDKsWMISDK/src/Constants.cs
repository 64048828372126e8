/*
 * Gathers the JSON key names that the request classes pass to Newtonsoft.Json JsonProperty
 * attributes, so every serialized request field is written under one of these strings.
 */
namespace Ixvevo.Bridge.Client.SDKs.WMISDK
{
    /// <summary>
    /// Several keys are shared: wmiClass, filter and wmiNamespace appear in both WMI query
    /// requests, and password in both BIOS setting requests, so renaming one changes the key for
    /// all of them.
    /// </summary>
    internal class Constants
    {
        public const string CommandJsonName            = "command";
        public const string CommandTypeJsonName        = "commandType";
        public const string InputDataSizeJsonName      = "inputDataSize";
        public const string InputDataJsonName          = "inputData";
        public const string ReturnDataSizeJsonName     = "returnDataSize";
        public const string ReturnDataJsonName         = "returnData";
        public const string ReturnCodeJsonName         = "returnCode";
        public const string PropertyJsonName           = "property";
        public const string WmiClassJsonName           = "wmiClass";
        public const string FilterJsonName             = "filter";
        public const string WmiNamespaceJsonName       = "wmiNamespace";
        public const string FilterEventJsonName        = "filterEvent";
        public const string NameJsonName               = "name";
        public const string ValueJsonName              = "value";
        public const string PasswordJsonName           = "password";
    }
}
