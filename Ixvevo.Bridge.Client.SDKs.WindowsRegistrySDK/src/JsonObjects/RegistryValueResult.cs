using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects
{
    /// <summary>
    /// One registry value. DataValue is null when the value does not exist; DWORD and QWORD data
    /// are given as long, strings as string, multi-strings as string[], binary data as byte[].
    /// </summary>
    public class RegistryValueResult
    {
        public RegistryValueDataTypes DataType { get; set; }

        public object DataValue { get; set; }
    }
}
