/*
 * Byte codes for supported mouse vendors; it declares a single member.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common.Enums
{
    public enum VendorEnum : byte
    {
        Melrodex = 01
    }
}
