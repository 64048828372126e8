/*
 * Byte payload tags from 0 to 2; RawBytes and PipeData_Struct are aliases that share the existing
 * values.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums
{
    public enum PipeDataType : byte
    {
        Bytes = 0x00,
        String = 0x01,
        IoObject = 0x02,
        RawBytes = Bytes,
        PipeData_Struct = IoObject
    }
}
