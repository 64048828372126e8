using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs
{
    /// <summary>
    /// Identifies one HID interface. Two identities are equal when all four fields are equal.
    /// </summary>
    [Serializable]
    public struct HIDIdentity
    {
        public UInt16 VendorId;
        public UInt16 ProductId;
        public string CompareString;
        public string SerialNumber;
    }
}
